/*
 * Shows timed subtitles for one movie. Awake loads the subtitle table, and Init keeps only the
 * rows whose MOVIE_ID equals subTitleID and restarts the clock. Draw, called each frame from
 * Update, advances that clock and shows one entry at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UISubtitle : MonoBehaviour {

	private class MovieSubtitle
	{
		public long start;
		public long end;
		public string textID;
	}


	[SerializeField]
	public string subTitleID = "";	//	表示するサブタイトルID

	[SerializeField]
	GameObject objSubtitle = null;

	private Text textSubtitle = null;
	private List<MovieSubtitle> MovieSubtitleTbl = new List<MovieSubtitle>();	//	ムービー字幕データリスト
	private int nowSubtitleOn;													//	現在表示中の字幕

	Entity_subtitle subtitleSetting;	//	字幕エンティティ
	void Awake()
	{
		subtitleSetting = Resources.Load<Entity_subtitle>( "moviesubtitle" );
	}

	GlobalWork gWork;

	// Use this for initialization
	public void Start () {
		Init();
	}

	float _time;
	public void Update () {
		Draw();
	}

	public void Init()
	{
		gWork = SingletonMonoBehaviour<GlobalWork>.Instance;


		nowSubtitleOn = -1;

		MovieSubtitleTbl.Clear();

		//	UIが無ければ意味なし
		//	指定のムービーIDがなければ意味なし
		_time = 0f;
		if(!subTitleID.Equals( "" ) && objSubtitle != null)
		{
			textSubtitle = objSubtitle.GetComponent<Text>();
			textSubtitle.text = "";

			foreach( var data in subtitleSetting.list )
			{
				if( data.MOVIE_ID.Equals( subTitleID ) )
				{
					MovieSubtitle subtitle 	= new MovieSubtitle();
					// Seconds become microseconds, so 1.5 gives 1500000, to match the clock in
					// Draw.
					subtitle.start 			= (long)(data.timeStart * 1000000);	//	マイクロ秒に変換
					subtitle.end			= (long)(data.timeEnd * 1000000);
					subtitle.textID 		= data.TEXT_ID;						//	テキストから文字列取得
					MovieSubtitleTbl.Add( subtitle );							//	リストに追加
				}
			}
		}
	}

	public void Draw()
	{
		_time += Time.deltaTime;
		// The clock keeps advancing even when there is nothing to show.
		if( MovieSubtitleTbl.Count == 0)	return;

		long sec = (long)(_time * 1000000);

		if(nowSubtitleOn != -1 && sec >= MovieSubtitleTbl[nowSubtitleOn].end)
		{
			// A finished entry is removed from the list, so it is never picked again.
			MovieSubtitleTbl.RemoveAt( nowSubtitleOn );
			objSubtitle.SetActive( false );
			nowSubtitleOn = -1;
		}

		if( nowSubtitleOn == -1 )
		 {
			// Takes the first entry in list order whose start has passed, so when several have
			// started, row order decides. An entry whose end has also passed shows for one frame
			// before it is removed.
			for( int i = 0; i<MovieSubtitleTbl.Count;i++ )
			{
				if( sec >= MovieSubtitleTbl[i].start )
				{
					textSubtitle.text = gWork.localKingText.GetLocaliseText( MovieSubtitleTbl[i].textID, (int)gWork.language );

					objSubtitle.SetActive( true );
					nowSubtitleOn = i;
					break;
				}
			}
		}
	}
}
