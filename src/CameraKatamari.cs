/*
 * Takes a picture of player 1's katamari and its attached props. Setup finds the ball in the
 * GameMain scene and configures a camera that sees only the MainMenu layer, with a transparent
 * background. It also picks a framing rate from the mission and either the diameter or the clear
 * level. The camera draws into a shared 1920x1080 render texture. Shot moves the ball and attached
 * props onto MainMenu and measures their extent. It then waits four frames and stores a Texture2D.
 * Camere places the camera from radius on every frame, and ResetMono puts the props back on their
 * layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraKatamari : MonoBehaviour
{
    [SerializeField]
    private Camera _camera = null;
    [SerializeField]
    private UnityEngine.UI.RawImage _rImage = null;
    [SerializeField]
    private float fvMinMax;
    [SerializeField]
    private float radius;
    [SerializeField]
    private float _rate = 0.2f;
    [SerializeField]
    private bool _canSetup = false;
    [SerializeField]
    private bool _canShot = false;
    [SerializeField]
    private bool _canReset = false;

    private GlobalWork _gWork;
    private GameObject _go_ball;

    /// <summary>
    /// These are static so the static getters can return them without an instance; every instance
    /// shares them, and the latest Setup or capture replaces them.
    /// </summary>
    private static RenderTexture _rTexture = null;
    private static Texture2D _texture2D = null;

    private static float _maxDistance;

    private bool _isEnd = false;
    private int _layer;

    private void Start()
    {
    }

    void Update()
    {
        // Inspector switches: each one runs its action once and then clears itself.
        if(_canSetup)
        {
            this.Setup();
            _canSetup = false;
        }
        if(_canShot)
        {
            Shot();
            _canShot = false;
        }
        if(_canReset)
        {
            ResetMono();
            _canReset = false;
        }

        Camere();
    }

    public void Setup(Camera camera = null)
    {
         _gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

        // Only root objects of the GameMain scene are searched. If the ball is missing, Setup
        // stops before touching the camera, and Shot and Camere then do nothing.
        var gos = new List<GameObject>(SceneManager.GetSceneByName("GameMain").GetRootGameObjects());
        _go_ball = gos.Find((GameObject go) => {return go.name.Equals("KatamariBall1P");});
        if(_go_ball == null)
        {
            return;
        }

        //カメラ
        if(camera != null)
        {
            _camera = camera;
        }
        // The camera sees only the MainMenu layer, which Shot moves the ball and props onto. The
        // transparent black clear lets the picture sit over other UI.
        this._camera.cullingMask = 1 << LayerMask.NameToLayer("MainMenu");
        _camera.clearFlags = CameraClearFlags.SolidColor;
        _camera.backgroundColor = new Color(0f, 0f, 0f, 0f);
        // The field of view is reset to 36 on every Setup, so the later += and -= adjustments do
        // not build up across calls.
        _camera.fieldOfView = 36f;

        _camera.nearClipPlane = 0.01f;
        _camera.farClipPlane = 1000f;

        _camera.depth = 0f;
        _camera.renderingPath = RenderingPath.UsePlayerSettings;
        _camera.useOcclusionCulling = false;
        _camera.allowHDR = false;
        _camera.allowMSAA = false;
        _camera.allowDynamicResolution = false;

        this._camera.gameObject.transform.position = new Vector3(0.02738333f,-5.276634f,4.275619f);

        // The mission tests are exclusive, so at most one block sets _rate. For a mission not
        // listed here, _rate keeps its previous or serialized value, which defaults to 0.2. Larger
        // diameter thresholds usually get a smaller rate.
        if(this._gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS1)
        {if(this._gWork.katamariDiameterInt[Define.PLAYER_1] >= 150)
            {
                _rate = 5f;
            }
            else
            {
                _rate = 4.5f;
            }
        }

        if(this._gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS2)
        {
            if(this._gWork.katamariDiameterInt[Define.PLAYER_1] >= 350)
            {
                _rate = 4.5f;
            }
            else
            {
                _rate = 4f;
            }
        }

        if(this._gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS4 || _gWork.playMission == DefineEnum.GAMEINFO_MIS.ETERNAL1)
        {
            if(this._gWork.katamariDiameterInt[Define.PLAYER_1] >= 1500)
            {
                _rate = 0.8f;
            }
            else
            {
                _rate = 0.8f;
                _camera.fieldOfView+=4f;
            }
        }
    
        if(this._gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS3)
        {
            if(this._gWork.katamariDiameterInt[Define.PLAYER_1] >= 1400)
            {
                _rate = 1.5f;
            }
            else
            {
                _rate = 2f;
            }
        }

        if(this._gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS5)
        {
            if(this._gWork.katamariDiameterInt[Define.PLAYER_1] >= 3000)
            {
                _rate = 1.1f;
            }
            else
            {
                _rate = 1.5f;
            }
        }

        if(this._gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS6)
        {
            if(this._gWork.katamariDiameterInt[Define.PLAYER_1] >= 5000)
            {
                _rate = 0.8f;
            }
            else
            {
                _rate = 1.1f;
            }
        }

        if(this._gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS7)
        {
            if(this._gWork.katamariDiameterInt[Define.PLAYER_1] >= 10000)
            {
                _rate = 0.45f;
            }
            else
            {
                _rate = 0.6f;
            }
        }

        if(this._gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS8 || _gWork.playMission == DefineEnum.GAMEINFO_MIS.ETERNAL2)
        {
            if(this._gWork.katamariDiameterInt[Define.PLAYER_1] >= 25000)
            {
                _rate = 0.27f;
            }
            else
            {
                _rate = 0.3f;
            }
        }

        if(this._gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS9)
        {
            _rate = 0.4f;
            if(this._gWork.katamariDiameterInt[Define.PLAYER_1] < 60000)
            {
                _camera.fieldOfView-=4f;
            }
        }

        if(this._gWork.playMission == DefineEnum.GAMEINFO_MIS.MTM || _gWork.playMission == DefineEnum.GAMEINFO_MIS.ETERNAL3)
        {
            _rate = 0.1f;
            _camera.fieldOfView = 75f;
            if(this._gWork.katamariDiameterInt[Define.PLAYER_1] >= 500000)
            {
                _camera.fieldOfView = 70f;
            }
            _camera.farClipPlane = 2000f;
        }

        // For these clear-level missions, the first value is the default; levels B, C and D each
        // lower it, and any other level keeps the default.
        if(this._gWork.playMission == DefineEnum.GAMEINFO_MIS.CANCER)
        {
            _rate = 1.8f;

            if(_gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_B)
            {
                _rate = 1.5f;
            }
            if(_gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_C)
            {
                _rate = 1.2f;
            }
            if(_gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
            {
                _rate = 0.9f;
            }
        }
        if(this._gWork.playMission == DefineEnum.GAMEINFO_MIS.CYGNUS)
        {
            _rate = 1.8f;

            if(_gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_B)
            {
                _rate = 1.5f;
            }
            if(_gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_C)
            {
                _rate = 1.2f;
            }
            if(_gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
            {
                _rate = 0.9f;
            }
        }

        if(this._gWork.playMission == DefineEnum.GAMEINFO_MIS.CORONA)
        {
            _rate = 2f;

            if(_gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_B)
            {
                _rate = 1.4f;
            }
            if(_gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_C)
            {
                _rate = 1.1f;
            }
            if(_gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
            {
                _rate = 0.7f;
            }
        }
        if(this._gWork.playMission == DefineEnum.GAMEINFO_MIS.PISCES)
        {
            _rate = 2f;

            if(_gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_B)
            {
                _rate = 1.4f;
            }
            if(_gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_C)
            {
                _rate = 1.1f;
            }
            if(_gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
            {
                _rate = 0.7f;
            }
        }

        if(this._gWork.playMission == DefineEnum.GAMEINFO_MIS.VIRGO)
        {
            _rate = 2f;

            if(_gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_B)
            {
                _rate = 1.4f;
            }
            if(_gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_C)
            {
                _rate = 1.1f;
            }
            if(_gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
            {
                _rate = 0.7f;
            }
        }
        if(this._gWork.playMission == DefineEnum.GAMEINFO_MIS.GEMINI)
        {
            _rate = 2f;

            if(_gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_B)
            {
                _rate = 1.4f;
            }
            if(_gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_C)
            {
                _rate = 1.1f;
            }
            if(_gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
            {
                _rate = 0.7f;
            }
        }

        if(this._gWork.playMission == DefineEnum.GAMEINFO_MIS.NORTH_STAR)
        {
            _rate = 1.1f;

            if(_gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_B)
            {
                _rate = 0.9f;
            }
            if(_gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_C)
            {
                _rate = 0.7f;
            }
            if(_gWork.u8CurrentClearLevel == DefineEnum.GI_CLEVEL.GI_CLEVEL_D)
            {
                _rate = 0.5f;
            }
        }


        //レンダーテクスチャ
        _rTexture = new RenderTexture(1920,1080,24,RenderTextureFormat.ARGB32);
        // A new texture is made on every Setup and also given to _rImage when one is set, so the
        // image shows the live camera output.
        _camera.targetTexture = _rTexture;

        if(this._rImage != null)
        {
            this._rImage.texture = _rTexture;
        }
    }
    public static RenderTexture GetTexture()
    {
        return _rTexture;
    }
    public static Texture2D GetTexture2D()
    {
        return _texture2D;
    }
    public Texture2D GetTexture2DInner()
    {
        // Copies _rTexture into a second render texture. ReadPixels then reads the 1920x1080 area
        // from whichever render target is active at that moment.
        var texture = new Texture2D(1920,1080,TextureFormat.RGBA32,false);

        RenderTexture renderTexture = new RenderTexture(1920,1080,24,RenderTextureFormat.ARGB32);
        Graphics.Blit(_rTexture,renderTexture);

        Rect rd = new Rect(0,0,1920,1080);
        texture.ReadPixels(rd,0,0);
        texture.Apply();
        
        return texture;
    } 
    public void Shot()
    {
        // Setup must have run and found the ball first, since _gWork and _go_ball are set there.
        if(_camera == null || _go_ball == null)
        {
            return;
        }

        var pos_S = this._go_ball.transform.position;

        // The extent starts at player 1's diameter. It grows to the farthest attached prop centre
        // plus that prop's f32Radius, for example 2.5 + 0.5 = 3 when the diameter is 2.
        CameraKatamari._maxDistance = this._gWork.katamariDiameter[0];

        var props = this._gWork.listProp;
        foreach(AttachableProp prop in props)
        {
            if(prop != null && prop.IsAttachedToKatamari)
            {
                // Holds the layer of the last attached prop visited; ResetMono later puts every
                // attached prop back on this single value.
                this._layer = prop.gameObject.layer;
                Define.SetLayer(prop.gameObject, LayerMask.NameToLayer("MainMenu"), true);
                var dis = Vector3.Distance(pos_S,prop.gameObject.transform.position);
                dis += prop.f32Radius;
                if(CameraKatamari._maxDistance < dis)
                {
                    Debug.Log("max change "+dis+" for "+CameraKatamari._maxDistance);
                    CameraKatamari._maxDistance = dis;
                }
            }
        }
        Define.SetLayer(this._go_ball, LayerMask.NameToLayer("MainMenu"), true);

        var simu = FindObjectOfType<PS2KatamariSimulation>();
        simu.UpdateMono();

        // For example, an extent of 3 with a rate of 0.8 gives a radius of 2.4, which Camere uses
        // to set the distance.
        this.radius = CameraKatamari._maxDistance * this._rate;

        // The capture runs later in a coroutine; IsEnd turns true once the Texture2D has been
        // stored.
        StartCoroutine(this.ShotAfter());
    }

    public void Camere()
    {
        if(_camera != null && _go_ball != null)
        {
            var distant = 0f;
            var half = this.fvMinMax * 0.5f;
            // With fvMinMax 10 (half 5) and radius 2, the offset from the ball is (0, 0.05, 0.38):
            // z is radius*19*0.01 and y is -(half - radius*5)*0.01. The camera then looks at the
            // ball.
            distant = this.radius * 19;
            var pos = new Vector3(0f, (0 - (half - this.radius * 5)) * 0.01f, distant * 0.01f);
            var posCentaur = new Vector3(0f, (0 - half) * 0.01f,0f);

            pos.x += _go_ball.transform.position.x;
            pos.y += _go_ball.transform.position.y;
            pos.z += _go_ball.transform.position.z;

            this._camera.transform.localPosition = pos;
            this._camera.transform.LookAt(_go_ball.transform);
        }
    }

    private void ResetMono()
    {
        var props = _gWork.listProp;
        foreach(AttachableProp prop in props)
        {
            if(prop != null && prop.IsAttachedToKatamari)
            {
                // Only props still attached are restored, so ResetMono should run before any of
                // them come off.
                Define.SetLayer(prop.gameObject, this._layer, true);
            }
        }
    }

    private System.Collections.IEnumerator ShotAfter()
    {
        // Waits four frames so the camera has drawn the ball and props on their new layer before
        // pixels are read.
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        _texture2D = GetTexture2DInner();
        this._isEnd = true;
    }

    public bool IsEnd(){return this._isEnd;}
}
