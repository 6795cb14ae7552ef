/*
 * Plays movie files through a CRI Mana UI controller, shows timed subtitles and lets the player
 * skip. Init spawns the library initializer and only then activates the controller, so it has to
 * finish before PlayMove. PlayMove loads the file and that movie's subtitle rows, then starts
 * playback and a coroutine that polls PlayingMovie every frame. That poll both reports whether
 * playback continues and shows or hides subtitles. Update allows skipping two seconds after
 * playback starts, and callers read IsEnd and IsSkiped for the outcome.
 */
using System.Collections;
using System.Collections.Generic;
using MyGame;
using UnityEngine;
using UnityEngine.UI;
using CriMana;

public class UIMoviePlayer : MonoBehaviour
{
    [SerializeField] CriManaMovieControllerForUI _criUI = null;

    private InputController _input = null;

    /// <summary>
    /// Set during the first frame after Play, so PlayingMovie reports true before the player's
    /// status has had a frame to change.
    /// </summary>
    private bool _playStartWait = false;
    private bool _playing = false;

    private bool _isEnd = false;

    private bool _canInput = false;

    private bool _skiped = false;

    private class MovieSubtitle
    {
        public long start = 0;
        public long end = 0;
        public string textID;
    };

    [SerializeField]
    public GameObject objSubtitle;

    List<MovieSubtitle> MovieSubtitleTbl = new List<MovieSubtitle>();

    [SerializeField] public string subTitleID = string.Empty;

    /// <summary>
    /// Index into MovieSubtitleTbl of the normal subtitle on screen, or -1 when none is shown;
    /// nowSubtitleFinishOn does the same for the closing text and is only tested against -1.
    /// </summary>
    int nowSubtitleOn = 0;
    int	nowSubtitleFinishOn = 0;
	float	endTimeFinish = 0;

    Text textSubtitle = null;

    [SerializeField] Text _text_last;
    private GlobalWork gWork;
    Entity_subtitle subtitleSetting = null;


    void Awake()
    {
        _criUI.gameObject.SetActive(false);
        gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        subtitleSetting = Resources.Load<Entity_subtitle>("moviesubtitle");
    }

    // Start is called before the first frame update
    void Start()
    {
        _input = SingletonMonoBehaviour<InputController>.Instance;
        _isEnd = false;
    }

    Coroutine _coroutien;
    bool IsMoviePlaying()
    {
        return PlayingMovie();
    }

    // Update is called once per frame
    void Update()
    {
        if (_criUI.player == null)
            return;

        // _coroutien is cleared only in PlayMove, so the two-second input delay runs once per
        // movie.
        if (_criUI.player.status == CriMana.Player.Status.Playing && _coroutien == null)
            _coroutien = StartCoroutine(ChangeInputMode());

        // A skip needs Start or select after the delay; it stops playback, hides both subtitle
        // texts and marks the movie as skipped and ended.
        if (_canInput && (_input.Pad(0).IsDown(InputStatus.KeyMap.Start) || _input.IsSelectDown()))
        {
            _skiped = true;
            _criUI.Stop();
            if (objSubtitle != null)
            {
                objSubtitle.SetActive(false);
            }
            if (_text_last)
                _text_last.gameObject.SetActive(false);

            _isEnd = true;
        }
    }

    public void Stop()
    {
        // Unlike a skip, this leaves _skiped false and does nothing unless the player is in the
        // Playing status.
        if (_criUI.player.status == CriMana.Player.Status.Playing)
        {
            _criUI.Stop();

            if (objSubtitle != null)
            {
                objSubtitle.SetActive(false);
            }
            if (_text_last)
                _text_last.gameObject.SetActive(false);

            _isEnd = true;
        }
    }

    public IEnumerator Init()
    {
        var go = Resources.Load<GameObject>("CriWareLibraryInitializer");
        Instantiate(go);
        yield return null;
        _criUI.gameObject.SetActive(true);
    }


    public void PlayMove(string fileName,float volume =1.0f)
    {
        _skiped = false;
        _canInput = false;

        if (_coroutien != null)
        {
            StopCoroutine(_coroutien);
            _coroutien = null; 
        }
        
        _isEnd = false;
        _criUI.player.SetFile(null, "Movies/" + fileName + ".usm");

        _criUI.player.SetVolume(volume);

        nowSubtitleOn = -1;
	    nowSubtitleFinishOn = -1;

        MovieSubtitleTbl.Clear();

        subTitleID = fileName;

        if (!subTitleID.Equals(string.Empty) && objSubtitle != null)
        {
		    textSubtitle = objSubtitle.GetComponent<Text>();
		    textSubtitle.text = string.Empty;

            foreach (var one in subtitleSetting.list)
            {
                if (one.MOVIE_ID.Equals(subTitleID))
                {
                    MovieSubtitle temp = new MovieSubtitle();
                    // Subtitle times are multiplied by 1,000,000 into the units compared against
                    // player.GetTime(); a row from 1.5 to 3.25 becomes 1,500,000 to 3,250,000.
                    temp.start = (long)(one.timeStart * 1000000);
                    temp.end = (long)(one.timeEnd * 1000000);
                    temp.textID = one.TEXT_ID;
                    MovieSubtitleTbl.Add(temp);
                }
            }
		}

        _criUI.Play();

        _playStartWait = true;
        StartCoroutine(_UIMoviePlayWait());
    }

    private IEnumerator _UIMoviePlayWait()
    {
        yield return null;

        _playStartWait = false;

        // If the player reports Error after one frame, waiting is skipped and the movie is marked
        // ended at once.
        if (_criUI.player.status != CriMana.Player.Status.Error)
        {
            _playing = true;

            yield return new WaitWhile(IsMoviePlaying);

            _playing = false;
        }

        _criUI.Stop();
        _isEnd = true;
    }

    public bool PlayingMovie()
    {
        if (_playStartWait)
            return true;

        if (!_playing)
            return false;

        if (MovieSubtitleTbl.Count != 0)
        {
            long pastTime = _criUI.player.GetTime();
            if (nowSubtitleOn != -1)
            {
                if (pastTime >= MovieSubtitleTbl[nowSubtitleOn].end)
                {
                    // A finished normal subtitle is removed rather than skipped, so the scan below
                    // starts again from index 0 and finds the next due row without tracking a
                    // position.
                    MovieSubtitleTbl.RemoveAt(nowSubtitleOn);

                    objSubtitle.SetActive(false);
                    nowSubtitleOn = -1;
                }
            }

            if (nowSubtitleFinishOn != -1)
            {
                if (pastTime >= endTimeFinish)
                    _text_last.gameObject.SetActive(false);
            }

            for (int nowSubtitle = 0; nowSubtitle < MovieSubtitleTbl.Count; nowSubtitle++)
            {
                // Rows whose text ID starts with MV_S_STR_035 go to the separate closing text and
                // stay until their end time; the scan stops at the first such row, whether or not
                // it is shown yet.
                if (MovieSubtitleTbl[nowSubtitle].textID.StartsWith("MV_S_STR_035") && _text_last != null) // The_End
                {
                    if (nowSubtitleFinishOn == -1 && pastTime >= MovieSubtitleTbl[nowSubtitle].start)
                    {
                        string m_strChg = gWork.localKingText.GetLocaliseText(MovieSubtitleTbl[nowSubtitle].textID, (int)gWork.language);
                        _text_last.gameObject.SetActive(true);
                        _text_last.text = m_strChg;
                        endTimeFinish = MovieSubtitleTbl[nowSubtitle].end;
                        nowSubtitleFinishOn = nowSubtitle;
                    }
                    break;
                }
                else
                {
                    // Only one normal subtitle shows at a time: the first row that is due is taken
                    // and the scan stops.
                    if (nowSubtitleOn == -1 && pastTime >= MovieSubtitleTbl[nowSubtitle].start && !MovieSubtitleTbl[nowSubtitle].textID.StartsWith("MV_S_STR_035"))
                    {
                        string m_strChg = gWork.localKingText.GetLocaliseText(MovieSubtitleTbl[nowSubtitle].textID, (int)gWork.language);
                        textSubtitle.gameObject.SetActive(true);
                        textSubtitle.text = m_strChg;
                        nowSubtitleOn = nowSubtitle;
                        break;
                    }
                }

            }
        }

        // Playback counts as ongoing for any status except PlayEnd and Stop.
        return (_criUI.player.status != CriMana.Player.Status.PlayEnd && _criUI.player.status != CriMana.Player.Status.Stop);
    }

    public bool IsEnd()
    {
        return _isEnd;
    }

    public bool IsSkiped()
    {
        return _skiped;
    }

    IEnumerator ChangeInputMode()
    {
        yield return new WaitForSeconds(2.0f);

        _canInput = true;
    }
}
