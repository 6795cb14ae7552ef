/*
 * While the ending runs, polls props attached to the katamari and records each unseen mono index
 * in _list_countryMonoIndex, which every other member reads. Each new index updates the counter
 * and runs one scroll step that moves the top row to the bottom, filled with that entry's sprite
 * and localized name. Steps run one at a time, and a crown image appears once 195 entries are
 * recorded.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DefineEnum;
using PMod.Gameplay;
using System.Collections.Generic;


public class CountryScroller : MonoBehaviour
{
    [SerializeField]
    private RectTransform _rect_ContentParent;

    [SerializeField]
    private Text _text_coutryCounter;

    [SerializeField]
    private Sprite[] _sprite;

    [SerializeField]
    private Image _image_crawn;

    private float _scrollSpeed = 400;
    private int _maxChildCount;
    private List<int> _list_countryMonoIndex = new List<int>();
    private GlobalWork _gWork;

	/// <summary>
	/// Read once at class initialization, so it fixes the polling interval CheckMonoCount picks
	/// when it starts.
	/// </summary>
	private static PModGameplay gameplay = PModGameplay.Instance;

	void Start()
    {
        _gWork = GlobalWork.Instance;

        // Cached before any row is reordered; ChangeChild compares it with the number of shown
        // rows to pick a fade pattern.
        _maxChildCount = _rect_ContentParent.childCount;
        foreach(Transform child in _rect_ContentParent)
        {
            Image objImage = child.GetComponent<Image>();
            objImage.enabled = false;

            Text objText = child.GetChild(0).GetComponent<Text>();
            objText.enabled = false;
        }

        _text_coutryCounter.text = string.Empty;

        StartCoroutine(CheckMonoCount());
    }

    void Update()
    {

    }

    void OnDestroy()
    {
        // Frees assets, such as row sprites, that nothing references any longer.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// アタッチしたモノの数を返す
    /// </summary>
    /// <returns></returns>
    public int GetAttachedMonoCount()
    {
        var count = _list_countryMonoIndex.Count;
        return count;
    }

    /// <summary>
    /// モノ判定
    /// </summary>
    /// <returns></returns>
    private IEnumerator CheckMonoCount()
    {
		// 1/30 s between scans in speedrun mode, otherwise 2.5 s.
		var _wait = new WaitForSeconds(gameplay.enableEndingSpeedrun ? 1f/30f : 2.5f);
		var Mono = new List<int>();
		while (true)
		{
			// Checked on every pass, so scanning pauses whenever the ending flag is cleared.
			while (!this._gWork.enableEndingGame)
			{
				yield return null;
			}

			yield return _wait;

			Mono.Clear();

			foreach (AttachableProp prop in this._gWork.listProp)
			{
				// IndexOf returning -1 means not yet recorded; Contains stops props sharing an
				// index from adding it twice in one scan.
				if (prop != null && prop.IsAttachedToKatamari && -1 >= this._list_countryMonoIndex.IndexOf((int) prop.u16MonoNameIdx) && !Mono.Contains((int) prop.u16MonoNameIdx))
				{
					Mono.Add((int) prop.u16MonoNameIdx);
				}
			}

			if (Mono.Count > 0)
			{
				var mono_idx = Mono.GetEnumerator(); 
				while (mono_idx.MoveNext()) {
					var i = mono_idx.Current;
					this._list_countryMonoIndex.Add(i); // 新しいindexを追加する

					// Three digits, e.g. 7 shows as "007".
					this._text_coutryCounter.text = this._list_countryMonoIndex.Count.ToString("000");
					// Waiting on the nested coroutine finishes each scroll before the next index
					// is shown.
					yield return this.StartCoroutine(ChangeChild()); // リストに追加されたタイミングで
				}
				mono_idx.Dispose();

				if( _list_countryMonoIndex.Count >=195)
				{
					this._image_crawn.gameObject.SetActive(true);
				}
			}
		}
    }

    /// <summary>
    /// 子の入れ替え
    /// </summary>
    /// <returns></returns>
    private IEnumerator ChangeChild()
    {
		//  リストに突っ込まれていたら動く
		if(0 >= this._list_countryMonoIndex.Count)
        {
            Debug.Log("_list_countryMonoIndex.Count <= 0");
            yield break;
        }

        var localPos = _rect_ContentParent.localPosition;
        while (localPos.y < 0)
        {
            // At 400 units per second, an offset of -100 closes in about 0.25 s.
            localPos.y += _scrollSpeed * Time.deltaTime;
            _rect_ContentParent.localPosition = localPos;
            yield return null;
        }

        RectTransform childRectTran = _rect_ContentParent.GetChild(0).GetComponent<RectTransform>();
        Image childImage = childRectTran.GetComponent<Image>();
        Text childText = childRectTran.GetChild(0).GetComponent<Text>();

        if (!childImage.enabled) childImage.enabled = true;
        if (!childText.enabled) childText.enabled = true;

        // Sprite slots start at index 1500, e.g. 1503 uses _sprite[3]; a null slot falls back to
        // _sprite[0].
        int monoIndex = _list_countryMonoIndex[_list_countryMonoIndex.Count - 1] - 1500;

		Sprite sprite = _sprite[0];
        if (_sprite[monoIndex] != null)
        {
			
			sprite = _sprite[monoIndex];
        }

        childImage.sprite = sprite;
        // Key number is the index plus one, e.g. 1503 looks up "OT_OBJ_1504" in the current
        // language.
        childText.text = _gWork.localKingText.GetLocaliseText("OT_OBJ_" + (_list_countryMonoIndex[_list_countryMonoIndex.Count - 1] + 1), (int)_gWork.language);
        childRectTran.SetAsLastSibling();

		// 入れ替えた分調整
		Vector2 tmpVec = _rect_ContentParent.localPosition;
        float tmpY = tmpVec.y;
        var localY = childRectTran.sizeDelta;
        // Lowering the parent by the moved row's height gives the next step that many units to
        // scroll back up to 0.
        tmpVec.y = tmpY - localY.y;
        _rect_ContentParent.localPosition = tmpVec;


        int imageCnt = 0;
        foreach (Transform child in _rect_ContentParent)
        {
            if (child.GetComponent<Image>().enabled)
            {
                imageCnt++;
            }

            // Every row is reset to opaque before the fade below is applied.
            child.GetComponent<CanvasGroup>().alpha = 1.0f;
        }

        // Top rows fade by how many rows are still empty: none gives 0, 0.3, 0.6 on the first
        // three; one gives 0.3, 0.6; two gives 0.6 on the first.
        if (_maxChildCount - imageCnt == 0)
        {
            var childGroup = _rect_ContentParent.GetChild(0).GetComponent<CanvasGroup>();
            childGroup.alpha = 0.0f;
            childGroup = _rect_ContentParent.GetChild(1).GetComponent<CanvasGroup>();
            childGroup.alpha = 0.3f;
            childGroup = _rect_ContentParent.GetChild(2).GetComponent<CanvasGroup>();
            childGroup.alpha = 0.6f;
        }
        if (_maxChildCount - imageCnt == 1)
        {
            var childGroup = _rect_ContentParent.GetChild(0).GetComponent<CanvasGroup>();
            childGroup.alpha = 0.3f;
            childGroup = _rect_ContentParent.GetChild(1).GetComponent<CanvasGroup>();
            childGroup.alpha = 0.6f;
        }
        if (_maxChildCount - imageCnt == 2)
        {
            var childGroup = _rect_ContentParent.GetChild(0).GetComponent<CanvasGroup>();
            childGroup.alpha = 0.6f;
        }
    }
}
