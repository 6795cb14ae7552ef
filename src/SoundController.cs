/*
 * Plays game audio through a set of AudioSources that it creates on itself and routes into the
 * groups of an AudioMixer. Awake keeps one instance across scenes, and Setup instantiates the
 * SoundData prefab, loads the mixer and builds a source list for each channel. The Play overloads
 * take a clip directly or look it up in SoundData by bank and index. Channels with several sources
 * hand them out in turn through channelCountIndex. Stop can fade a channel out with a coroutine
 * held in a per-channel slot, which Play cancels first. Volumes are given as 0..1 and written to
 * exposed mixer parameters in decibels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using MyGame;

///<summary>
/// サウンドコントロールクラス＠C#
///</summary>
public class SoundController : SingletonMonoBehaviour<SoundController>
{
    /// <summary>
    /// Decibel range that DecibelConversion clamps to: 0 dB is full level and -80 dB is the mixer's
    /// silence floor.
    /// </summary>
    private static readonly float DECIBEL_MAX = 0f;
    private static readonly float DECIBEL_MIN = -80f;

    /// <summary>
    /// Common bank indices (0 cancel, 1 decide, 2 cursor).
    /// </summary>
    public enum eCommonSEId
    {
        KYANCEL = 0,
        KETTEI = 1,
        CURSOR_MOVE = 2,
    }

    /// <summary>
    /// Order must match statusNameVolume, because SetVolume indexes that array with these values
    /// and Setup loops up to MAX.
    /// </summary>
    public enum eAudioMixerGroup
    {
        Master = 0,     // Master
        BGM = 1,        // BGMのVolume
        SE = 2,         // SEのVolume
        VOICE = 3,      // VOICEのVolume
        MOVIE = 4,      // MOVIEのVolume
        MAX
    }

    /// <summary>
    /// Setup overwrites any value assigned here with the "MainAudioMixer" asset loaded from
    /// Resources.
    /// </summary>
    [SerializeField]
    private AudioMixer audioMixer = null;                                                // オーディオミキサー
    /// <summary>
    /// Filled in Setup from the mixer's groups, keyed by group name; two groups with the same name
    /// would make Dictionary.Add throw.
    /// </summary>
    private Dictionary<String, AudioMixerGroup> audioMixerGroup = new Dictionary<String, AudioMixerGroup>(); // 各チャンネルが使用するグループ
    /// <summary>
    /// One inner list per eChannel value, indexed by (int)channel; it stays null until Setup runs,
    /// and OnDestroy tests for that.
    /// </summary>
    private List<List<AudioSource>> audioSource = null;                                  // オーディオソース

    /// <summary>
    /// Order must line up with channelCount, channelCountIndex and the coroutine array, all indexed
    /// by (int)channel.
    /// </summary>
    public enum eChannel
    {
        BGM = 0,
        SE,
        VOICE1,
        MAX,
    }
	
	public enum eSoundCue
	{
		BGM = 0,
		SE = 1,
		MAX
	}
	
	/// <summary>
	/// Number of AudioSources Setup creates per channel, in eChannel order: BGM 1, SE 8, VOICE1 1.
	/// </summary>
	public int[] channelCount = { 1, 8, 1 };           // 同時再生数
	/// <summary>
	/// Next source to use on each channel; Play advances it modulo channelCount, so SE goes
	/// 0,1,...,7 and then back to 0.
	/// </summary>
	public int[] channelCountIndex = { 0, 0, 0 };      //現在のチャンネルインデックス
	
    private string[] statusNameVolume = { "VolumeMaster", "VolumeBGM", "VolumeSE", "VolumeVoice", "VolumeMovie" };
    private Dictionary<eChannel, AudioMixerGroup> channelGroup = new Dictionary<eChannel, AudioMixerGroup>();
    private float[] volume = new float[(int)eAudioMixerGroup.MAX];
    /// <summary>
    /// At most one fade coroutine per channel; a null slot means no fade is running.
    /// </summary>
    private Coroutine[] coroutine = new Coroutine[(int)eChannel.MAX];

    public SoundData soundData;

    ///<summary>
    /// 初期化
    ///</summary>
    void Awake()
    {
        // Only the object that Instance refers to goes on to Setup.
        if (this != SoundController.Instance)
        {
            // すでに別のインスタンスが登録済みであれば自身を削除
            Destroy(gameObject);
            return;
        }

        // 初期化
        Setup();

        // シーンを切り替えても破棄されないようにする
        DontDestroyOnLoad(gameObject);
    }

    ///<summary>
    /// 解放
    ///</summary>
    void OnDestroy()
    {
        // A duplicate destroyed in Awake never ran Setup, so it has nothing to release.
        if (audioSource == null)
        {
            return;
        }
        // Stops every channel at once and destroys the SoundData component.
        ReleaseResources();
    }
    ///<summary>
    /// 各種パラメータ
    ///</summary>
    public MyGame.VibrationData GetVibrationData(int index)
    {
        // List indexer: an index outside vibrationDataList throws ArgumentOutOfRangeException.
        MyGame.VibrationData myStruct = soundData.vibrationDataList[index];
        return myStruct;
    }
    ///<summary>
    /// 初期設定
    ///</summary>
    private void Setup()
    {
		// Initialised before anything else, because SoundData.GetClip uses
		// AssetBundleSimulator.Instance.LoadAsset for BGM clips.
		AssetBundleSimulator.Instance.Init();
		var eidorPref = UnityEngine.Resources.Load<GameObject>("SoundDataPrefab");
		
		// For an active prefab, Unity runs SoundData.Awake during Instantiate, so the clip cache
		// is built before GetComponent returns.
		var SoundDataModel = GameObject.Instantiate(eidorPref);
		soundData = SoundDataModel.GetComponent<SoundData>();
		// Parented to this object, so DontDestroyOnLoad in Awake keeps the sound data alive along
		// with the controller.
		SoundDataModel.transform.SetParent(this.transform);
		
        // オーディオミキサー取得
        audioMixer= UnityEngine.Resources.Load<AudioMixer>("MainAudioMixer");

        // ミキサーグループ抽出
        AudioMixerGroup[] groups = audioMixer.FindMatchingGroups(String.Empty);

        // String.Empty as the sub-path collects the mixer's groups, which are then keyed by name.
        for (int loop = 0; loop < groups.Length; loop++)
        {
            audioMixerGroup.Add(groups[loop].name, groups[loop]);
        }

        // チャンネルが所属するグループ指定
        channelGroup.Add(eChannel.BGM, audioMixerGroup["BGM"]);        
        // The mixer must have groups named "BGM", "SE" and "VOICE"; a missing name makes the
        // dictionary indexer throw KeyNotFoundException.
        channelGroup.Add(eChannel.SE, audioMixerGroup["SE"]);        
        channelGroup.Add(eChannel.VOICE1, audioMixerGroup["VOICE"]);    

        // オーディオソース設定
        if (audioSource != null)
        {
            audioSource.Clear();
        }

        audioSource = new List<List<AudioSource>>();

        // Builds channelCount[channel] sources for each channel and resets its index to 0.
        for (int loop = 0; loop < (int)eChannel.MAX; loop++)
        {
            channelCountIndex[loop] = 0;
            audioSource.Add(new List<AudioSource>());

            for (int loop2 = 0; loop2 < channelCount[loop]; loop2++)
            {
                // Each source gets its own child GameObject, named after its channel number.
                GameObject obj = new GameObject("AudioSource : " + loop);
                obj.transform.SetParent(this.transform);
                obj.transform.position = new Vector3(0f, 0f, 0f);
                obj.transform.localScale = new Vector3(1f, 1f, 1f);

                AudioSource source = obj.AddComponent<AudioSource>();
                //チャンネルのオーディオグループを登録
				source.outputAudioMixerGroup = channelGroup[(eChannel)loop];
                source.playOnAwake = false;

                // 2D
                source.spatialBlend = 0f;
                source.volume = 1f;

                audioSource[loop].Add(source);
            }
        }

        // 音量初期化
        for (int loop = 0; loop < (int)eAudioMixerGroup.MAX; loop++)
        {
            // A value of 1.0 converts to 0 dB, so every mixer volume parameter starts at full
            // level.
            SetVolume((eAudioMixerGroup)loop, 1.0f);
        }
    }
    ///<summary>
    /// 解放
    ///</summary>
    public void ReleaseResources()
    {
		// StopALL calls Stop with its default fade of 0, so sources stop at once instead of
		// starting coroutines.
		StopALL();
		Destroy( soundData);
    }

    ///<summary>
    /// 再生
    ///</summary>
    /// <param name="channel">チャンネル番号を指定します</param>
    /// <param name="clip">再生するオーディオクリップ</param>
    /// <param name="loop">ループ再生の有無を指定します</param>
    /// <param name="pitch">ピッチ</param>
    /// <param name="time">再生開始位置</param>
    /// <param name="volume">音量</param>
    /// <param name="delay">delay</param>
	/// <return>true: play false: none</return>
    public bool Play(eChannel channel, AudioClip clip, bool loop = false, float pitch = 1.0f, float time = 0.0f, float volume = 1.0f,ulong delay = 0)
    {
		// A null clip returns false without touching the channel's sources or its running fade.
		if( clip == null )
		{
			return false;
		}
		
		var channelCountIndexLocal = channelCountIndex[(int)channel];
        // もし再生中ならフェードは中止してすぐに曲を止める
        if (coroutine[(int)channel] != null)
		{
			// A fade still running would keep rewriting volumes and then stop the newly started
			// clip when it finishes.
			StopCoroutine(coroutine[(int)channel]);
			coroutine[(int)channel] = null;
		}
		
        if (audioSource[(int)channel][channelCountIndexLocal].isPlaying == true)
        {
            // Uses the source at the current round-robin index, so on the 8-source SE channel the
            // ninth call cuts off the first sound if it is still playing.
            audioSource[(int)channel][channelCountIndexLocal].Stop();
        }
		audioSource[(int)channel][channelCountIndexLocal].volume = volume;
        audioSource[(int)channel][channelCountIndexLocal].loop = loop;
        audioSource[(int)channel][channelCountIndexLocal].clip = clip;

        audioSource[(int)channel][channelCountIndexLocal].pitch = pitch;
        audioSource[(int)channel][channelCountIndexLocal].time = time;
        // Play(ulong) takes its delay in samples, unlike PlayDelayed, which takes seconds.
        audioSource[(int)channel][channelCountIndexLocal].Play(delay);
        // Example: SE index 7 becomes (7+1)%8 = 0; on a one-source channel the index stays 0.
        channelCountIndex[(int)channel] = (channelCountIndex[(int)channel] + 1)%(channelCount[(int)channel]);


		return true;
    }
	
    /// <summary>
    /// 再生中かどうか
    /// </summary>
    public bool IsPlaying(eChannel channel)
	{
		var channelCountIndexLocal = channelCountIndex[(int)channel];
		// Checks the source at the current index; for one-source channels such as BGM that is the
		// source Play last used, and a paused source whose position is above zero still counts as
		// playing.
		return audioSource[(int)channel][channelCountIndexLocal].time != 0 || audioSource[(int)channel][channelCountIndexLocal].isPlaying;
	}

    ///<summary>
    /// 再生
    ///</summary>
    /// <param name="channel">チャンネル番号を指定します</param>
    public bool Play(eChannel channel, AudioSource source,float delay = 0)
    {
        // Positive delays are in seconds through PlayDelayed; zero or less plays at once. The call
        // returns true in both cases.
        if(delay > 0)
        {
            source.PlayDelayed(delay);
        }
        else
        {
            source.Play();
        }

        return true;
    }
    /// <summary>
    /// 再生
    /// </summary>
    /// <param name="source">再生に使用するオーディオソースを指定します</param>
    /// <param name="channel">グループの接続チャンネル番号を指定します</param>
    /// <param name="clipgroup">再生するオーディオクリップ情報の参照先グループを指定します</param>
    /// <param name="index">再生するオーディオクリップ情報の参照先グループ内のインデックス番号を指定します</param>
    /// <param name="loop">ループ再生の有無を指定します</param>
    /// <param name="pitch">ピッチ</param>
    /// <param name="time">再生開始位置</param>
    /// <param name="volume">音量</param>
    /// <param name="delay">delay</param>
    /// <returns>再生成否を返します。失敗した場合はfalseを返します。</returns>
    public bool Play(AudioSource source, eChannel channel, SoundData.eClipGroup clipgroup, int index, bool loop = false, float pitch = 1.0f, float time = 0.0f, float volume = 1.0f,ulong delay = 0)
    {
        // Plays on the caller's own source, outside the channel's round-robin list and fade slot.
        if (this.soundData == null)
        {
            return false;
        }

        // AudioClip取得
        AudioClip clip = this.soundData.GetClip(clipgroup, index);
        // GetClip returns null for an unknown index or an empty slot, and that becomes a false
        // return here.
        if (clip == null)
        {
            return false;
        }

        if (source.isPlaying == true)
        {
            source.Stop();
        }

        source.pitch = pitch;
        source.volume = volume;
        source.loop = loop;
        source.clip = clip;
        source.time = time;
        source.Play();

        return true;
    }
    /// <summary>
    /// 再生
    /// </summary>
    /// <param name="channel">グループの接続チャンネル番号を指定します</param>
    /// <param name="clipgroup">再生するオーディオクリップ情報の参照先グループを指定します</param>
    /// <param name="index">再生するオーディオクリップ情報の参照先グループ内のインデックス番号を指定します</param>
    /// <param name="loop">ループ再生の有無を指定します</param>
    /// <param name="pitch">ピッチ</param>
    /// <param name="time">再生開始位置</param>
    /// <param name="volume">音量</param>
    /// <param name="delay">delay</param>
    /// <returns>再生成否を返します。失敗した場合はfalseを返します。</returns>
    public bool Play(eChannel channel, SoundData.eClipGroup clipgroup, int index, bool loop = false, float pitch = 1.0f, float time = 0.0f, float volume = 1.0f,ulong delay = 0)
    {
        if (this.soundData == null)
        {
            return false;
        }

        // A null clip from GetClip is turned into a false return by the clip-based overload.
        return Play( channel, this.soundData.GetClip(clipgroup, index), loop, pitch, time, volume, delay );
    }
    ///<summary>
    /// 停止
    ///</summary>
    /// <param name="channel">チャンネル番号を指定します</param>
    /// <param name="fadeTime">フェードアウトの時間。0.0fならすぐに停止します。</param>
    public void Stop(eChannel channel,  float fadeTime = 0.0f, bool bInstant = false )
    {
        // A fade replaces any fade already running on the channel and restarts it from full
        // volume.
        if (fadeTime > 0.0f)
        {
            if (coroutine[(int)channel] != null)
            {
                StopCoroutine(coroutine[(int)channel]);
                coroutine[(int)channel] = null;
            }

            coroutine[(int)channel] = StartCoroutine(IStopFade(channel, fadeTime));
        }
        else
        {
            // Only a zero or negative fadeTime reaches this loop, which stops every source of the
            // channel immediately.
            for (int loop = 0; loop < (int)channelCount[(int)channel]; loop++)
            {
                if (audioSource[(int)channel][loop] != null)
                {
                    if (audioSource[(int)channel][loop].isPlaying == true)
                    {
                        audioSource[(int)channel][loop].Stop();
                    }
                }
            }
        }
    }

    ///<summary>
    /// 一時停止
    ///</summary>
    /// <param name="channel">チャンネル番号を指定します</param>
    public void Pause(eChannel channel)
    {
        // Only sources that are playing are paused; stopped ones are left as they are.
        for (int loop = 0; loop < (int)channelCount[(int)channel]; loop++)
        {
            if (audioSource[(int)channel][loop].isPlaying == true )
            {
                audioSource[(int)channel][loop].Pause();
            }
        }
    }

    ///<summary>
    /// 一時停止から再開
    ///</summary>
    /// <param name="channel">チャンネル番号を指定します</param>
    public void UnPause(eChannel channel)
    {
        for (int loop = 0; loop < (int)channelCount[(int)channel]; loop++)
        {
            if(audioSource[(int)channel][loop] != null)
            {
                    // UnPause is called on every non-null source, whether or not it was paused.
                    audioSource[(int)channel][loop].UnPause();
            }
        }
    }
    
    public void StopALL()
    {
        // Stops each channel immediately, since Stop's fade time defaults to 0.
        for(int loop = 0;loop < (int)eChannel.MAX;loop++)
        {
            Stop((eChannel)loop);
        }
    }

    ///<summary>
    /// 音量を設定
    ///</summary>
    /// <param name="group">設定するサウンドグループを指定します</param>
    /// <param name="value">音量(0～1)</param>
    public void SetVolume(eAudioMixerGroup group, float value)
    {
        // Setting SE also writes the same level to the "VolumeVoice" parameter, before the SE
        // parameter itself is written.
        if(group == eAudioMixerGroup.SE)
        {
            audioMixer.SetFloat(statusNameVolume[3], DecibelConversion(value));
        }
        // Parameter names must exist as exposed parameters on the mixer; Unity's SetFloat returns
        // false for an unknown name.
        audioMixer.SetFloat(statusNameVolume[(int)group], DecibelConversion(value));
    }

    /// <summary>
    /// 0～1の値をデジベルに変換
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private float DecibelConversion(float value)
    {
        // NOTE: 0 ～ -80 --> 0 ～ 1の変倍率( 0.013, 0.387, 0.600, 0.760, 0.885, 0.983, 1.066, 1.138)
        float decibel = Mathf.Clamp(20f * Mathf.Log10(value), DECIBEL_MIN, DECIBEL_MAX);
        // Examples: 1 gives 0 dB, 0.5 gives about -6.02 dB, 0 gives -Infinity clamped to -80, and
        // values above 1 clamp to 0.
        return decibel;
    }
    /// <summary>
    /// オーディオが再生されているかどうか
    /// </summary>
    /// <param name="channel"></param>
    /// <returns></returns>
    public bool IsPlay(eChannel channel)
    {
        // True when any of the channel's sources is playing, unlike IsPlaying, which checks only
        // the source at the current index.
        for (int loop = 0; loop < (int)channelCount[(int)channel]; loop++)
        {
            if (audioSource[(int)channel][loop].isPlaying == true)
            {
                return true;
            }
        }
        return false;
    }

    ///<summary>
    /// 停止 ( Coroutine )
    ///</summary>
    private IEnumerator IStopFade(eChannel channel, float time)
    {
        // Uses scaled Time.deltaTime, so the fade does not advance while Time.timeScale is 0.
        float t = 0.0f;

        while (t < time)
        {
            // Linear ramp: with time 2s and t 0.5s, alpha is 0.75; the value replaces the volume
            // of each playing source.
            float alpha = 1.0f - t / time;

            for (int loop = 0; loop < (int)channelCount[(int)channel]; loop++)
            {
                if (audioSource[(int)channel][loop].isPlaying == true)
                {
                    audioSource[(int)channel][loop].volume = alpha;
                }
            }

            t = t + Time.deltaTime;

            yield return null;
        }

        // Stopped at the end, because alpha never quite reaches 0 inside the loop.
        for (int loop = 0; loop < (int)channelCount[(int)channel]; loop++)
        {
            if (audioSource[(int)channel][loop].isPlaying == true)
            {
                audioSource[(int)channel][loop].Stop();
            }
        }

        // Clearing the slot tells Play and Stop that no fade is running anymore.
        coroutine[(int)channel] = null;
    }
}
