/*
 * Points a preview camera at a single object moved onto the MainMenu layer, optionally rendering
 * into a render texture. SetTargetTextureDonotAddCamera configures the camera once. SetMono then
 * places it from either a per-object data table or a radius record. SetOuji switches to a mode
 * where Update recomputes the same placement from the serialized fvMinMax and radius every frame,
 * until SetMono clears that mode.
 */
using UnityEngine;
using MyGame;
using UnityEngine.Rendering;

public class UIMonoCamera : MonoBehaviour
{
    [SerializeField] private Camera _camera = null;
    private GlobalWork _gWork;

    //モノ毎に啓示バーで設定しているカメラの設定
    [SerializeField] float fvMinMax;
    [SerializeField] float radius;

    [SerializeField] private GameObject _go_ouji = null;

    /// <summary>
    /// True only between SetOuji and the next SetMono; while it is set, any change to fvMinMax or
    /// radius takes effect on the next frame.
    /// </summary>
    private bool isOuji = false;


    // Start is called before the first frame update
    void Start()
    {
        _gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
    }

    // Update is called once per frame
    void Update()
    {       
        if(isOuji)
        {
            float cameraY = 0;
            float maxY = fvMinMax * 0.5f;

            cameraY = radius * 19;

            // The camera sits at height -(maxY - 5·radius) and distance 19·radius, both scaled by
            // 0.01; fvMinMax 200 and radius 10 give maxY 100, position (0, -0.5, 1.9) and a
            // look-at point of (0, -1, 0).
            Vector3 tmp = new Vector3(0, -((maxY - (radius * 5))) * 0.01f, cameraY * 0.01f);
            _camera.transform.localPosition = tmp;

            Vector3 center = new Vector3(0f, -maxY * 0.01f, 0);
            _camera.transform.LookAt(center);
        }
    }
     
    //マップ描画にレンダーテクスチャを設定
    public void SetTargetTextureDonotAddCamera(RenderTexture rt)
    {
        // The culling mask holds only the MainMenu layer, which is why SetMono and SetOuji move
        // their objects onto that layer; the background clears to fully transparent black.
        _camera.cullingMask = (1 << LayerMask.NameToLayer("MainMenu"));
        _camera.clearFlags = CameraClearFlags.Color;
        _camera.backgroundColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        _camera.fieldOfView = 36;
        _camera.nearClipPlane = 0.01f;       
        _camera.farClipPlane = 1000f;       
        _camera.depth = 0;       
        _camera.renderingPath = RenderingPath.UsePlayerSettings;
        _camera.useOcclusionCulling = false;
        _camera.allowHDR = false;
        _camera.allowMSAA = false;
        _camera.allowDynamicResolution = false;
        _camera.gameObject.transform.position = new Vector3(0.02738333f, -5.276634f, 4.275619f);
        _camera.targetTexture = rt;
    }

    public void SetMono(GameObject go, string monoID)
    {
        isOuji = false;
        Define.SetLayer(go, LayerMask.NameToLayer("MainMenu"), true);

        float cameraY = 0;
        // FindIndex picks the first entry whose ID starts with monoID and returns -1 when nothing
        // matches.
        int idx = _gWork.monoName.list.FindIndex(one => one.MONO_ID.StartsWith(monoID));
        int MONO_NAME_GLOBAL_ID = SingletonMonoBehaviour<GlobalManager>.Instance.gYm_MonoGetTrueNameIndex(idx);
        // MonoCamera.Data holds eight values per entry: offsets 0 to 2 give the negated camera
        // position, 3 an on flag, and 4 to 6 the negated look-at point, all scaled by 0.01; this
        // table is used only for MANBOY01_C with the flag on.
        int pos = (MONO_NAME_GLOBAL_ID * 8);

        if (MonoCamera.Data[pos + 3] == Define.ON && monoID.Equals("MANBOY01_C"))
        {
            //男の子だけカメラが特殊
            cameraY = MonoCamera.Data[pos + 2] * 0.01f;

            Vector3 cameraPos = new Vector3(-MonoCamera.Data[pos + 0] * 0.01f, -MonoCamera.Data[pos + 1] * 0.01f, -MonoCamera.Data[pos + 2] * 0.01f);
            Vector3 cameraCenter = new Vector3(-MonoCamera.Data[pos + 4] * 0.01f, -MonoCamera.Data[pos + 5] * 0.01f, -MonoCamera.Data[pos + 6] * 0.01f);

            _camera.transform.localPosition = cameraPos;
            _camera.transform.LookAt(cameraCenter);
        }

        else
        {
            MonoRadius.Param param = _gWork.monoRadius.GetParam(monoID); // getparamの引数はモノのIDがいいんや

            // With no radius record, the camera keeps its previous placement.
            if (param != null)
            {
                float maxY = param.fvMinMax * 0.5f;

                cameraY = param.radius * 19;

                Vector3 tmp = new Vector3(0f, -((maxY - (param.radius * 5))) * 0.01f, cameraY * 0.01f);
                _camera.transform.localPosition = tmp;

                Vector3 center = new Vector3(0f, -maxY * 0.01f, 0f);
                _camera.transform.LookAt(center);
            }
        }
    }

    //  王子の動的カメラの設定
    public void SetOuji()
    {
        isOuji = true;
        Define.SetLayer(_go_ouji, LayerMask.NameToLayer("MainMenu"), true);

        float cameraY = 0;
        float maxY = fvMinMax * 0.5f;

        cameraY = radius * 19;

        Vector3 tmp = new Vector3(0, -((maxY - (radius * 5))) * 0.01f, cameraY * 0.01f);
        _camera.transform.localPosition = tmp;

        Vector3 center = new Vector3(0f, -maxY * 0.01f, 0);
        _camera.transform.LookAt(center);
    }

    public void SetActiveOuji(bool active)
    {
        if (_go_ouji)
            _go_ouji.SetActive(active);
    }
}
