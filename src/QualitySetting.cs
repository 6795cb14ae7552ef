/*
 * Keeps eight display and graphics options as indices into lists of display names and applies them
 * to Unity's Screen and QualitySettings. The lazily created singleton builds the name lists first,
 * with resolutions filtered to presets that fit the primary screen. It then loads saved indices,
 * clamping each to its list, and applies them. ChangeIndex and the window-mode setters change one
 * index and reapply everything through Set, and Save writes the indices as an encrypted comma
 * list. The rest wraps user32 calls that read screen metrics and restyle, place or query a window.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;
using System;


public class QualitySetting
{
	public struct RECT
	{
		public int Left;

		public int Top;

		public int Right;

		public int Bottom;
	}

	private string fileName = "Setting/quality.setting";

	private static QualitySetting instance;

	private GlobalWork gWork;

	private List<List<string>> optionNames = new List<List<string>>();

	/// <summary>
	/// Parallel preset tables, largest first; index i of both arrays forms one resolution, and only
	/// presets that fit the screen are copied into the underscore lists.
	/// </summary>
	private static readonly int[] screenWidthValue = { 3840, 2560, 1920, 1600, 1280 };

	private static readonly int[] screenHeightValue = { 2160, 1440, 1080, 900, 720 };

	/// <summary>
	/// Sample counts for antialiasing option indices 0, 1 and 2, in the same order as that option's
	/// three labels.
	/// </summary>
	private static readonly int[] antialiasingValue = { 8, 4, 2 };

	/// <summary>
	/// Resolutions actually offered, filled by CreateQualityOptionNames; statusNo[0] indexes these
	/// lists, not the preset tables.
	/// </summary>
	private static List<int> _screenWidthValue = new List<int>();

	private static List<int> _screenHeightValue = new List<int>();

	/// <summary>
	/// The initial entries only fix the slot count and order; CreateQualityOptionNames clears and
	/// refills all eight lists.
	/// </summary>
	private List<List<string>> qualityOptionNames = new List<List<string>>()
	{
		new List<string> {"*****x*****"},
		new List<string> {"フルスクリーン", "ウィンドウ","ボーダーレス"},
		new List<string> {"OFF", "ON"},
		new List<string> {"高い", "普通", "低い"},
		new List<string> {"x8", "x4", "x2"},
		new List<string> {"OFF", "ON",},
		new List<string> {"OFF","ON"},
		new List<string> {"OFF", "ON"},
	};



	// Status No
	// 0 : Display Resolltion
	// 1 : Display Screen Mode
	// 2 : Display V-Sync
	// 3 : Display Texture Quality
	// 4 : Display Antialiasing
	// 5 : Display Tag 
	// 6 : Display Marker
	// 7 : Display VFX
	private int[] statusNo = { 4, 1, 1, 0, 1, 1, 1, 1 };


	/// <summary>
	/// First access runs the constructor, which builds the names, loads saved indices and applies
	/// them.
	/// </summary>
	public static QualitySetting Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new QualitySetting();
			}

			return instance;
		}
	}

	public int ItemMax
	{
		// optionNames and qualityOptionNames are the same list after construction, so this is the
		// eight option rows.
		get { return optionNames.Count; }
	}

	public bool IsFullScreen
	{
		// statusNo[1] indexes the screen-mode labels: 0 exclusive fullscreen, 1 windowed, 2
		// borderless; Set maps the same indices to FullScreenMode.
		get { return statusNo[1] == 0; }
	}

	public bool IsFullScreenWindow
	{
		get { return statusNo[1] == 2; }
	}

	public bool IsWindowScreen
	{
		get { return statusNo[1] == 1; }
	}

	public int AntialiasingNo
	{
		// Converts the stored index to a sample count, e.g. index 1 gives 4.
		get { return antialiasingValue[statusNo[4]]; }
	}

	public bool IsSsao
	{
		// True whenever option 5 is past its first entry; options 6 and 7 below use the same test.
		get { return statusNo[5] != 0; }
	}

	public bool IsVignette
	{
		get { return statusNo[7] != 0; }
	}

	public bool IsDOF
	{
		get { return statusNo[6] != 0; }
	}

	public Vector2 Resolution
	{
		// Reads the filtered lists, so index 0 is the largest resolution that fit the screen at
		// startup.
		get { return new Vector2(_screenWidthValue[statusNo[0]], _screenHeightValue[statusNo[0]]); }
	}

	private QualitySetting()
	{
		gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

		// Must come before Load and Set: Load clamps each saved index against these lists, and Set
		// indexes the resolution lists filled here.
		CreateQualityOptionNames();

		if (QualitySettings.vSyncCount > 0)
			Application.targetFrameRate = 60;
		else
			Application.targetFrameRate = -1;

		// 保存した設定を読み込む
		Load();
		// Applies the loaded values at once, so the window matches the saved settings.
		Set();
	}

	private void CreateQualityOptionNames()
	{
		qualityOptionNames[0].Clear();
		_screenWidthValue.Clear();
		_screenHeightValue.Clear();
		// Win32 metrics 0 and 1 are the primary screen's width and height in pixels.
		int dispWidth = GetSystemMetrics(0);
		int dispHight = GetSystemMetrics(1);
		for (int i = 0; i < screenWidthValue.Length; i++)
		{
			// A preset is kept if it fits the screen; the last one (1280x720) is always kept, so
			// the list is never empty. Example: a 1920x1080 screen keeps 1920x1080, 1600x900 and
			// 1280x720.
			if ((screenWidthValue[i] <= dispWidth && screenHeightValue[i] <= dispHight) ||
				i == screenWidthValue.Length - 1)
			{
				qualityOptionNames[0].Add(screenWidthValue[i] + "x" + screenHeightValue[i]);
				_screenWidthValue.Add(screenWidthValue[i]);
				_screenHeightValue.Add(screenHeightValue[i]);
			}
		}

		// Defaults to the smallest kept resolution (index 2 in the example); Load may replace it
		// with a saved index.
		statusNo[0] = qualityOptionNames[0].Count - 1;

		//display screen
		qualityOptionNames[1].Clear();
		// These three labels must stay in this order to match IsFullScreen, IsWindowScreen,
		// IsFullScreenWindow and the mode array in Set.
		qualityOptionNames[1].Add(gWork.localKingText.GetLocaliseText("UI_SYS_239",(int)gWork.language));//フルスクリーン
		qualityOptionNames[1].Add(gWork.localKingText.GetLocaliseText("UI_SYS_240",(int)gWork.language));//ウィンドウ
		qualityOptionNames[1].Add(gWork.localKingText.GetLocaliseText("UI_SYS_241",(int)gWork.language));//ボーダーレス

		//vsync
		qualityOptionNames[2].Clear();
		qualityOptionNames[2].Add(gWork.localKingText.GetLocaliseText("UI_SYS_221",(int)gWork.language));//OFF
		qualityOptionNames[2].Add(gWork.localKingText.GetLocaliseText("UI_SYS_220",(int)gWork.language));//ON

		//texture quality
		qualityOptionNames[3].Clear();
		// Entries run high to low, so Set can pass the index straight to masterTextureLimit.
		qualityOptionNames[3].Add(gWork.localKingText.GetLocaliseText("UI_SYS_217",(int)gWork.language));//高い
		qualityOptionNames[3].Add(gWork.localKingText.GetLocaliseText("UI_SYS_218",(int)gWork.language));//普通
		qualityOptionNames[3].Add(gWork.localKingText.GetLocaliseText("UI_SYS_219",(int)gWork.language));//低い

		//antialiasing
		qualityOptionNames[4].Clear();
		qualityOptionNames[4].Add(gWork.localKingText.GetLocaliseText("UI_SYS_225",(int)gWork.language));
		qualityOptionNames[4].Add(gWork.localKingText.GetLocaliseText("UI_SYS_226",(int)gWork.language));
		qualityOptionNames[4].Add(gWork.localKingText.GetLocaliseText("UI_SYS_227",(int)gWork.language));
		
		//tag
		qualityOptionNames[5].Clear();
		qualityOptionNames[5].Add(gWork.localKingText.GetLocaliseText("UI_SYS_221",(int)gWork.language));//OFF
		qualityOptionNames[5].Add(gWork.localKingText.GetLocaliseText("UI_SYS_220",(int)gWork.language));//ON

		//depth of field 
		qualityOptionNames[6].Clear();
		qualityOptionNames[6].Add(gWork.localKingText.GetLocaliseText("UI_SYS_221",(int)gWork.language));//OFF
		qualityOptionNames[6].Add(gWork.localKingText.GetLocaliseText("UI_SYS_220",(int)gWork.language));//ON

		//display vfx
		qualityOptionNames[7].Clear();
		qualityOptionNames[7].Add(gWork.localKingText.GetLocaliseText("UI_SYS_221",(int)gWork.language));//OFF
		qualityOptionNames[7].Add(gWork.localKingText.GetLocaliseText("UI_SYS_220",(int)gWork.language));//ON
		
		// Shares the list instead of copying it, so optionNames sees everything filled above.
		optionNames = qualityOptionNames;
	}

	public void SetWindowMode()
	{
		// Forces windowed mode (index 1) and reapplies all settings.
		statusNo[1] = 1;
		Set();
	}

	public void SetWindowMode(int no)
	{
		// Precondition: no is 0, 1 or 2; it is stored unchecked, and Set uses it to pick the
		// screen mode.
		statusNo[1] = no;
		Set();
	}

	public void Refresh()
	{
		Set();
	}

	public void ChangeIndex(int line, int AddIndex)
	{
		// Wraps in either direction. C# % keeps the dividend's sign, so stepping back from 0 in a
		// three-entry list gives -1, which the check below turns into 2; stepping forward from 2
		// gives 0.
		statusNo[line] = (statusNo[line] + AddIndex) % optionNames[line].Count;
		if (statusNo[line] < 0)
		{
			statusNo[line] = optionNames[line].Count - 1;
		}

		Set();
	}

	public string GetItemName(int line)
	{
		// Returns the label for the option's current index.
		string name = optionNames[line][statusNo[line]];
		return name;
	}

	public void Save()
	{
		// Writes every index followed by a comma, e.g. "4,1,1,0,1,1,1,1,", so the text ends with a
		// separator that Load depends on.
		string data = string.Empty;
		for (int i = 0; i < statusNo.Length; ++i)
		{
			data += statusNo[i] + ",";
		}

		string encryptdata = Crypt.Encrypt(data);
		byte[] encryptData = System.Text.Encoding.GetEncoding("utf-8").GetBytes(encryptdata);

		FileManager.Instance.Write(FileManager.SaveTemporaryPath,fileName,encryptData);
	}

	public void Load()
	{
		byte[] data = FileManager.Instance.Read(FileManager.SaveTemporaryPath,fileName);		
		// With no saved file, the indices keep their defaults, including the resolution chosen by
		// CreateQualityOptionNames.
		if(data != null)
		{
			string b64data = System.Text.Encoding.UTF8.GetString(data);
			string decryptData = Crypt.Decrypt(b64data);			
			string[] settingNums = decryptData.Split(new char[]{','});
			
			// The trailing comma leaves an empty last part, so the loop stops one short: nine
			// parts for eight values. Empty entries keep their current index, and int.Parse throws
			// on non-numeric text.
			for(int j = 0; j < settingNums.Length-1; ++j)
			{
				if( !string.IsNullOrEmpty( settingNums[j] ) )
				{
					// Clamping handles indices that no longer exist; e.g. a saved resolution index
					// 3 becomes 2 when only three resolutions fit now.
					statusNo[j] = Mathf.Clamp( int.Parse(settingNums[j]), 0, optionNames[j].Count-1);
				}
			}
		}

		if (statusNo[0] >= optionNames[0].Count)
		{
			statusNo[0] = 0;
		}

		// An antialiasing index out of range falls back to 1, which is 4 samples.
		if (statusNo[4] >= antialiasingValue.Length)
		{
			statusNo[4] = 1;
		}
	}

	private void Set()
	{
		// Indexed by statusNo[1], in the same order as the screen-mode labels.
		FullScreenMode[] mode = {FullScreenMode.ExclusiveFullScreen, FullScreenMode.Windowed, FullScreenMode.FullScreenWindow};
		// Walks indices from 7 down to 0, but only cases 0, 3 and 4 act. Antialiasing is applied
		// first, then textures, then resolution, screen mode and vsync; options 5 to 7 are only
		// read through the properties.
		for (int i = statusNo.Length - 1; 0 <= i; i--)
		{
			switch (i)
			{
				case 0:
					// Windowed mode uses the bool overload, and the other modes pass their
					// FullScreenMode; both request a 60 Hz refresh rate.
					if (statusNo[1] == 1)
					{
						Screen.SetResolution(_screenWidthValue[statusNo[0]], _screenHeightValue[statusNo[0]], false,
							60);
					}
					else
					{
						Screen.SetResolution(_screenWidthValue[statusNo[0]], _screenHeightValue[statusNo[0]],
							mode[statusNo[1]], 60);
					}

					// Option index 0 gives vSyncCount 0 (off), and 1 syncs to every vertical
					// blank.
					QualitySettings.vSyncCount = statusNo[2];
					Application.targetFrameRate = 60;
					break;
				case 3:
					// masterTextureLimit drops that many top mip levels: high (0) is full size,
					// and low (2) is quarter size.
					QualitySettings.masterTextureLimit = statusNo[i];
					QualitySettings.anisotropicFiltering = AnisotropicFiltering.Enable;
					break;
				case 4:
					QualitySettings.antiAliasing = antialiasingValue[statusNo[i]];
					break;
			}
		}
	}


	//Window systemからとったデータでも表示解像度の同じ値が出てこなようになっている。
	static void GetWindowModeDisplaySize(out int width, out int height)
	{
		RECT rect = new RECT();
		// SPI_GETWORKAREA gives the primary desktop area without the taskbar; if the call fails,
		// the full screen size is used.
		if (SystemParametersInfo(SPI_GETWORKAREA, 0, ref rect, 0))
		{
			width = rect.Right - rect.Left;
			height = rect.Bottom - rect.Top;
		}
		else
		{
			width = GetSystemMetrics(0);
			height = GetSystemMetrics(1);
		}

		// Subtracts one edge width horizontally, and the edge plus title-bar height vertically.
		width = width - GetSystemMetrics(SM_CXEDGE);
		height = height - (GetSystemMetrics(SM_CYEDGE) + GetSystemMetrics(SM_CYCAPTION));
	}

	//======================================= WINDOW CONTROL
	// SetWindowsPosのuFlagsに渡すフラグ
	private const uint SWP_SHOWWINDOW = 0x0040;
	private const int GWL_STYLE = -16;
	private const int WS_CHILD = 0x40000000; // child window
	private const int WS_BORDER = 0x00800000; // window with border
	private const int WS_BORDERLESS = 0x00000001; // borderless
	private const int WS_DLGFRAME = 0x00400000; // window with double border but no title
	private const int WS_CAPTION = WS_BORDER | WS_DLGFRAME; // window with a title bar
	private const int WS_MINIMIZEBOX = 0x00020000;
	private const int WS_MAXIMIZEBOX = 0x00010000;
	private const int WS_THICKFRAME = 0x00040000;
	private const int WS_MINIMIZE = 0x20000000;


	// GetSystemMetricsの引数に渡すフラグ
	private const int SM_CXSCREEN = 0; // screen width
	private const int SM_CYSCREEN = 1; // screen height
	private const int SM_CXMAXIMIZED = 61; // windows width when maximized
	private const int SM_CYMAXIMIZED = 62; // windows width when maximized
	private const int SM_CXFIXEDFRAME = 7;
	private const int SM_CYFIXEDFRAME = 8;
	private const int SM_CXEDGE = 45;
	private const int SM_CYEDGE = 46;
	private const int SM_CYCAPTION = 4;

	// SystemParameterInfoに渡すフラグ
	private const uint SPI_GETWORKAREA = 0x0030;

	[DllImport("user32.dll")]
	private static extern IntPtr SetWindowLong(IntPtr hwnd, int _nIndex, int dwNewLong);

	[DllImport("user32.dll")]
	private static extern long GetWindowLong(IntPtr hwnd, int _nIndex);

	//戻値:http://msdn.microsoft.com/ja-jp/library/cc430071.aspx

	[DllImport("user32.dll")]
	private static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

	[DllImport("user32.dll")]
	private static extern IntPtr GetForegroundWindow();

	//戻値:http://msdn.microsoft.com/ja-jp/library/cc429994.aspx

	[DllImport("User32", SetLastError = true)]
	public static extern int GetSystemMetrics(int nIndex);

	[DllImport("User32.dll", SetLastError = true)]
	private static extern bool SystemParametersInfo(UInt32 uiAction, UInt32 uiParam, UInt32 pvParam, UInt32 fWinIni);


	[DllImport("User32.dll", SetLastError = true)]
	private static extern bool SystemParametersInfo(UInt32 uiAction, UInt32 uiParam, ref RECT pvParam, UInt32 fWinIni);

	//戻値:http://msdn.microsoft.com/ja-jp/library/cc429996.aspx

	[DllImport("User32.Dll", SetLastError = true)]
	public static extern void SetWindowText(IntPtr hwnd, String text);

	[DllImport("User32.Dll", SetLastError = true)]
	public static extern void SetWindowTextW(IntPtr hwnd, String text);

	[DllImport("user32.dll", SetLastError = true)]
	public static extern int IsWindowVisible(IntPtr hWnd);

	[DllImport("user32.dll", SetLastError = true)]
	public static extern int IsWindowEnabled(IntPtr hWnd);

	[DllImport("user32.dll", SetLastError = true)]
	public static extern IntPtr FindWindow(string lpszClass, string lpszTitle);

	[DllImport("user32.dll", SetLastError = true)]
	public static extern bool EnableWindow(IntPtr hWnd, bool bEnable);

	/// <summary>
	/// Set by HandleInit and read by IsWindowVisible and IsMinimize; stays IntPtr.Zero until
	/// HandleInit finds a window.
	/// </summary>
	static IntPtr hWnd = IntPtr.Zero;

	public static void SetWindowTitle(string name)
	{
		// Acts on whichever window has focus at call time, not on the cached handle.
		SetWindowText(GetForegroundWindow(), name);
	}

	public static bool HandleInit(string title)
	{
		// Finds a top-level window by exact title, with any class.
		hWnd = FindWindow(null, title);
		return hWnd != IntPtr.Zero;
	}

	public static bool IsActive(string title)
	{
		// Same search as HandleInit, but the cached handle is left unchanged.
		IntPtr handle = FindWindow(null, title);
		return handle != IntPtr.Zero;
	}

	public static int IsWindowVisible()
	{
		return IsWindowEnabled(hWnd);
	}

	public static bool IsMinimize()
	{
		// Tests the minimised bit in the cached window's style.
		bool b = ((GetWindowLong(hWnd, GWL_STYLE) & WS_MINIMIZE) != 0);
		return b;
	}

	public static void CreateWindow(int x, int y, int width, int height, bool borderless)
	{
		// Sets Unity's windowed size first, then restyles and moves the focused window through
		// user32.
		Screen.SetResolution(width, height, false);

		if (borderless)
		{
			// Borderless ignores the given position and size and covers the whole primary screen
			// from its top-left corner.
			x = y = 0;
			width = GetSystemMetrics(0);
			height = GetSystemMetrics(1);
			SetWindowLong(GetForegroundWindow(), GWL_STYLE, WS_BORDERLESS);
		}
		else
		{
			// WS_TILEDWINDOW is the standard overlapped style, with caption, sizing frame and
			// minimise and maximise boxes.
			SetWindowLong(GetForegroundWindow(), GWL_STYLE, (int) (WS_TILEDWINDOW));
		}

		// An insert-after value of 0 places the window at the top of the z-order, and
		// SWP_SHOWWINDOW also shows it.
		bool bRet = SetWindowPos(GetForegroundWindow(), (int) 0, x, y, width, height, SWP_SHOWWINDOW);
	}

	// Window styles
	private const int WS_TILEDWINDOW = 0xCF0000;
}
