/*
 * Shows a particle effect while player.oujiState[7] is non-zero and makes it follow the vertical
 * movement of the HUD character clone. The object turns itself off in VS mode or when its language
 * differs from the game's. Otherwise LateUpdate stops the particles on game over, game clear,
 * pause and area changes.
 */
using UnityEngine;

public class OujiTired : MonoBehaviour
{
    ParticleSystem ps;
    GlobalWork gWork;
    Player player;
    Transform playerTransform;
    Transform myTransform;
    Vector3 playerPosition = Vector3.zero;
    Vector3 myPosition = Vector3.zero;

    public DefineEnum.LANGUAGE language;
    ParticleSystem.MainModule pm;

    void Awake()
    {
        gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

        // Disabling in Awake stops Start and LateUpdate from ever running, so only an instance
        // whose language matches stays active.
        if (gWork.u8GameInfoMode			== DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_VS)
        {
            this.gameObject.SetActive(false);
            return;
        }
        if (language != gWork.language)
        {
            this.gameObject.SetActive(false);
            return;
        }
    }

    void Start()
    {
        ps = GetComponent<ParticleSystem>();
        ps.Stop();

        pm = ps.main;

        myTransform = transform;

        player = gWork.player[0];
        Define.SetLayer(this.gameObject,
                        transform.parent.gameObject.layer,
                        true);
    }

    void LateUpdate()
    {
        if (player.GetGameManager()										== null)
        {
            return;
        }
        if (gWork.u8State													== DefineEnum.GAMEINFO_STATE.GAMEINFO_STATE_GAMEOVER	||
            gWork.u8State													== DefineEnum.GAMEINFO_STATE.GAMEINFO_STATE_GAMECLEAR)
        {
            // Clear(true) also removes particles already on screen, unlike the plain Stop used for
            // area changes and the idle state, which lets live particles finish.
            if (ps.isPlaying)
            {
                ps.Clear(true);
                ps.Stop(true);
            }
            return;
        }
        if (playerTransform == null)
        {
            // The clone is looked up from the grandparent each frame until it exists; its position
            // and this object's at that moment become the baselines for the height offset.
            playerTransform = myTransform.parent.parent.Find("HUD_CharacterClone");
            if(playerTransform == null)
            {
                return;
            }

            playerPosition = playerTransform.position;
            myPosition = myTransform.position;
        }

        // ポーズ中は眠い気持ちエフェクト非表示
        // ※別処理でやっているかは未調査だが、一応やる
        if (gWork.u8Pause != 0 &&
            ps.isPlaying)
        {
            ps.Clear(true);
            ps.Stop(true);
        }

        // 上記処理はLateUpdate処理で行っているため、先にここで止める
        // （止めなければ新規に出てきてしまう為）
        if (player.GetGameManager().AreaChangePlay)
        {
            if (ps.isPlaying)
            {
                ps.Stop();
            }
            return;
        }

        if (player.oujiState[7]											!= 0)
        {
            if (!ps.isPlaying)
            {
                ps.Play();
            }

            // 扇の高さ分の値を取得する
            Vector3 pp = playerTransform.position;
            // Only the clone's rise since lookup is copied: if it was at y 1.0 when found and is
            // now at 1.3, this object sits 0.3 above its own starting height, with x and z
            // unchanged.
            float dy = pp.y - playerPosition.y;

            // 元の座標に足す
            Vector3 mp = myPosition;
            mp.y += dy;
            myTransform.position = mp;
        }
        else
        {
            if (ps.isPlaying)
            {
                ps.Stop();
            }

        }
    }
}
