/*
 * Defines plain data holders for one mission's record, the overall game and save state, and
 * tutorial progress; none of them has logic beyond setting sizes and starting values. SI_GAME's
 * constructor allocates every array at a fixed length and presets a few entries and flags, so code
 * that reads these arrays must stay inside those lengths. SI_TUTORIAL routes both construction and
 * reset through Clear, so a new object and a reset one start from the same state. Fields are plain
 * int even where the prefix says u8, u16 or s32, so nothing here limits their ranges.
 */
using UnityEngine;

// ゲーム中に記録する情報
public class SI_MISSION
{
	//------------------------------------------
	// ペケUFO作戦
	//------------------------------------------
	public int u16ClearCount;						// u32 クリアカウント
	public int u8SwAppear;							// ON/OFFだと思われ
	public int u8SwClear;							// ON/OFFだと思われ
	public int u8Shine;								// 星が見つかった時型
	public int u8Rating;
	public int u8SwPresent;							// 遭遇表示
	public int u8FallenStarCount;					// FS拾った個数
	public int u8FallenStarType;					// FSの種類
	public int u8FallenStarName;					// FSの名前
	public int u32FallenStarTime;					// FSを拾った時間
	public int u32ClearSize;						// サイズミッションクリア時のサイズ
	public int u32ClearCatchCount;					// キャッチカウントミッションクリア時の拾数
	public int u32ClearTime;						// TIMEミッションクリア時の時間
	/// <summary>
	/// Each of the three ranking arrays is created with three slots, so valid indices are 0 to 2
	/// and a fourth rank would throw IndexOutOfRangeException.
	/// </summary>
	public int[] u32CatchRanking = new int[3];		// ランキング総数(ｶﾃｺﾞﾘ類(TIME-SIZE-CATCH-等字苑天)＆名前)
	public int[] u8CatchRankCategory = new int[3];	// モノがどのランクで1,2,3位を取ったか
	public int[] u8CatchRankName = new int[3];		// 1位,2位,3位ランキングの名前
	public int u8Name_A;							// 所持しているA賞ネーム
	public int u8Size_A;							// 所持しているA賞サイズ
	/// <summary>
	/// Its field comment says this also feeds the constellation denominator, so changing what is
	/// stored here changes that count too.
	/// </summary>
	public int u16CatchCount_B;						// B賞達成キャッチカウント ※コンステレーションの分母計算で使っているため目標未達成時はDが入る
	public int u16ConstellationDenominator;			// 所持しているコンステの最大数 ※3回目以降クリアは-1回で引く
}

// 世界と記録する事を
//  世界 : ゲーム開始時点からの情報
//  記録 : リセットが掛かってもデータに残す情報 ※ユニットスピードは記録ではない
public class SI_GAME
{
	//------------------------------------------
	// 再生中のムービーLV
	//------------------------------------------
	public int[] u8SwMovie;		// ムービー再生LV		※存在しないメモリ ※記録DATA
	//------------------------------------------
	// 再生中の情報
	//  光るタイミング *(Item.csのenum eITEM_GET_TIMING参照)
	//     0:見え隠れ中
	//     1:見え隠れフィニッシュ
	//------------------------------------------
	public int[] u8SwItem;		// Item毎見つけた状態	※記録DATA
	//------------------------------------------
	// 取得を記録するアイテム
	//------------------------------------------
	public int[] u8ItemList;	// 取ったアイテムNo.を記録	※記録DATA
	//------------------------------------------
	// 装備アイテム
	//------------------------------------------
	public int u8EquipItem;		// 装備アイテムNo.	※記録DATA
	//------------------------------------------
	// 遊び方NEW表示
	//------------------------------------------
	public int u8SwVisitToMemory;				// へ行った回数	　				※記録DATA
	//------------------------------------------
	// 架空物NEW表示
	//------------------------------------------
	public int u8SwAppearNewPrince;				// 宇宙の王子NEW
	public int u8SwAppearNewPresent;			// プレゼントNEW
	public int u8SwAppearNewConstellation;		// コンステNEW
	//------------------------------------------
	// NICクリア informer座標
	//------------------------------------------
	public int u8SwAllClear;					// 全部のミッションをクリア
	public int u8GetAllItem;					// 主要アイテムを全取得
	public int u32KataMaxSize;					// 型の最大サイズ
	public int u32MoonMaxSize;					// 月の最大サイズ
	public int u32EndingCount;					// エンディング見た回数
	public int u32CatchPersonCount;				// 所持拾得者数
	public int u16StarDustCount;				// 所持スターダスト数
	public int s16LastAccessStarNo;				// 選択して開いた星のナンバー
	//------------------------------------------
	// モノ 捕獲フラグ
	//------------------------------------------
	public int[] u8SwMonoCatch;
	// モノ 名前の入手フラグ
	//------------------------------------------
	public int[] u8SwNameMonoCatch;
	//------------------------------------------
	// EXの再生状態	//現在値再生中だと見なす
	//------------------------------------------
	public int s8EndingMovieNo;
	//------------------------------------------
	// めもりーの映像
	//------------------------------------------
	public byte[][] newPhoto;
	public int[] newPhotoSize;
	public char[][] newPhotoDate;
	public byte[][] memoryPhoto;
	public int[] memoryPhotoSize;
	public char[][] memoryPhotoDate;
	//------------------------------------------
	// 王子テーブル
	//------------------------------------------
	public int firstOujiStar;
	//------------------------------------------
	// めもりー＞王子　一回目の説明を済ませたかどうか（サーチ画面で「コネクトオン」が出ているかどうか）
	//------------------------------------------
	public int explainedEternal;
	//------------------------------------------
	// 取得できた王子
	//------------------------------------------
	public int[] oujiArray;
	//------------------------------------------
	//セーブ可能状態
	//------------------------------------------
	public int canLoadSaveData;

	//-----------------------------------------
	//体験版か
	//-----------------------------------------
	public int trialVersion;

	/// <summary>
	/// Sets array lengths and non-zero defaults; any field not touched here keeps the C# default of
	/// 0 or null.
	/// </summary>
	public SI_GAME() {
		u8SwMovie			= new int[ 64 ];
		u8SwItem			= new int[ 32 ];
		u8ItemList			= new int[ 32 ];
		// SizeScene indexes this with the position of each entry in its mono name list, so that
		// list must not have more than 2048 entries.
		u8SwMonoCatch		= new int[ 2048 ];
		u8SwNameMonoCatch	= new int[ 256 ];
		newPhoto	= new byte[3][];
		for( int i = 0; i < newPhoto.Length; i++ ){
			// Each photo buffer is sized from two SaveManager2 constants multiplied together; the
			// three new photos and twelve memory photos all get the same size.
			newPhoto[i] = new byte[(SaveManager2.IMAGE_BASE_SIZE * SaveManager2.IMAGE_RATE_SIZE)];
		}
		// The size and date arrays match their photo arrays slot for slot: three entries for new
		// photos, twelve for memory photos, and each date holds six chars.
		newPhotoSize = new int[3];
		newPhotoDate = new char[3][];
		for( int i = 0; i < newPhotoDate.Length; i++ ){
			newPhotoDate[i] = new char[6];
		}
		memoryPhoto	= new byte[12][];
		for( int i = 0; i < memoryPhoto.Length; i++ ){
			memoryPhoto[i] = new byte[(SaveManager2.IMAGE_BASE_SIZE * SaveManager2.IMAGE_RATE_SIZE)];
		}
		memoryPhotoSize = new int[12];
		memoryPhotoDate = new char[12][];
		for( int i = 0; i < memoryPhotoDate.Length; i++ ){
			memoryPhotoDate[i] = new char[6];
		}
		oujiArray		= new int[ 24 ];
		// These numbers are one-based, so oo-1 turns them into array indices; for example 16 sets
		// oujiArray[15], and together they set indices 0, 2, 3, 13 and 15 to 1. A value of 0 or
		// above 24 would throw.
		int [] oujiAry1 = new int[]{ 1,4,16,3,14 };
		foreach( int oo in oujiAry1	){
			oujiArray[ oo-1 ] = 1;
		}

		// Starts at -1 rather than the zero default, so item number 0 stays distinct from the
		// starting value.
		u8EquipItem = -1;
		// The only flag here preset to 1; trialVersion is set to 0, which matches its default.
		canLoadSaveData = 1;

		trialVersion = 0;
	}
}


// チュートリアルと記録する事を 先頭で『tut』とは掛け捨た値です
public class SI_TUTORIAL
{
	//--------------------------------
	// 状態フラグ
	//--------------------------------
	public int u8Step;		// 0:見せる　1:やる　-1:完了
	//--------------------------------
	// ページ番号
	//--------------------------------
	public int u8Page;
	//--------------------------------
	// データフラグ
	//--------------------------------
	public int u8Page1Flag;
	public int u8Page2Flag;
	//--------------------------------
	// タイマー
	//--------------------------------
	public int s32Timer;
	//--------------------------------
	// タッチ押下フラグ
	//--------------------------------
	public byte[] u8Trigger = new byte[2];
	//--------------------------------
	// モンスターボール解説に移行するフラグ
	//--------------------------------
	public bool GoTutorialB;
	//--------------------------------
	// 触覚と目があちゃこちゃ移動するための位置
	//--------------------------------
	public Vector3 AntennaPosition;

	/// <summary>
	/// Delegates to Clear so that construction and a later reset cannot drift apart.
	/// </summary>
	public SI_TUTORIAL(){ Clear(); }

	/// <summary>
	/// Resets every field in place; u8Trigger is cleared element by element instead of reallocated,
	/// so existing references to the array stay valid.
	/// </summary>
	public void Clear(){
		AntennaPosition = Vector3.zero;
		GoTutorialB = false;
		// Starts at -2, a value outside the 0, 1 and -1 listed in the field's own comment.
		u8Step		= -2;
		u8Page		= 0;
		u8Page1Flag	= 0;
		u8Page2Flag	= 0;
		u8Trigger[0] = 0;
		u8Trigger[1] = 0;
		s32Timer	= 0;
	}
}
