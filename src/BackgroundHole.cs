/*
 * Swaps this object's mesh materials between two stencil setups so it can act as a hole-cut prop.
 * In both setups, each material whose shader name contains "Hole" and that has a _StencilRef
 * property is copied; every other slot keeps its shared material. SetMeshMaterial gives the normal
 * setup (_StencilMask 4, queue 2001). SetHoleMode(true) gives the hole setup (_StencilMask 7,
 * queue 2002) and raises the shared GlobalWork.numHoleProps count, which false lowers again.
 * Update turns hole mode on only for frames where a request is pending and
 * GlobalWork.checkHoleDistance is nonzero. ReplaceOwnMaterials frees the previous copies after
 * each swap.
 */
using System.Collections.Generic;
using UnityEngine;


public class BackgroundHole : MonoBehaviour
{
    List<string> nameMaterial = new List<string>();
    List<Material> ownMaterials = new List<Material>();

    public bool isReqSetHole = false;
    public bool occluded = false;
    public bool isHoleMode = false;

    //シーン名
    public string activeScene;

    //レイヤー名
    int defaultLayer;

    //他スクリプトにアクセス
    GlobalWork gWork;
    GlobalManager gMan;

    /// <summary>
    /// Awake runs before any Update, so the renderer and singletons are cached before SetHoleMode
    /// or SetMeshMaterial can read them.
    /// </summary>
    private void Awake()
    {
        activeScene = this.gameObject.scene.name;
        this.gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        this.gMan = SingletonMonoBehaviour<GlobalManager>.Instance;

        this.isHoleMode = false;
        this.occluded = false;

        mRenderer = this.gameObject.GetComponent<MeshRenderer>();
        this.SetMeshMaterial();
    }

    //穴開け対象オブジェクト設定
    public void SetHoleMode(bool flag)
    {
        //フラグが同じなら処理終了
        if (flag == this.isHoleMode)
            return;

        //フラグがTrueなら
        if (flag)
        {
            //穴あけオブジェクト数加算
            this.gWork.numHoleProps++;
            var _renderer = this.mRenderer;

            //カウンタ初期化
            var i = 0;

            //新規資源に格納
            var sharedMaterials = new Material[_renderer.sharedMaterials.Length];
            // Holds only the copies made in this call; they replace ownMaterials once the renderer
            // points at them.
            var created = new List<Material>();
            foreach (var material in _renderer.sharedMaterials)
            {
                sharedMaterials[i] = _renderer.sharedMaterials[i];
                // A slot is copied only when all three tests pass; null or non-matching slots stay
                // shared and untouched.
                if ((material != null) && material.shader.name.IndexOf("Hole") != -1 && material.HasProperty("_StencilRef"))
                {
                    sharedMaterials[i] = new Material(material);
                    created.Add(sharedMaterials[i]);
                    sharedMaterials[i].SetFloat("_StencilMask", 7);
                    sharedMaterials[i].renderQueue = 2002;
                }
                i++;
            }
            // The renderer is switched to the new array before the old copies are destroyed, so it
            // never refers to a destroyed material. Each copy is taken from the current material,
            // which may itself be a copy from the last swap, so other property values carry over.
            _renderer.materials = sharedMaterials;
            this.ReplaceOwnMaterials(created);
        }
        else
        {
            //穴あけオブジェクト数減算
            this.gWork.numHoleProps--;
            this.SetMeshMaterial();
        }
        // The early return for an unchanged flag keeps numHoleProps from being counted twice for
        // one object.
        this.isHoleMode = flag;
    }

    //メッシュ用マテリアル更新
    private MeshRenderer mRenderer;

    public void SetMeshMaterial()
    {
        var i = 0;
        var _renderer = this.mRenderer;
        _renderer.enabled = true;
        var j = 0;
        var created = new List<Material>();
        var sharedMaterials = new Material[_renderer.sharedMaterials.Length];
        foreach (var material in _renderer.sharedMaterials)
        {
            sharedMaterials[j] = _renderer.sharedMaterials[j];
            if (material != null)
            {
                var check_m = material;
                if (check_m.shader.name.IndexOf("Hole") != -1 && check_m.HasProperty("_StencilRef"))
                {
                    sharedMaterials[j] = new Material(material);
                    created.Add(sharedMaterials[j]);
                    sharedMaterials[j].SetFloat("_StencilMask", 4);
                    sharedMaterials[j].renderQueue = 2001;
                }
            }
            j++;
        }
        _renderer.materials = sharedMaterials;
        this.ReplaceOwnMaterials(created);
        i++;
    }

    private void ReplaceOwnMaterials(List<Material> created)
    {
        // Destroys the copies made by the previous swap; only materials this component created are
        // in the list.
        foreach (var m in this.ownMaterials)
        {
            if (m != null)
                Destroy(m);
        }
        this.ownMaterials = created;
    }


    void Start()
    {
        this.SetMeshMaterial();
        this.defaultLayer = LayerMask.NameToLayer("Prop");
        Define.SetLayer(base.transform.gameObject, this.defaultLayer, true);
    }

    void Update()
    {
        var setHoleProps = false;

        // isReqSetHole is cleared on each frame it is read, so a caller must set it again every
        // frame to keep hole mode on. While checkHoleDistance is zero, the request is left pending
        // and setHoleProps stays false, so hole mode is switched off.
        if (gWork.checkHoleDistance != 0)
        {
            setHoleProps = isReqSetHole;
            isReqSetHole = false;
        }

        if (this.isHoleMode != setHoleProps)
        {
            this.SetHoleMode(setHoleProps);
        }
    }


}
