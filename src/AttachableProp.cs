/*
 * Drives one scene prop each frame from a native prop simulation: it copies the simulated matrix
 * into the transform, plays simulated animations, and chooses which materials and child models are
 * shown. External code calls UpdateMono every frame with the display, attach and alpha values. The
 * first call that reaches setup runs SetupMono, which reads the prop's param row, finds its effect
 * child, caches material names and registers the prop in the GlobalWork singleton. After that,
 * each call settles visibility, hole mode and shader variant, then handles any change in attach
 * state (colliders, layer, collection counters, trail, model swap). Material variants are looked
 * up in gWork.dicPropMaterial under keys made of activeScene, an optional variant prefix
 * ("Transparent", "Simple", "Hole") and the base material name cut at the first '('. The static
 * mSimulation must be assigned before the first UpdateMono, and a guide tint survives material
 * swaps because SetMeshMaterial re-applies savedTintColor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using PMod.Gameplay;
public class AttachableProp : MonoBehaviour
{
    /// <summary>
    /// Set by RequestMonoRotation and consumed once in UpdateMono for multi-mesh props, where
    /// monoRotation[0] is applied on top of the current rotation and the flag is cleared.
    /// </summary>
    private bool reqMonoRotation = false;
    /// <summary>
    /// Last value pushed by SetPropVisibility. The endless-category branch of UpdateMono reads it
    /// so that it does not re-enable a prop it has just hidden.
    /// </summary>
    private bool overrideVisibility = false;
    /// <summary>
    /// Tint given to GuideTint; null means untinted. Assigning sharedMaterial replaces the tinted
    /// instances, so SetMeshMaterial re-applies this value after every swap.
    /// </summary>
    private Color? savedTintColor = null;
    /// <summary>
    /// Written on each distance check in UpdateMono and not read elsewhere in this class: 0 holds
    /// the squared camera distance, 1 the scaled camera threshold and 2 the diameter limit.
    /// </summary>
    public float debugDistance0;
    public float debugDistance1;
    public float debugDistance2;
    /// <summary>
    /// Index of this prop in the native simulation. It is passed to every SimulationNativeMethods
    /// and mSimulation call and also indexes gWork.activeProp.
    /// </summary>
    public int monoControlIndex = -1;
    /// <summary>
    /// -1 means no parent. DestroyAndChild matches a child's parentPropID against the parent's
    /// monoControlIndex, and UpdateMono uses parentProp.isReqSetHole as a fallback hole request.
    /// </summary>
    public int parentPropID = -1;
    public MeshCollider[] mMeshColliders;
    /// <summary>
    /// Shared by every prop. UpdateMono reads matrices, animation numbers and name-change state
    /// from it, so it must be set before the first update.
    /// </summary>
    public static PS2KatamariSimulation mSimulation;
    public AttachableProp parentProp = null;
    /// <summary>
    /// Static initializer, run once when the class is first used, so the singleton has to exist by
    /// then.
    /// </summary>
    static private PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
    /// <summary>
    /// Index into gWork.monoName.list and the per-name arrays objMono, monoVolume and u8Regist.
    /// Specific values also select special handling in Awake, SetupMono, UpdateMono and
    /// DispProcess.
    /// </summary>
    public ushort u16MonoNameIdx;
    public ushort u8LocPosType;
    public ushort u8MonoLinkActNo;
    public ushort u8MonoExActTypeNo;
    public ushort u8MonoIdNameNo;
    public ushort u8VsMonoDropFlag;
    public ushort u8MonoShakeOffFlag;
    /// <summary>
    /// Parsed in SetupMono from the third '_'-separated field of CATEGORY_ID. It is the key for
    /// dicCategoryMonoID and dicCollectedCategory.
    /// </summary>
    public short u8MonoCategory;
    public ushort u8UnitType;
    public short u8HitLod;
    /// <summary>
    /// If still zero when SetupMono runs, it is read from native placement data. Only categories
    /// whose first prop has a positive radius are recorded in dicCategoryMonoID.
    /// </summary>
    public float f32Radius;
    public float f32Volume;
    public float fvMinMax;
    /// <summary>
    /// Filled by MonoGetVolume during setup. It scales both distance thresholds of the
    /// simple-shader check in UpdateMono.
    /// </summary>
    public float s32KataCatchDiameter;
    /// <summary>
    /// Alpha for the current frame. While detached it is rounded up to tenths; while attached it is
    /// multiplied by the player's f32Alpha.
    /// </summary>
    public float f32AlphaRatio;
    public bool isIgnoreHole;
    public bool isReqSetHole;
    public bool isReserve;
    public bool isSkinnedMesh;
    public bool isMultiMesh;
    public bool isCheck1StMessage;
    /// <summary>
    /// For multi-mesh props, index 0 of monoMesh, monoMaterial and monoRotation is the detached
    /// form and index 1 the attached form, chosen by mIsAttachedToKatamari.
    /// </summary>
    public Mesh[] monoMesh;
    public Material[] monoMaterial;
    public Quaternion[] monoRotation;
    public Vector3[] monoOffset;
    /// <summary>
    /// Each sub object takes its local pose from native sub-object data every frame.
    /// subBaseRotation holds their setup rotations, and subObjects0 entries copy the pose of
    /// subObjects[0].
    /// </summary>
    public Transform[] subObjects;
    public Quaternion[] subBaseRotation;
    public Transform[] subObjects0;
    public short s8RandomLocGroupNo = -1;
    public short s16MonoMoveTypeNo = -1;
    public short s8MonoHitOnAreaNo = -1;
    public short s8MonoDispOffAreaNo = -1;
    public short s8MonoCommentNo = -1;
    public short s8MonoCommentGroupNo = -1;
    public short s8MonoTwinsNo = -1;
    public short s8MonoSpecialActNo = -1;
    /// <summary>
    /// World translation from the last simulation matrix. UpdateMono measures camera distance from
    /// it for both the hole check and the simple check.
    /// </summary>
    public Vector3 position;
    /// <summary>
    /// Last simulation animation number played. -1 forces the next number to play; DispProcess and
    /// the trail logic compare against it.
    /// </summary>
    public int playAnimNo;
    public Quaternion parentInverse = Quaternion.identity;
    private bool isChangeMaterial;
    public bool isSetup;
    public bool isForceDisp;
    public bool isDisableSimple;
    private bool isShaderTransparent;
    private bool isShaderSimple;
    private Quaternion baseRotation = Quaternion.identity;
    private bool isInitMaterial = false;
    /// <summary>
    /// Render state last pushed through gMan.SetRender. Comparing against it keeps SetRender from
    /// being called when nothing changed.
    /// </summary>
    public bool isDisp;
    /// <summary>
    /// True while Hole materials are applied. Every change goes through SetHoleMode, which keeps
    /// gWork.numHoleProps in step.
    /// </summary>
    public bool isHoleMode;
    /// <summary>
    /// Alpha at the end of the previous update. Awake sets -1 so the first frame always counts as a
    /// change, and SetMeshMaterial resets it to 1.
    /// </summary>
    private float oldAlphaRatio = 0;
    public string activeScene;
    private bool isEnableAnim;
    public bool isEnableSubObjects;
    public bool isReqSimple;
    /// <summary>
    /// Frames left until the next simple-shader distance check; each check reloads it with
    /// WAIT_CHECK_SIMPLE.
    /// </summary>
    public int checkSimpleWait;
    /// <summary>
    /// Frames during which distance checks are held off. It is reloaded to WAIT_CHECK_SIMPLE
    /// whenever oujiViewMode[0] is 2.
    /// </summary>
    public int checkSimpleWait2;
    public Animator anim;
    private float farFadeIn;
    public bool isFarFadeIn;
    public MaterialPropertyBlock mpb;
    /// <summary>
    /// Starts at 60 in Awake and counts down on qualifying frames. The message is sent once, on the
    /// frame it reaches zero, because the countdown condition needs a positive value.
    /// </summary>
    private int s16EscapeTimer;

    public bool isCameraVisible = false;
    /// <summary>
    /// Matrix read from the simulation each frame. Translation is taken from m30..m32, and rotation
    /// is re-extracted only when rows 1 or 2 change.
    /// </summary>
    private Matrix4x4 localWorld;
    private Transform[] childTarnsform;
    /// <summary>
    /// Attach state as of the last transition. While it differs from mIsAttachedToKatamari, the
    /// attach/detach block in UpdateMono runs, and that block then copies the new state in.
    /// </summary>
    private bool mIsAttachedToKatamariOld = false;
    public bool mIsAttachedToKatamari = false;
    public bool IsAttachedToKatamari
    {
        get
        {
            return this.mIsAttachedToKatamari;
        }
    }

    public bool isForceDispOff = false;
    /// <summary>
    /// Holds the matrix elements last applied to the transform. Setup resets it to identity, so the
    /// first differing simulation matrix is always applied.
    /// </summary>
    private Matrix4x4 oldLocalWorld;
    private GlobalWork gWork;
    private GlobalManager gMan;
    private Material material;
    private int flashCounter;
    public GameObject objBillboard { get; set; }
    public MeshRenderer[] mRenderers;
    public SkinnedMeshRenderer[] smRenderers;
    /// <summary>
    /// True while child 1 is shown because the simulation reported a name change. It forces the
    /// change check to run each frame even when the prop is not moving.
    /// </summary>
    private bool isSetPropNameChange;
    /// <summary>
    /// Props that get per-frame handling in DispProcess. It is set in Awake for certain name
    /// indices and in SetupMono for the billboard prop.
    /// </summary>
    private bool isDispProcess = false;
    public Entity_mononame.Param param = null;
    /// <summary>
    /// Original material names, stored by renderer index in SetupMono. SetShaderTransparent builds
    /// its keys from these rather than from the current material.
    /// </summary>
    private string[] meshMaterialName;
    private string[] smeshMaterialName;
    /// <summary>
    /// Frames between two simple-shader distance checks.
    /// </summary>
    private const int WAIT_CHECK_SIMPLE = 30;
    private bool isManpoDFire = false;
    private GameObject objAttach;
    private GameObject effectObject;
    private ParticleSystem effectParticleSystem;
    private eEffectType effectType;
    /// <summary>
    /// Detaching sets createTrail and a two-frame createTrailWait. isCreateTrailRendererObject
    /// records that a trail object exists; sleepCount counts consecutive frames in which the matrix
    /// did not change.
    /// </summary>
    private bool createTrail;
    private bool isCreateTrailRendererObject;
    private int createTrailWait;
    private uint sleepCount;
    private GameObject trailRendererObject;
    private ParticleManager particleManager;

    /// <summary>
    /// In endless-category mode, every attached prop uses this alpha. A value of 0.01 or below
    /// disables their renderers.
    /// </summary>
    public static float overrideAttachedAlpha = 1f;
    public void RequestMonoRotation()
    {
        reqMonoRotation = true;
    }

    /// <summary>
    /// Enables or disables the renderers directly, without gMan.SetRender, and records the choice.
    /// Both renderer arrays must be non-null.
    /// </summary>
    private void SetPropVisibility(bool visibility)
    {
        overrideVisibility = visibility;
        foreach (MeshRenderer renderer in mRenderers)
        {
            renderer.enabled = visibility;
        }
        foreach (SkinnedMeshRenderer renderer in smRenderers)
        {
            renderer.enabled = visibility;
        }
    }

    public bool IsTinted()
    {
        return savedTintColor.HasValue;
    }

    /// <summary>
    /// Writes _Color into each renderer's materials array, which Unity instances per renderer, and
    /// directly into the monoMaterial assets. Null entries are skipped. The colour is saved so that
    /// later material swaps can re-apply it.
    /// </summary>
    public void GuideTint(Color tintColor)
    {
        savedTintColor = tintColor;
        foreach (MeshRenderer renderer in mRenderers)
        {
            foreach (Material material in renderer.materials)
            {
                if (material == null)
                {
                    continue;
                }
                material.SetColor("_Color", tintColor);
            }
        }

        foreach (SkinnedMeshRenderer smRenderer in smRenderers)
        {
            foreach (Material material in smRenderer.materials)
            {
                if (material == null)
                {
                    continue;
                }
                material.SetColor("_Color", tintColor);
            }
        }

        foreach (Material mat in monoMaterial)
        {
            if (mat == null)
            {
                continue;
            }
            mat.SetColor("_Color", tintColor);
        }
    }

    /// <summary>
    /// White is written first and the saved colour cleared afterwards, because GuideTint stores its
    /// argument; clearing in the other order would leave white recorded as a tint.
    /// </summary>
    public void RemoveGuideTint()
    {
        this.GuideTint(Color.white);
        savedTintColor = null;
    }

    /// <summary>
    /// Resets the per-instance state before the first update. u16MonoNameIdx must already hold its
    /// serialized value here, because it decides DispProcess handling. gWork is not fetched until
    /// SetupMono.
    /// </summary>
    private void Awake()
    {
        objAttach = null;
        s16EscapeTimer = 60;
        isDispProcess = false;
        isShaderTransparent = false;
        isShaderSimple = false;
        isReqSimple = false;
        isFarFadeIn = false;
        isDisableSimple = false;
        isCheck1StMessage = false;
        // For name index 47 with more than one child, the grandchild GetChild(0).GetChild(1) is
        // cached so DispProcess can spin it.
        if (u16MonoNameIdx == 47)
        {
            if (transform.childCount != 1)
            {
                isDispProcess = true;
                childTarnsform = new Transform[1];
                childTarnsform[0] = transform.GetChild(0).GetChild(1);
            }
        }
        else if (u16MonoNameIdx == 1025
            || u16MonoNameIdx == 1026
            || u16MonoNameIdx == 1027
            || u16MonoNameIdx == 1028
            || u16MonoNameIdx == 289)
        {
            isDispProcess = true;
        }
        oldAlphaRatio = (-1);
        f32AlphaRatio = 1;
        playAnimNo = -1;
        isSetPropNameChange = false;
        isChangeMaterial = false;
        isForceDispOff = false;
        flashCounter = 0;
        checkSimpleWait = 0;
        checkSimpleWait2 = 0;
        isSetup = false;
        isForceDisp = false;
        isInitMaterial = false;
        isDisp = true;
        isHoleMode = false;
        gMan = SingletonMonoBehaviour<GlobalManager>.Instance;

        // When unattached props are hidden, the renderers are turned off at once rather than
        // waiting for the first UpdateMono.
        if (gameplay.AreUnattachedPropsHidden())
        {
            gMan.SetRender(gameObject, false, mRenderers, smRenderers);
        }
    }

    /// <summary>
    /// Swaps renderers to the "&lt;scene&gt;Transparent&lt;base&gt;" variant from dicPropMaterial.
    /// Example with scene "S": cached name "Wood (Instance)" split at '(' gives "Wood ", then
    /// "STransparentWood ", trimmed to "STransparentWood". The method does nothing when
    /// isDisableSimple is set.
    /// </summary>
    void SetShaderTransparent()
    {
        if (this.isDisableSimple == true)
        {
            return;
        }

        // The flag is set before any swap happens. UpdateMono treats it as "transparent applied"
        // and checks it to decide whether to restore materials.
        isShaderTransparent = true;
        for (int i = 0; i < mRenderers.Length; i++)
        {
            if (mRenderers[i] != null && mRenderers[i].sharedMaterial != null)
            {
                string prefix = this.meshMaterialName[i];
                string[] words = prefix.Split('(');
                prefix = (this.activeScene + "Transparent" + words[0]).Trim(' ');
                if (gWork.dicPropMaterial.ContainsKey(prefix) == false)
                {
                    return;
                }
                mRenderers[i].sharedMaterial = gWork.dicPropMaterial[prefix];
                isChangeMaterial = true;
            }
        }

        // Skinned renderers build the same key, except that only the base name is trimmed before
        // the scene and prefix are prepended.
        for (int i = 0; i < smRenderers.Length; i++)
        {
            if (smRenderers[i] != null && smRenderers[i].sharedMaterial != null)
            {
                string prefix = this.smeshMaterialName[i];
                string[] words = prefix.Split('(');
                prefix = (this.activeScene + "Transparent" + words[0].Trim(' '));
                if (gWork.dicPropMaterial.ContainsKey(prefix) == true)
                {
                    smRenderers[i].sharedMaterial = gWork.dicPropMaterial[prefix];
                    isChangeMaterial = true;
                }
            }
        }
    }

    /// <summary>
    /// Swaps renderers to the "&lt;scene&gt;Simple&lt;base&gt;" variant, which UpdateMono requests
    /// when the prop is far away or small next to the player. The current material name is used,
    /// and names already starting with "Simple" are kept.
    /// </summary>
    void SetShaderSimple()
    {
        if (this.isDisableSimple == true)
        {
            return;
        }

        isShaderSimple = true;
        foreach (var rend in mRenderers)
        {
            if (rend == null)
            {
                continue;
            }
            // Clearing the property block removes any _AlphaRatio left from transparent rendering,
            // so the simple material draws at full alpha.
            rend.SetPropertyBlock(null);

            if (rend.sharedMaterial == null)
            {
                continue;
            }

            string name = rend.sharedMaterial.name;
            if (name.StartsWith("Simple") == false)
            {
                string[] words = name.Split('(');
                name = (activeScene + "Simple" + words[0]).Trim(' ');
                if (gWork.dicPropMaterial.ContainsKey(name))
                {
                    rend.sharedMaterial = gWork.dicPropMaterial[name];
                    isChangeMaterial = true;
                }
            }
        }

        foreach (var rend in smRenderers)
        {
            if (rend == null)
            {
                continue;
            }
            rend.SetPropertyBlock(null);

            if (rend.sharedMaterial == null)
            {
                continue;
            }

            string name = rend.sharedMaterial.name;
            if (name.StartsWith("Simple") == false)
            {
                string[] words = name.Split('(');
                name = (activeScene + "Simple" + words[0].Trim(' '));
                if (gWork.dicPropMaterial.ContainsKey(name))
                {
                    rend.sharedMaterial = gWork.dicPropMaterial[name];
                    isChangeMaterial = true;
                }
            }
        }
    }

    /// <summary>
    /// Enters or leaves hole mode. It does nothing when the state is unchanged or when the param
    /// row sets IGNORE_HOLE. gWork.numHoleProps goes up by one on entry and down by one on exit.
    /// </summary>
    public void SetHoleMode(bool flag)
    {
        if (flag == this.isHoleMode || this.isIgnoreHole)
        {
            return;
        }

        if (flag)
        {
            gWork.numHoleProps++;
            if (this.mRenderers != null)
            {
                MeshRenderer[] mRenderers = this.mRenderers;
                for (int i = 0; i < mRenderers.Length; i++)
                {
                    MeshRenderer mr = mRenderers[i];
                    if (!(mr == null) && !(mr.sharedMaterial == null))
                    {
                        // Key example: scene "S", material "Rock (Instance)" gives "SHoleRock
                        // (Instance)", which is cut at '(' and trimmed to "SHoleRock". Renderers
                        // with no matching key keep their material.
                        string prefix = this.activeScene + "Hole" + mr.sharedMaterial.name;
                        string[] words = prefix.Split('(');
                        prefix = words[0].Trim(' ');
                        if (gWork.dicPropMaterial.ContainsKey(prefix))
                        {
                            mr.sharedMaterial = gWork.dicPropMaterial[prefix];
                        }
                    }
                }
            }
            if (this.mRenderers != null)
            {
                SkinnedMeshRenderer[] smRenderers = this.smRenderers;
                for (int i = 0; i < smRenderers.Length; i++)
                {
                    SkinnedMeshRenderer smr = smRenderers[i];
                    if (!(smr == null))
                    {
                        string prefix = this.activeScene + "Hole" + smr.sharedMaterial.name;
                        string[] words = prefix.Split('(');
                        prefix = words[0].Trim(' ');
                        if (gWork.dicPropMaterial.ContainsKey(prefix))
                        {
                            smr.sharedMaterial = gWork.dicPropMaterial[prefix];
                        }
                    }
                }
            }
            // Setting isChangeMaterial lets the later SetMeshMaterial on exit actually restore the
            // base materials; SetMeshMaterial returns immediately when the flag is clear.
            isChangeMaterial = true;
        }
        else
        {
            gWork.numHoleProps--;
            // SetMeshMaterial strips the leading "Hole" from the current material name to rebuild
            // the base key.
            this.SetMeshMaterial(this.activeScene, this.mRenderers, this.smRenderers);
        }
        this.isHoleMode = flag;
    }

    /// <summary>
    /// Only starts when an effect object exists and the prop is active. The restart itself uses
    /// effectParticleSystem, which SetupMono assigns only in the name-index 289 branch.
    /// </summary>
    public void EffectOn(float time)
    {
        if (this.effectObject != null && this.gameObject.activeSelf == true)
        {
            StartCoroutine(this.IEffectOn(time));
        }
    }
    /// <summary>
    /// Waits until scaled deltaTime adds up to time, then clears and replays the particle system
    /// and its children. With time 0 the loop is skipped, and the restart happens inside
    /// StartCoroutine, before its first yield.
    /// </summary>
    private IEnumerator IEffectOn(float time)
    {
        float timer = 0.0f;
        while (timer < time)
        {
            timer += Time.deltaTime;
            yield return null;
        }
        this.effectParticleSystem.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        this.effectParticleSystem.Play(true);
        yield return null;
    }

    /// <summary>
    /// Runs on each detached frame. After a detach sets createTrailWait to 2, the first two calls
    /// count it down 2→1→0 and the third creates the trail. createTrail is cleared after that
    /// attempt, so one request creates at most one trail.
    /// </summary>
    private void CreateTrail()
    {
        if (!createTrail)
        {
            return;
        }

        if (createTrailWait > 0)
        {
            createTrailWait--;
            return;
        }

        if (!isCreateTrailRendererObject)
        {
            this.trailRendererObject = Instantiate(particleManager.monoTrailObject, this.transform.position, Quaternion.identity);
            this.trailRendererObject.SetActive(true);
            this.trailRendererObject.transform.SetParent(this.transform);
            this.trailRendererObject.transform.localPosition = Vector3.zero;
            // Trail width grows with the ball's growth since the start. Example: radius 30 against
            // a start of 10 gives ratio 3, so the factor is 1 + 3×0.5 = 2.5; stageID "2" picks
            // multiplier 1, so the width is ×2.5. A stageID other than "VS" must parse as 1 to 3.
            float sizeRatio = (float)(gWork.katamariRadius[0]) / (float)(gWork.katamariRadiusStart[0]);
            this.trailRendererObject.transform.localScale = new Vector3(1, 1, 1);
            TrailRenderer trailRenderer = trailRendererObject.GetComponent<TrailRenderer>();
            if (gWork.stageID.Equals("VS") == false)
            {
                int stageNo = int.Parse(gWork.stageID);
                float[] stageMultipliers = { 0.6f, 1f, 3.5f };

                trailRenderer.widthMultiplier *= (1.0f + sizeRatio * 0.5f) * stageMultipliers[stageNo - 1];
            }
            isCreateTrailRendererObject = true;
        }
        createTrail = false;
    }

    /// <summary>
    /// Restores base materials by stripping one variant prefix and looking up
    /// "&lt;scene&gt;&lt;base&gt;". It runs only when isChangeMaterial was set by a hole,
    /// transparent or simple swap; otherwise, as right after Awake, it returns with nothing
    /// changed. Renderers are re-enabled along the way, and a saved tint is re-applied at the end.
    /// </summary>
    public void SetMeshMaterial(string activeScene, MeshRenderer[] mRenderers, SkinnedMeshRenderer[] smRenderers)
    {
        if (!isChangeMaterial)
        {
            return;
        }
        isChangeMaterial = false;
        // oldAlphaRatio is reset to 1 so that UpdateMono's next alpha comparison starts from full
        // opacity.
        oldAlphaRatio = 1;
        // Multi-mesh props switch both mesh and material on this object to the form for the
        // current attach state, but only when the scene-keyed material exists.
        if (isMultiMesh == true)
        {
            string nameKey = activeScene + this.monoMaterial[mIsAttachedToKatamari ? 1 : 0].name;
            if (gWork.dicPropMaterial.ContainsKey(nameKey))
            {
                GetComponent<MeshFilter>().sharedMesh = this.monoMesh[mIsAttachedToKatamari ? 1 : 0];
                this.GetComponent<MeshRenderer>().sharedMaterial = gWork.dicPropMaterial[nameKey];
            }
        }
        else
        {
            //basic mesh renderer
            if (mRenderers != null)
            {
                foreach (MeshRenderer mr in mRenderers)
                {
                    if (mr == null) {
                        continue;
                    }
                    mr.enabled = true;
                    if (isMultiMesh == true)
                    {
                        mr.sharedMaterial = monoMaterial[mIsAttachedToKatamari ? 1 : 0];
                    }
                    else
                    {
                        Material material = mr.sharedMaterial;
                        if (material != null)
                        {
                            // The substring lengths 6, 11, 3 and 4 are the lengths of "Simple",
                            // "Transparent", "Get" and "Hole". Example: "TransparentWood
                            // (Instance)" becomes "Wood (Instance)", then "SWood (Instance)" with
                            // scene "S", then "SWood" after the cut at '('.
                            string prefix = material.name;
                            if (prefix.StartsWith("Simple"))
                            {
                                prefix = prefix.Substring(6);
                            }
                            else if (prefix.StartsWith("Transparent"))
                            {
                                prefix = prefix.Substring(11);
                            }
                            else if (prefix.StartsWith("Get"))
                            {
                                prefix = prefix.Substring(3);
                            }
                            else if (prefix.StartsWith("Hole"))
                            {
                                prefix = prefix.Substring(4);
                            }
                            prefix = string.Format("{0}{1}", activeScene, prefix);
                            string[] words = prefix.Split('(');
                            prefix = words[0].Trim(' ');
                            if (gWork.dicPropMaterial.ContainsKey(prefix))
                            {
                                mr.sharedMaterial = gWork.dicPropMaterial[prefix];
                                isChangeMaterial = false;
                            }
                        }
                    }
                }
            }

            //skinned mesh renderer
            if (smRenderers != null)
            {
                foreach (SkinnedMeshRenderer smr in smRenderers)
                {
                    if (smr == null)
                    {
                        continue;
                    }
                    smr.enabled = true;
                    Material material = smr.sharedMaterial;
                    if (material != null)
                    {
                        string prefix = material.name;
                        if (prefix.StartsWith("Simple"))
                        {
                            prefix = prefix.Substring(6);
                        }
                        else if (prefix.StartsWith("Transparent"))
                        {
                            prefix = prefix.Substring(11);
                        }
                        else if (prefix.StartsWith("Get"))
                        {
                            prefix = prefix.Substring(3);
                        }
                        else if (prefix.StartsWith("Hole"))
                        {
                            prefix = prefix.Substring(4);
                        }
                        prefix = string.Format("{0}{1}", activeScene, prefix);
                        string[] words = prefix.Split('(');
                        prefix = words[0].Trim(' ');
                        if (gWork.dicPropMaterial.ContainsKey(prefix))
                        {
                            smr.sharedMaterial = gWork.dicPropMaterial[prefix];
                            isChangeMaterial = false;
                        }
                    }
                }
            }
        }

        if (savedTintColor.HasValue)
        {
            GuideTint(savedTintColor.Value);
        }
    }

    /// <summary>
    /// Lazy setup, run from the first UpdateMono that reaches it. If GlobalWork is missing it
    /// returns with isSetup still false, so the next frame tries again. Props that gameplay does
    /// not want are destroyed together with their child props.
    /// </summary>
    void SetupMono()
    {
        gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
        if (gWork == null)
        {
            return;
        }

        // When gameplay.ShouldSpawnPresents returns false, props with this action type number are
        // destroyed together with their child props.
        if (u8MonoExActTypeNo == 99)
        {
            if (!gameplay.ShouldSpawnPresents())
            {
                DestroyAndChild(this);
                return;
            }
        }
        if (s8MonoSpecialActNo == 31)
        { // JUNGLE_CHILDREN
            if (!gameplay.ShouldSpawnCousins())
            {
                DestroyAndChild(this);
                return;
            }

            if (u16MonoNameIdx == 1716)
            {
                // The billboard is instantiated as a child, and the named head, body and hand
                // renderers each get their own copy of matJungle. DispProcess later turns the
                // billboard toward the camera.
                GameObject prefab = gWork.manGame.jungleBoard;
                Material mat = gWork.manGame.matJungle;
                this.objBillboard = Instantiate(prefab);
                SkinnedMeshRenderer[] smr = gameObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
                foreach (SkinnedMeshRenderer sm in smr)
                {
                    if (sm == null)
                    {
                        continue;
                    }

                    if (sm.gameObject.name.IndexOf("head_tawara_m") != -1 || sm.gameObject.name.IndexOf("body01_m") != -1 || sm.gameObject.name.IndexOf("hand_m") != -1)
                    {
                        sm.material = new Material(mat);
                    }
                }
                this.objBillboard.transform.SetParent(this.gameObject.transform, false);
                this.isDispProcess = true;
            }
        }
        // The param row is indexed by u16MonoNameIdx, so that index must lie inside monoName.list.
        param = gWork.monoName.list[u16MonoNameIdx];
        isIgnoreHole = param.IGNORE_HOLE;

        if (f32Radius == 0)
        {
            f32Radius = SimulationNativeMethods.MonoGetPlacementDataFloat(monoControlIndex, 0xf);
        }
        // At most one branch of this chain runs. The last one scans every child for "Ef_Goldstar",
        // and a later match overwrites an earlier one.
        if (u16MonoNameIdx == 224 || u16MonoNameIdx == 699)
        {
            isDisableSimple = true;
        }
        else if (name == "FIRE01_D")
        {
            isDisableSimple = true;

            Transform ef = transform.GetChild(1);
            if (ef != null)
            {
                Transform fire = ef.Find("Ef_Fire");
                if (fire != null)
                {
                    effectObject = fire.gameObject;
                    effectType = eEffectType.Fire;
                    Transform odc = ef.Find("Ef_Fire.ODCObj");
                    if (odc != null)
                    {
                        SkinnedMeshRenderer ski = odc.gameObject.GetComponent<SkinnedMeshRenderer>();
                        if (ski != null)
                        {
                            // The fire child's skinned renderer gets a material copy using the
                            // additive transparent shader, so the shared source material is not
                            // changed.
                            Material copyMat = new Material(ski.sharedMaterial);
                            copyMat.shader = gWork.shaderNiceCollectionMonoTransparentAdd;
                            ski.sharedMaterial = copyMat;
                        }
                    }
                }
            }
        }
        else if (name == "DENQ_B")
        {
            Transform ef = transform.GetChild(1);
            if (ef != null)
            {
                Transform lig = ef.Find("Ef_Light");
                if (lig != null)
                {
                    effectObject = lig.gameObject;
                    effectObject.SetActive(false);
                    effectType = eEffectType.Light;
                }
            }
        }
        else if (u16MonoNameIdx == 289)
        {
            Transform ef = transform.GetChild(0);
            if (ef != null)
            {
                // The first particle system under child 0, including inactive ones, is set not to
                // loop and stopped. From then on it plays only when EffectOn restarts it.
                ParticleSystem ps = ef.GetComponentInChildren<ParticleSystem>(true);
                if (ps != null)
                {
                    ParticleSystem.MainModule main = ps.main;
                    main.loop = false;
                    effectObject = ps.gameObject;
                    effectObject.SetActive(true);
                    effectType = eEffectType.Muzzle;
                    this.effectParticleSystem = ps;
                    this.effectParticleSystem.Stop();
                }
            }
        }
        else if (name == "SENTO02_G")
        {
            Transform ef = transform.GetChild(1);
            if (ef != null)
            {
                Transform smoke = ef.Find("Ef_Chimneysmoke");
                if (smoke != null)
                {
                    effectObject = smoke.gameObject;
                    effectType = eEffectType.Smoke;
                }
            }
        }
        else if (u16MonoNameIdx == 615)
        {
            if (this.transform.childCount >= 2)
            {
                Transform ef = transform.GetChild(1);
                if (ef != null)
                {
                    Transform smoke = ef.Find("Ef_Chimneysmoke");
                    if (smoke != null)
                    {
                        effectObject = smoke.gameObject;
                        effectType = eEffectType.Smoke;
                    }
                }
            }
        }
        else if (transform.childCount > 0)
        {
            for (int c = 0; c < transform.childCount; c++)
            {
                Transform child = transform.GetChild(c);
                Transform star = child.Find("Ef_Goldstar");
                if (star != null)
                {
                    effectObject = star.gameObject;
                    effectType = eEffectType.Goldstar;
                }
            }
        }

        // Reserve props are not written into objMono, so an earlier registration for this name
        // index keeps its slot.
        if (!isReserve)
        {
            gWork.objMono[u16MonoNameIdx] = gameObject;
        }

        // When the mission has a COMBINE_NAME, activeScene is empty and material keys carry no
        // scene prefix.
        if (gWork.mission.COMBINE_NAME.Equals(string.Empty))
        {
            activeScene = this.gameObject.scene.name;
        }
        else
        {
            activeScene = string.Empty;
        }
        isEnableAnim = (this.anim != null);
        this.isEnableSubObjects = (this.subObjects != null);

        if (this.mMeshColliders != null)
        {
            for (int i = 0; i < this.mMeshColliders.Length; i++)
            {
                if (this.mMeshColliders[i] != null)
                {
                    this.mMeshColliders[i].enabled = true;
                }
            }
        }
        // 親オブジェクトのサブオブジェクトを取得
        if (this.subObjects != null && this.subObjects.Length > 0)
        {
            this.subBaseRotation = new Quaternion[this.subObjects.Length];
            for (int i = 0; i < this.subObjects.Length; i++)
            {
                if (this.subObjects[i] != null)
                {
                    this.subBaseRotation[i] = this.subObjects[i].localRotation;
                }
            }
        }
        this.oldLocalWorld = Matrix4x4.identity;

        if (u16MonoNameIdx != 0)
        {
            // Category example: a CATEGORY_ID of "A_B_12" splits into three parts, giving category
            // 12. IDs with fewer than three parts leave u8MonoCategory unchanged.
            string attribute = gWork.monoName.list[gMan.gYm_MonoGetTrueNameIndex(u16MonoNameIdx)].CATEGORY_ID;
            string[] cateInfo = attribute.Split('_');
            if (cateInfo.Length >= 3)
            {
                u8MonoCategory = (short)int.Parse(cateInfo[2]);
                // The first prop of each category with a positive radius becomes that category's
                // representative; later props of the same category do not replace it.
                if (!gWork.dicCategoryMonoID.ContainsKey(u8MonoCategory) && f32Radius > 0)
                {
                    gWork.dicCategoryMonoID.Add(u8MonoCategory, u16MonoNameIdx);
                }
            }
        }

        // mpb must exist before UpdateMono sets _AlphaRatio on it.
        mpb = new MaterialPropertyBlock();
        this.SetMeshMaterial(this.activeScene, this.mRenderers, this.smRenderers);
        isInitMaterial = true;

        // The native call fills both the volume and the catch diameter. The volume is also stored
        // per name index, and the name is marked as registered.
        SimulationNativeMethods.MonoGetVolume(this.monoControlIndex, ref this.f32Volume, ref this.s32KataCatchDiameter);
        gWork.monoVolume[u16MonoNameIdx] = f32Volume;
        gWork.u8Regist[u16MonoNameIdx] = true;


        if (gWork.playMission == DefineEnum.GAMEINFO_MIS.MAS2)
        {
            if (this.monoControlIndex == 309)
            {
                if (u16MonoNameIdx == 631)
                {
                    SimulationNativeMethods.SetPropStopFlag(this.monoControlIndex, 1);
                }
            }
        }
        // Counts how many props belong to each comment group.
        if (s8MonoCommentGroupNo >= 0)
        {
            gWork.gNk_MonoCommentGroupBuf[s8MonoCommentGroupNo]++;
        }
        // isInitMaterial was set just above, so this block runs once per setup. Name indices 454
        // and 656 get the TV material on the named renderers, with camGame[0]'s render texture as
        // main texture.
        if (isInitMaterial)
        {
            isInitMaterial = false;
            SetMeshMaterial(activeScene, mRenderers, smRenderers);
            if (u16MonoNameIdx == 454 || u16MonoNameIdx == 656)
            { // テレビ
                foreach (var rend in this.mRenderers)
                {
                    string nam = rend.gameObject.name;
                    if (nam.StartsWith("TV01_C_M_a") || nam.StartsWith("SOCCER0302_G_M")) // Special work for VS mode
                    {
                        rend.material = gWork.GetTvMaterial("TVMaterial", false);
                        rend.sharedMaterial.SetTexture("_MainTex", gWork.camGame[0].targetTexture);
                    }
                }
            }
        }
        // Multi-mesh props start in the detached form: monoRotation[0] is applied, and the first
        // collider takes monoMesh[0].
        if (isMultiMesh == true)
        {
            this.baseRotation = transform.rotation;
            transform.rotation *= this.monoRotation[0];
            //mesh collider
            if (this.mMeshColliders != null && this.mMeshColliders.Length > 0 && this.mMeshColliders[0] != null)
            {
                this.mMeshColliders[0].sharedMesh = this.monoMesh[0];
            }
            this.reqMonoRotation = false;
        }

        //basic mesh renderer
        if (mRenderers != null)
        {
            // Each original material name is cached by renderer index, then the renderer is
            // pointed at the dictionary material stored under "<scene><raw name>" when one exists.
            meshMaterialName = new string[mRenderers.Length];
            for (int i = 0; i < mRenderers.Length; i++)
            {
                MeshRenderer rend = mRenderers[i];
                meshMaterialName[i] = null;
                if ((rend != null) && (rend.sharedMaterial != null))
                {
                    meshMaterialName[i] = rend.sharedMaterial.name;
                    string key = activeScene + meshMaterialName[i];
                    if (gWork.dicPropMaterial.ContainsKey(key))
                    {
                        rend.sharedMaterial = gWork.dicPropMaterial[key];
                    }
                }
            }
        }

        //skinned mesh renderer
        if (smRenderers != null)
        {
            smeshMaterialName = new string[smRenderers.Length];
            for (int i = 0; i < smRenderers.Length; i++)
            {
                SkinnedMeshRenderer rend = smRenderers[i];
                if (rend != null)
                {
                    smeshMaterialName[i] = rend.sharedMaterial.name;
                    string key = activeScene + smeshMaterialName[i];
                    if (gWork.dicPropMaterial.ContainsKey(key))
                    {
                        rend.sharedMaterial = gWork.dicPropMaterial[key];
                    }
                }
                else
                {
                    smeshMaterialName[i] = null;
                }
            }
        }

        //Patch only
        if (gWork.playMission == DefineEnum.GAMEINFO_MIS.ETERNAL2 && param.ATTACH_PATCH && objAttach == null)
        {
            GameObject obj = AssetBundleSimulator.Instance.LoadAsset<GameObject>("patchmono", this.param.MONO_ID);
            if (obj != null)
            {
                this.isDisableSimple = true;
                Quaternion rotation = Quaternion.identity;
                if (this.isMultiMesh == true)
                {
                    rotation = transform.GetChild(0).rotation;
                }
                // All current children are destroyed immediately, so that child indices 0 and 1
                // refer to the patch's children when they are re-parented below.
                while (this.transform.childCount > 0)
                {
                    DestroyImmediate(this.transform.GetChild(0).gameObject);
                }

                objAttach = Instantiate(obj);
                while (objAttach.transform.childCount > 0)
                {
                    objAttach.transform.GetChild(0).SetParent(this.transform, false);
                }
                if (this.isMultiMesh == true)
                {
                    // A multi-mesh prop becomes a single-mesh prop here. Its own MeshFilter and
                    // MeshRenderer are removed, and each new child takes the rotation that child 0
                    // had before the swap.
                    this.isMultiMesh = false;
                    MeshFilter mf = this.gameObject.GetComponent<MeshFilter>();
                    DestroyImmediate(mf);
                    MeshRenderer mr = this.gameObject.GetComponent<MeshRenderer>();
                    DestroyImmediate(mr);
                    for (int c = 0; c < transform.childCount; c++)
                    {
                        transform.GetChild(c).rotation = rotation;
                    }
                }
                this.transform.GetChild(1).gameObject.SetActive(false);
                // mRenderers is rebuilt from the new children. Each material is registered under
                // its scene key if absent, so the first registered material for a key is the one
                // every later prop shares.
                this.mRenderers = this.gameObject.GetComponentsInChildren<MeshRenderer>(true);
                foreach (MeshRenderer mr in this.mRenderers)
                {
                    if (mr.sharedMaterial != null)
                    {
                        string meshMat = activeScene + mr.sharedMaterial.name;
                        if (gWork.dicPropMaterial.ContainsKey(meshMat) == false)
                        {
                            gWork.dicPropMaterial.Add(meshMat, mr.sharedMaterial);
                        }
                        mr.sharedMaterial = gWork.dicPropMaterial[meshMat];
                    }
                }
            }
        }

        this.oldAlphaRatio = 1;
        isSetup = true;
    }

    /// <summary>
    /// Per-frame entry point. disp and attach come from the caller, alpha is the wanted opacity,
    /// and status carries flag bits. It settles visibility, runs lazy setup, chooses hole and
    /// shader state, handles attach changes, then applies the simulation's matrix, animation and
    /// sub-object poses.
    /// </summary>
    public void UpdateMono(bool disp, bool attach, float alpha, int status)
    {

        // isForceDispOff wins over isForceDisp. isForceDisp also cancels the simple request and
        // forces full alpha for this frame.
        if (isForceDispOff)
        {
            disp = false;
        }
        else if (isForceDisp)
        {
            disp = true;
            isReqSimple = false;
            alpha = 1.0f;
        }

        if (gameplay.AreUnattachedPropsHidden() && !attach)
        {
            disp = false;
            alpha = 0;
        }

        // Renderers, the light effect and the animator are switched only when the visibility state
        // actually changes.
        if (isDisp != disp)
        {
            isDisp = disp;
            if (this.gMan == null)
            {
                this.gMan = SingletonMonoBehaviour<GlobalManager>.Instance;
            }
            gMan.SetRender(this.gameObject, this.isDisp, mRenderers, smRenderers);
            if (effectObject != null && !disp && effectType == eEffectType.Light && effectObject.activeSelf == true)
            {
                effectObject.SetActive(false);
            }
            if (isEnableAnim)
            {
                this.anim.enabled = disp;
            }
        }

        // Hidden props that are already set up stop here. A prop that is not yet set up continues
        // even while hidden, so setup still happens.
        if (!disp && isSetup)
        {
            return;
        }

        if (!isSetup)
        {
            this.SetupMono();
        }

        if (isMultiMesh == true && reqMonoRotation)
        {
            this.baseRotation = transform.rotation;
            transform.rotation *= monoRotation[0];
            if (this.mMeshColliders != null && this.mMeshColliders.Length > 0 && this.mMeshColliders[0] != null)
            {
                this.mMeshColliders[0].sharedMesh = this.monoMesh[0];
            }

            reqMonoRotation = false;
        }

        this.mIsAttachedToKatamari = attach;
        this.f32AlphaRatio = alpha;

        // Hole mode is off when checkHoleDistance is 0 and for attached props. Otherwise it
        // follows the prop's own or its parent's request, or a squared-distance test. Example:
        // distance 10 and a prop 8 away gives 64 < 100, so hole mode is on.
        bool isHole = false;
        if (gWork.checkHoleDistance == 0.0f)
        {
            isHole = false;
            this.isReqSetHole = false;
        }
        else if (this.mIsAttachedToKatamari == false)
        {
            isHole = isReqSetHole;
            if (this.parentPropID != -1 && parentProp != null)
            {
                if (isHole == false)
                {
                    isHole = parentProp.isReqSetHole;
                }
            }
            float len = (this.position - gWork.gameCameraPosition).sqrMagnitude;
            if (len < (gWork.checkHoleDistance * gWork.checkHoleDistance))
            {
                isHole = true;
            }
        }

        // Detached props that are not force-shown decide the simple shader and their alpha here.
        // Attached or force-shown props take the branch below instead.
        if (!mIsAttachedToKatamari && !isForceDisp)
        {
            CreateTrail();

            if (gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_1P)
            {
                if (gWork.oujiViewMode[0] == 2)
                {
                    isReqSimple = false;
                    this.checkSimpleWait2 = WAIT_CHECK_SIMPLE;
                }
                else
                {
                    if (checkSimpleWait2 > 0)
                    {
                        checkSimpleWait2--;
                    }
                    else
                    {
                        checkSimpleWait--;
                        if (checkSimpleWait <= 0)
                        {
                            if (u16MonoNameIdx != 380)
                            {
                                Vector3 cameraPos = gWork.gameCameraPosition;
                                // Example: camera distance 20, catch diameter 50 and player
                                // diameter 100 give a threshold of 20 × (50×6/100) = 60. The prop
                                // goes simple when its squared distance is above 60×60×2 = 7200,
                                // when the player diameter reaches 250, or when the squared
                                // distance is above missionShaderFarRange.
                                float distance = debugDistance0 = (cameraPos - position).sqrMagnitude;
                                debugDistance1 = gWork.playerCameraDistance[0] * ((float)this.s32KataCatchDiameter * 6.0f / (float)gWork.katamariDiameterInt[Define.PLAYER_1]);
                                debugDistance2 = s32KataCatchDiameter * 5.0f;
                                if (distance > debugDistance1 * debugDistance1 * 2 || gWork.katamariDiameterInt[Define.PLAYER_1] >= debugDistance2
                                    || distance > gWork.missionShaderFarRange)
                                {
                                    isReqSimple = true;
                                }
                                else
                                {
                                    isReqSimple = false;
                                }
                            }
                            checkSimpleWait = WAIT_CHECK_SIMPLE;
                        }
                    }
                }

                // The countdown advances only on frames where the 0x80 bit of status is set and
                // neither screen blur nor freeze is active. When it reaches zero, the first-time
                // message is shown once.
                if (isCheck1StMessage && 0 != (status & 0x80) && 0 == gWork.manGame.sScrBlurSw && 0 == gWork.u8SwFreeze && s16EscapeTimer > 0)
                {
                    s16EscapeTimer--;
                    if (s16EscapeTimer <= 0)
                    {
                        gWork.manGame.sMsgSys.gYm_GameMsg_1st(DefineEnum.GAMEMSG_1ST.GAMEMSG_1ST_MVMONO_FAILURE);
                    }
                }
            }

            if (isDisableSimple == false)
            {
                if ((this.f32AlphaRatio != 0) && (this.f32AlphaRatio != 1))
                {
                    // Alpha is rounded up to tenths. For example 0.43 becomes 0.5 and 0.91 becomes
                    // 1.0. Fewer distinct alpha values mean fewer property-block updates.
                    this.f32AlphaRatio = Mathf.CeilToInt(this.f32AlphaRatio * 10) / 10.0f;
                    if (this.f32AlphaRatio >= 0.95f)
                    {
                        this.f32AlphaRatio = 1;
                    }
                    else if (this.f32AlphaRatio <= 0.05f)
                    {
                        this.f32AlphaRatio = 0;
                    }
                }

                // A fully transparent detached prop is hidden, and the rest of the frame is
                // skipped: hole, attach and matrix updates all wait until alpha rises again.
                if (this.f32AlphaRatio == 0)
                {
                    if (isDisp)
                    {
                        isDisp = false;
                        gMan.SetRender(this.gameObject, this.isDisp, mRenderers, smRenderers);
                    }
                    return;
                }
                else
                {
                    if (!this.isDisp)
                    {
                        this.isDisp = true;
                        gMan.SetRender(this.gameObject, this.isDisp, mRenderers, smRenderers);
                    }
                }
            }
        }
        else
        {
            createTrail = false;
            // Attached props fade with the owning player. In VS mode that is the winner, and -1
            // falls back to player 0.
            int playerNo = 0;
            if (gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_VS)
            {
                playerNo = gWork.manGame.u8VSWinner;
            }
            if (playerNo == -1)
            {
                playerNo = 0;
            }
            f32AlphaRatio *= gWork.player[playerNo].f32Alpha;
        }

        if (this.isHoleMode != isHole)
        {
            this.SetHoleMode(isHole);
        }

        // In endless-category mode, attached props use the shared overrideAttachedAlpha.
        if (gameplay.IsEndlessCategoryActive())
        {
            if (mIsAttachedToKatamari)
            {
                f32AlphaRatio = overrideAttachedAlpha;
                SetPropVisibility(overrideAttachedAlpha > 0.01f);
            }
            else
            {
                if (!overrideVisibility) // Avoid flickering if hidden
                {
                    SetPropVisibility(true);
                }
            }
        }

        // Below full alpha, transparent materials are applied once and _AlphaRatio is pushed only
        // when the alpha changed. At full alpha, the simple variant is applied when requested;
        // otherwise a transparent or simple prop goes back to its base materials with property
        // blocks cleared.
        if (this.f32AlphaRatio != 1)
        {
            if ((this.oldAlphaRatio != this.f32AlphaRatio) || (this.isShaderTransparent == false))
            {
                if (this.isShaderSimple == true || this.isShaderTransparent == false)
                {
                    this.SetShaderTransparent();
                    this.isReqSimple = false;
                    this.isShaderSimple = false;
                }
                if (isDisableSimple == false)
                {
                    this.mpb.SetFloat("_AlphaRatio", this.f32AlphaRatio);
                    foreach (var rend in mRenderers)
                    {
                        if (rend != null)
                        {
                            rend.SetPropertyBlock(mpb);
                        }
                    }
                    foreach (var rend in smRenderers)
                    {
                        if (rend != null)
                        {
                            rend.SetPropertyBlock(mpb);
                        }
                    }
                }
            }
        }
        else
        {
            if (this.isReqSimple)
            {
                if (this.isShaderSimple == false)
                {
                    this.SetShaderSimple();
                    this.isShaderTransparent = false;
                }
            }
            else
            {
                if ((this.isShaderTransparent == true) || (this.isShaderSimple == true))
                {
                    this.SetMeshMaterial(this.activeScene, this.mRenderers, this.smRenderers);
                    this.isReqSimple = false;
                    this.isShaderTransparent = false;
                    this.isShaderSimple = false;
                    foreach (var rend in mRenderers)
                    {
                        if (rend != null)
                        {
                            rend.SetPropertyBlock(null);
                        }
                    }
                    foreach (var rend in smRenderers)
                    {
                        if (rend != null)
                        {
                            rend.SetPropertyBlock(null);
                        }
                    }
                }
            }
        }

        // Stored after the shader decision, so next frame's comparison sees the alpha that was
        // actually applied.
        this.oldAlphaRatio = this.f32AlphaRatio;

        // Runs once for each change of attach state. Colliders are enabled only while the prop is
        // detached.
        if (mIsAttachedToKatamariOld != mIsAttachedToKatamari)
        {
            if (mIsAttachedToKatamariOld && !mIsAttachedToKatamari)
            {
                if (effectObject != null && effectType == eEffectType.Light && effectObject.activeSelf == true)
                {
                    effectObject.SetActive(false);
                }
            }
            foreach (var collider in mMeshColliders)
            {
                if (collider != null)
                {
                    collider.enabled = !mIsAttachedToKatamari;
                }
            }

            if (mIsAttachedToKatamari == true)
            {
                if (this.isShaderTransparent || this.isShaderSimple)
                {
                    this.SetMeshMaterial(this.activeScene, this.mRenderers, this.smRenderers);
                    this.isReqSimple = false;
                    this.isShaderTransparent = false;
                    this.isShaderSimple = false;
                }

                // In single-player mode, attaching increments this prop's name count and category
                // count. If the name index is in monoIDs, it also records the diameter and time at
                // which a clear prop was picked up.
                if (gWork.u8GameInfoMode == DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_1P)
                {
                    int trueIndex = gMan.gYm_MonoGetTrueNameIndex(u16MonoNameIdx);
                    if (!gWork.dicCollectedProps[0].ContainsKey(trueIndex))
                    {
                        gWork.dicCollectedProps[0].Add(trueIndex, 0);
                    }
                    gWork.dicCollectedProps[0][trueIndex]++;
                    if (!gWork.dicCollectedCategory.ContainsKey(u8MonoCategory))
                    {
                        gWork.dicCollectedCategory.Add(u8MonoCategory, 0);
                    }
                    gWork.dicCollectedCategory[u8MonoCategory]++;

                    if (gWork.monoIDs != null)
                    {
                        int index = gWork.monoIDs.IndexOf(u16MonoNameIdx);
                        if (index != -1)
                        {
                            gWork.f32ClearDiameter = gWork.katamariDiameter[0];
                            gWork.u32CurrentArriveTime = gWork.u32GameTime;
                            gWork.isGetClearMono = true;
                        }
                    }
                }

                // On attach, fire and smoke effects are turned off, while light and goldstar
                // effects are turned on.
                if (effectObject != null)
                {
                    if (effectType == eEffectType.Fire || effectType == eEffectType.Smoke)
                    {
                        if (effectObject.activeSelf)
                        {
                            effectObject.SetActive(false);
                        }
                    }
                    else if (effectType == eEffectType.Light)
                    {
                        if (!effectObject.activeSelf)
                        {
                            effectObject.SetActive(true);
                        }
                    }
                    else if (effectType == eEffectType.Goldstar)
                    {
                        if (!effectObject.activeSelf)
                        {
                            effectObject.SetActive(true);
                        }
                    }
                }

                // Apart from the excluded name indices, an attached prop shows an alternate child
                // model when it has one. index2 starts at 1 and moves past a child that is the
                // first sub object checked. Example: child 1 is subObjects[0], so index2 is 2, and
                // if there are more than two children, child 2 replaces child 0.
                if ((u16MonoNameIdx < 1695 || u16MonoNameIdx > 1717) && u16MonoNameIdx != 1234)
                {
                    bool flag = false;

                    int index2 = 1;
                    if (this.transform.childCount > 1)
                    {
                        if (this.subObjects != null)
                        {
                            Transform[] array = this.subObjects;
                            for (int i = 0; i < array.Length; i++)
                            {
                                Transform subObject = array[i];
                                if (this.transform.GetChild(index2) == subObject)
                                {
                                    index2++;
                                }
                                if (this.transform.childCount >= index2)
                                {
                                    break;
                                }
                            }
                        }
                        if (this.transform.childCount > index2)
                        {
                            this.transform.GetChild(0).gameObject.SetActive(false);
                            this.transform.GetChild(index2).gameObject.SetActive(true);
                            if (u16MonoNameIdx == 374 || u16MonoNameIdx == 714)
                            {
                                this.transform.GetChild(index2).transform.localScale = this.transform.GetChild(0).transform.localScale;
                            }
                            anim = this.transform.GetChild(index2).GetComponent<Animator>();
                            flag = true;
                        }
                    }

                    if (isMultiMesh == true)
                    {
                        string key = activeScene + this.monoMaterial[1].name;
                        if (gWork.dicPropMaterial.ContainsKey(key))
                        {
                            this.GetComponent<MeshFilter>().sharedMesh = this.monoMesh[1];
                            this.GetComponent<MeshRenderer>().sharedMaterial = gWork.dicPropMaterial[key];
                        }
                    }
                    else
                    {
                        //差し替え
                        if (flag == true)
                        {
                            int gChCount = this.transform.GetChild(index2).childCount;
                            for (int i = 0; i < gChCount; i++)
                            {
                                Transform trans = this.transform.GetChild(index2).GetChild(i);
                                if (trans == null)
                                {
                                    continue;
                                }
                                string name = trans.name;
                                if (subObjects.Length > 0)
                                {
                                    for (int j = 0; j < subObjects.Length; j++)
                                    {
                                        if (subObjects[j] != null && subObjects[j].name.Equals(name))
                                        {
                                            subObjects[j] = trans;
                                            break;
                                        }
                                    }
                                }
                                if (subObjects0.Length == 0)
                                {
                                    continue;
                                }
                                for (int j = 0; j < subObjects0.Length; j++)
                                {
                                    if (subObjects0[j] != null && subObjects0[j].name.Equals(name))
                                    {
                                        subObjects0[j] = trans;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // Attaching removes any trail left from the detached state.
                if (isCreateTrailRendererObject)
                {
                    Destroy(trailRendererObject);
                    trailRendererObject = null;
                    isCreateTrailRendererObject = false;
                }
            }
            else
            {
                // On detach, the native sub-group count is updated, the detached mesh or model
                // rotation is restored, and base materials are set back. Collection counts are
                // decremented but never below zero.
                gMan.gYm_MonoSubGroupCount(this.monoControlIndex);
                if (u16MonoNameIdx < 1695 || u16MonoNameIdx > 1717)
                {
                    bool flag2 = false;
                    if (this.isMultiMesh == true)
                    {
                        GetComponent<MeshFilter>().sharedMesh = this.monoMesh[0];
                        MeshRenderer GetMeshRenderer = GetComponent<MeshRenderer>();
                        GetMeshRenderer.sharedMaterial = this.monoMaterial[0];
                    }
                    else if (this.transform.childCount > 1)
                    {
                        int index = 1;
                        if (this.subObjects != null)
                        {
                            Transform[] array2 = this.subObjects;
                            for (int i = 0; i < array2.Length; i++)
                            {
                                Transform subObject = array2[i];
                                if (this.transform.GetChild(index) == subObject)
                                {
                                    index++;
                                }
                                if (this.transform.childCount >= index)
                                {
                                    break;
                                }
                            }
                        }
                        if (this.transform.childCount > index)
                        {
                            this.transform.GetChild(index).rotation = this.transform.GetChild(0).rotation;
                            this.anim = this.transform.GetChild(index).GetComponent<Animator>();
                            flag2 = true;
                        }
                    }
                    SetMeshMaterial(activeScene, mRenderers, smRenderers);
                }
                int trueIndex = gMan.gYm_MonoGetTrueNameIndex(u16MonoNameIdx);
                if (gWork.dicCollectedProps[0].ContainsKey(trueIndex) && gWork.dicCollectedProps[0][trueIndex] > 0)
                {
                    gWork.dicCollectedProps[0][trueIndex]--;
                }
                if (gWork.dicCollectedCategory.ContainsKey(u8MonoCategory) && gWork.dicCollectedCategory[u8MonoCategory] > 0)
                {
                    gWork.dicCollectedCategory[u8MonoCategory]--;
                }

                if (particleManager == null)
                {
                    particleManager = FindObjectOfType<ParticleManager>();
                }

                // A trail is requested only when none exists and the animation number is below 3.
                // CreateTrail builds it two frames later.
                if (!isCreateTrailRendererObject && playAnimNo < 3)
                {
                    createTrail = true;
                    createTrailWait = 2;
                }
            }
            mIsAttachedToKatamariOld = mIsAttachedToKatamari;
            // Attached props move to the player layer and detached ones back to the default layer,
            // children included.
            if (mIsAttachedToKatamari == true && gameObject.layer != gWork.playerLayer)
            {
                Define.SetLayer(transform.gameObject, gWork.playerLayer, true);
            }
            else if (mIsAttachedToKatamari == false && gameObject.layer != gWork.defaultLayer)
            {
                Define.SetLayer(transform.gameObject, gWork.defaultLayer, true);
            }
        }

        // SimStateのパラメータをモデルに適応
        mSimulation.GetPropMatrixFromSimulation(this.monoControlIndex, out localWorld);

        if (isEnableAnim)
        {
            // アニメーション更新
            int num = mSimulation.GetPropAnimationNo(monoControlIndex);
            // The simulation's animation number indexes param.ANIM_NAME. An empty name still
            // updates playAnimNo without playing anything, and the effect particle system is
            // stopped on every change.
            if (num != this.playAnimNo && this.param != null && this.param.ANIM_NAME != null && this.param.ANIM_NAME.Length > num)
            {
                string aniName = this.param.ANIM_NAME[num];
                if (!aniName.Equals(string.Empty))
                {
                    this.anim.Play(aniName, 0);
                }

                if (this.effectParticleSystem != null)
                {
                    this.effectParticleSystem.Stop();
                }

                this.playAnimNo = num;
            }
        }
        bool deltaSample = false;

        // 位置,回転の更新
        if ((localWorld.m30 != oldLocalWorld.m30) || (localWorld.m31 != oldLocalWorld.m31) || (localWorld.m32 != oldLocalWorld.m32))
        {
            position = new Vector3(localWorld.m30, localWorld.m31, localWorld.m32);
            transform.position = position;
            oldLocalWorld.m30 = localWorld.m30;
            oldLocalWorld.m31 = localWorld.m31;
            oldLocalWorld.m32 = localWorld.m32;
            deltaSample = true;
        }

        // Only rows 1 and 2 are compared. Multi-mesh props add the monoRotation for their attach
        // state on top of the extracted rotation.
        if ((localWorld.m20 != oldLocalWorld.m20) || (localWorld.m21 != oldLocalWorld.m21) || (localWorld.m22 != oldLocalWorld.m22) ||
            (localWorld.m10 != oldLocalWorld.m10) || (localWorld.m11 != oldLocalWorld.m11) || (localWorld.m12 != oldLocalWorld.m12))
        {
            transform.rotation = MatrixHelper.ExtractRotationFromMatrix(localWorld);
            if (this.isMultiMesh == true)
            {
                transform.rotation *= monoRotation[(mIsAttachedToKatamari) ? 1 : 0];
            }

            oldLocalWorld.m10 = localWorld.m10;
            oldLocalWorld.m11 = localWorld.m11;
            oldLocalWorld.m12 = localWorld.m12;
            oldLocalWorld.m20 = localWorld.m20;
            oldLocalWorld.m21 = localWorld.m21;
            oldLocalWorld.m22 = localWorld.m22;
            deltaSample = true;
        }

        // Moving, or being in the name-changed state, resets sleepCount and checks whether the
        // simulation wants child 1 shown in place of child 0. playAnimNo is set to -1 on each
        // swap, so the new animator replays the current animation.
        if (deltaSample || isSetPropNameChange)
        {
            sleepCount = 0;

            if (isEnableAnim)
            {
                //  Check Change
                bool isSsmAnim = mSimulation.IsPropChangeName(this.monoControlIndex);
                if (isSsmAnim)
                {
                    if (this.transform.childCount != 1)
                    {
                        if (!this.transform.GetChild(1).gameObject.activeSelf)
                        {
                            this.transform.GetChild(1).gameObject.SetActive(true);
                            this.transform.GetChild(0).gameObject.SetActive(false);
                            this.anim = this.transform.GetChild(1).GetComponent<Animator>();
                            isSetPropNameChange = true;
                            this.playAnimNo = -1; // force new animation
                        }
                    }
                }
                else
                {
                    if (isSetPropNameChange)
                    {
                        if (!this.transform.GetChild(0).gameObject.activeSelf)
                        {
                            if (this.transform.childCount != 1)
                            {
                                this.transform.GetChild(0).gameObject.SetActive(true);
                                this.transform.GetChild(1).gameObject.SetActive(false);
                                this.anim = this.transform.GetChild(0).GetComponent<Animator>();
                                isSetPropNameChange = false;
                                this.playAnimNo = -1; // force new animation
                            }
                        }
                    }
                }
                // A moving prop whose animation number has reached 3 loses its trail.
                if (isCreateTrailRendererObject && playAnimNo >= 3)
                {
                    Destroy(trailRendererObject);
                    trailRendererObject = null;
                    isCreateTrailRendererObject = false;
                }
            }
        }
        else
        {
            // The trail is destroyed on the second consecutive still frame. The first still frame
            // finds sleepCount 0 and only increments it, so the next still frame destroys the
            // trail.
            if (sleepCount != 0 && isCreateTrailRendererObject)
            {
                Destroy(trailRendererObject);
                trailRendererObject = null;
                isCreateTrailRendererObject = false;
            }
            sleepCount++;
        }

        if (this.isEnableSubObjects && this.subObjects.Length > 0)
        {
            Vector3 position = Vector3.zero;
            Vector3 rotation = Vector3.zero;
            for (int i = 0; i < this.subObjects.Length; i++)
            {
                if (this.subObjects[i] == null)
                {
                    continue;
                }
                // Native sub-object data gives a local position and Euler angles. The angles are
                // combined with the base rotation captured at setup.
                SimulationNativeMethods.GetSubObjectPosition(
                    this.monoControlIndex, i, out position.x, out position.y, out position.z, out rotation.x, out rotation.y, out rotation.z);
                this.subObjects[i].localPosition = position;
                this.subObjects[i].localRotation = Quaternion.Euler(rotation.x, rotation.y, rotation.z) * this.subBaseRotation[i];
                if (i != 0)
                {
                    continue;
                }
                if (this.subObjects0 == null)
                {
                    continue;
                }
                // Every entry of subObjects0 except subObjects[0] itself copies the pose just
                // given to subObjects[0].
                for (int j = 0; j < this.subObjects0.Length; j++)
                {
                    if (this.subObjects0[j] == this.subObjects[i])
                    {
                        continue;
                    }
                    this.subObjects0[j].localPosition = position;
                    this.subObjects0[j].localRotation = this.subObjects[0].localRotation;
                }

            }
        }
        // isForceDisp lasts for a single update and is cleared at the end of each update that gets
        // this far.
        isForceDisp = false;
        if (this.isDispProcess && gWork.u8GameInfoMode != DefineEnum.GAMEINFO_MODE.GAMEINFO_MODE_VS)
        {
            DispProcess(gWork.camPosition[0]);
        }
    }

    /// <summary>
    /// Per-frame extras for the props flagged with isDispProcess. The billboard prop turns toward
    /// camPos even when attached; all other props do nothing while attached.
    /// </summary>
    public void DispProcess(Vector3 camPos)
    {
        if (this.u16MonoNameIdx == 1716)
        {
            this.objBillboard.transform.LookAt(camPos);
        }
        else
        {
            if (this.mIsAttachedToKatamari)
            {
                return;
            }
            switch (this.u16MonoNameIdx)
            {
                case 47:
                    //SSMでアニメーション指定できるまで無理なので、直に回転させて対応 
                    this.childTarnsform[0].rotation *= Quaternion.Euler(0, 0, 1f);
                    break;

                case 1025:
                case 1026:
                case 1027:
                case 1028:
                    // At animation number 1 the trail is removed and isCreateTrailRendererObject
                    // is left true. CreateTrail checks that flag, so no new trail is built for
                    // this prop.
                    if (this.playAnimNo == 1)
                    {
                        if (trailRendererObject != null)
                        {
                            Destroy(trailRendererObject);
                            trailRendererObject = null;
                        }
                        isCreateTrailRendererObject = true;
                    }
                    break;
                case 289: //Manpo_D
                    {
                        if (this.playAnimNo != 5 || this.anim == null)
                        {
                            break;
                        }
                        // The effect fires once per animation loop. Example: normalizedTime 3.1
                        // leaves 0.1, which fires if it has not fired yet and sets the latch; at
                        // 3.5 the latch clears, ready for the next loop.
                        float time = this.anim.GetCurrentAnimatorStateInfo(0).normalizedTime % 1.0f;
                        if (time < 0.2f)
                        {
                            if (!this.isManpoDFire)
                            {
                                this.EffectOn(0.0f);
                            }
                            this.isManpoDFire = true;
                        }
                        else
                        {
                            this.isManpoDFire = false;
                        }
                        break;
                    }
            }
        }
    }
    private enum eEffectType
    {
        Fire = 0, Light, Muzzle, Goldstar, Smoke
    }
    /// <summary>
    /// Depth first: every active prop whose parentPropID equals obj's monoControlIndex is destroyed
    /// first. Then obj is stopped in the simulation and marked inactive, and its GameObject is
    /// destroyed at the end of the frame, as Unity's Destroy does. When listProp is null, only the
    /// GameObject is destroyed.
    /// </summary>
    private void DestroyAndChild(AttachableProp obj)
    {
        if (gWork.listProp != null)
        {
            int len = gWork.listProp.Length;
            for (int i = 0; i < len; i++)
            {
                if (gWork.activeProp[i])
                {
                    AttachableProp ch = gWork.listProp[i];
                    if (ch.parentPropID != -1 && ch.parentPropID == obj.monoControlIndex)
                    {
                        DestroyAndChild(ch);
                    }
                }
            }
            SimulationNativeMethods.SetPropStopFlag(obj.monoControlIndex, 1);
            gWork.activeProp[obj.monoControlIndex] = false;
            if (gWork.objMono[obj.u16MonoNameIdx] == obj)
            {
                gWork.objMono[obj.u16MonoNameIdx] = null;
            }
        }
        Destroy(obj.gameObject);
    }
}
