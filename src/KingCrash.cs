/*
 * Plays the king crash sequence: a fade to black runs first, then the background and crash
 * animation appear. Partway through the animation a particle effect, two sound effects and a
 * result BGM request fire once. When the animation ends, the star dust object is enabled and this
 * object disables itself.
 */
using UnityEngine;

public class KingCrash : MonoBehaviour
{
    [SerializeField]
    private Animator _animator_kingCrash = null;

    [SerializeField]
    private StarDust _starDust = null;

    [SerializeField]
    private Fade2D _fade2D = null;

    [SerializeField]
    private GameObject _go_bg = null;

    [SerializeField]
    private GameObject _go_kingCrachParticle = null;

    [SerializeField]
    private UnityEngine.UI.Image _image_skip = null;

    /// <summary>
    /// Guards the one-time particle, sound and BGM trigger in Update.
    /// </summary>
    private bool _playedSE = false;
    // Use this for initialization
    void Start()
    {
        // The fade starts from black with zero alpha, so it goes from fully transparent to opaque
        // black.
        Color edgeColor = Color.black;
        edgeColor.a = 0f;
        _fade2D.startColor = edgeColor;
        _fade2D.endColor = Color.black;
        _fade2D.speed = 2.2f;
        _fade2D.Reset();
        _fade2D.gameObject.SetActive(true);

        _go_kingCrachParticle.gameObject.SetActive(false);

        SoundController.Instance.Stop(SoundController.eChannel.SE);
    }

    public void SetCrachParticleActive(bool active)
    {
        _go_kingCrachParticle.gameObject.SetActive(active);
    }

    // Update is called once per frame
    void Update()
    {
		if (_fade2D.IsEnd()) {
            if (!_image_skip.gameObject.activeSelf) _image_skip.gameObject.SetActive(true);

            // Runs only on the first frame after the fade ends, because the fade object is
            // deactivated here.
            if (_fade2D.IsEnd() && _fade2D.gameObject.activeSelf) {
                _go_bg.SetActive(true);
                _fade2D.gameObject.SetActive(false);
                _animator_kingCrash.gameObject.SetActive(true);
            }

            AnimatorStateInfo currentStatus = _animator_kingCrash.GetCurrentAnimatorStateInfo(0);

            // Fires once, when the crash animation is past 35 percent of its normalized time.
            if (currentStatus.normalizedTime > 0.35f && !_playedSE) {
                _playedSE = true;

                _go_kingCrachParticle.gameObject.SetActive(true);
                SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 1);
                SoundController.Instance.Play(SoundController.eChannel.SE, SoundData.eClipGroup.SELECT, 22);
                GlobalManager.Instance.gYm_SoundBgmReq(DefineEnum.BGM_M.BGM_M_RESULT);
            }

            // A normalized time of 1 or more means the current state has played through once.
            if (currentStatus.normalizedTime >= 1f) {
                _starDust.gameObject.SetActive(true);
                this.gameObject.SetActive(false);
            }
        }
    }

    public Fade2D GetFade()
    {
        return _fade2D;
    }
}
