/*
 * Keeps a second camera matched to a target camera so it can draw the same view into its own
 * 1024x576 texture. Setup copies the target's settings and creates the texture once. Update keeps
 * the clip planes in step on every frame. SetTransfrom copies the target's position and rotation
 * only when it is called, and GetTexture returns null until Setup has run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraShooter : MonoBehaviour
{
    public static readonly int WIDTH = 1024;
    public static readonly int HEIGHT = 576;

    [SerializeField]
    private Camera _camera_target = null;

    [SerializeField]
    private Camera _camera = null;

    private RenderTexture _texture = null;

    void Start()
    {

    }
    public void Update()
    {
        // Only the clip planes are copied each frame; other settings stay as Setup copied them.
        if(this._camera)
        {
            this._camera.nearClipPlane = this._camera_target.nearClipPlane;
            this._camera.farClipPlane = this._camera_target.farClipPlane;
        }
    }
    public void Setup()
    {
        // The null check makes Setup run once; later calls do not copy settings again or replace
        // the texture.
        if(this._texture == null)
        {
            this._texture = new RenderTexture(CameraShooter.WIDTH,CameraShooter.HEIGHT,32,RenderTextureFormat.ARGB32);
            this._camera.cullingMask = this._camera_target.cullingMask;
            this._camera.clearFlags = this._camera_target.clearFlags;
            this._camera.backgroundColor = this._camera_target.backgroundColor;
            this._camera.fieldOfView = this._camera_target.fieldOfView;

            this._camera.nearClipPlane = this._camera_target.nearClipPlane;
            this._camera.farClipPlane = this._camera_target.farClipPlane;

            this._camera.depth = this._camera_target.depth;
            this._camera.renderingPath = this._camera_target.renderingPath;
            this._camera.useOcclusionCulling = this._camera_target.useOcclusionCulling;
            this._camera.allowHDR = this._camera_target.allowHDR;
            this._camera.allowMSAA = this._camera_target.allowMSAA;
            this._camera.allowDynamicResolution = this._camera_target.allowDynamicResolution;

            this._camera.targetTexture = this._texture;
        }
    }

    public void SetTransfrom()
    {
        this._camera.transform.position = this._camera_target.transform.position;
        this._camera.transform.rotation = this._camera_target.transform.rotation;
    }

    public RenderTexture GetTexture()
    {
        return this._texture;
    }
}
