/*
 * Replaces a placeholder prop with one of several candidate objects chosen by the native
 * simulation, then removes the placeholder. In its first Update with a valid control index, the
 * placeholder asks the native library for the object name of its slot. It moves the matching
 * candidate into the scene, fixes its height and rendering, and registers it in GlobalWork's
 * per-slot arrays in place of every prop under the placeholder. RandomMonoGroupData only bundles
 * four values set by its constructor.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class RandomMonoGroupData
{
    public int MonoAllNum;
    public int MonoLocNum;
    public string MonoNameIdx;
    public int MonoLocRatio;

    public RandomMonoGroupData(int all, int loc, string name, int ratio)
    {
        MonoAllNum = all;
        MonoLocNum = loc;
        MonoNameIdx = name;
        MonoLocRatio = ratio;
    }
}

public class RandomPlacement : MonoBehaviour
{
    private int placementIndex;

    public GameObject[] randomObjects;

    [DllImport("PS2KatamariSimulation", CallingConvention = CallingConvention.Cdecl)]
    private static extern float MonoGetHitOffsetGround(int placementIndex);

    [DllImport("PS2KatamariSimulation")]
    private static extern IntPtr MonoGetPlacementMonoDataName(int placementIndex);
    
	private void Update()
    {
        AttachableProp sceneProp = gameObject.GetComponent<AttachableProp>();

        placementIndex = sceneProp.monoControlIndex;
        // A negative index means no slot; nothing happens, and the check runs again next frame.
        if (placementIndex < 0)
        {
            return;
        }

        GlobalWork gw = SingletonMonoBehaviour<GlobalWork>.Instance;
        GlobalManager gm = SingletonMonoBehaviour<GlobalManager>.Instance;

        // Clears the slot before choosing, so it stays empty if no candidate matches.
        gw.monoCtrlIndex[placementIndex] = null;
        gw.activeProp[placementIndex] = false;
        gw.listProp[placementIndex] = null;

        IntPtr iPtrRandomPropName = MonoGetPlacementMonoDataName(placementIndex);
        var randomObjectName = Marshal.PtrToStringAnsi(iPtrRandomPropName);
        
        if (null != randomObjects && randomObjects.Length > 0)
        {
            // Collected before any reparenting and including inactive children, so both the chosen
            // candidate and the placeholder's own prop are in this array.
            AttachableProp[] props = gameObject.GetComponentsInChildren<AttachableProp>(true);
            if (Array.Exists(randomObjects, s => s.name.Equals(randomObjectName)))
            {
                var randomObject = Array.Find(randomObjects, s => s.name.Equals(randomObjectName));
                randomObject.SetActive(true);
                // Reparenting under the current play area's scene root keeps the candidate alive
                // when the placeholder is destroyed below.
                randomObject.transform.SetParent(gw.objSceneTop[gw.playArea].transform);
                randomObject.transform.localPosition = transform.localPosition;
                // Takes the placeholder's local position, then lifts the candidate by the native
                // ground offset for this slot.
                randomObject.transform.Translate(0,MonoGetHitOffsetGround(placementIndex), 0);

                AttachableProp scAttProp = randomObject.GetComponent<AttachableProp>();
                // Refreshes the candidate's cached renderer and collider arrays and enables every
                // entry.
                scAttProp.mRenderers = randomObject.GetComponentsInChildren<MeshRenderer>(true);
                scAttProp.smRenderers = randomObject.GetComponentsInChildren<SkinnedMeshRenderer>(true);
                foreach (var mr in scAttProp.mRenderers)mr.enabled = true;
                foreach (var mr in scAttProp.smRenderers)mr.enabled = true;
                scAttProp.mMeshColliders = randomObject.GetComponentsInChildren<MeshCollider>();
                foreach (var mr in scAttProp.mMeshColliders)mr.enabled = true;

                if (0 != scAttProp.u16MonoNameIdx)
                {
                    // The category ID is split on '_' and its third part parsed; e.g. parts A_B_12
                    // give category 12. Each category records only the first prop with a positive
                    // radius.
                    var categoryId = gw.monoName.list[gm.gYm_MonoGetTrueNameIndex(scAttProp.u16MonoNameIdx)].CATEGORY_ID;
                    var iPropCategory = categoryId.Split('_');
                    if (iPropCategory.Length >= 3)
                    {
                        scAttProp.u8MonoCategory = (short) int.Parse(iPropCategory[2]);

                        if (false == gw.dicCategoryMonoID.ContainsKey(scAttProp.u8MonoCategory) &&
                            scAttProp.f32Radius > 0f)
                            gw.dicCategoryMonoID.Add(scAttProp.u8MonoCategory, scAttProp.u16MonoNameIdx);
                    }
                }

                // Stops and unregisters every prop under the placeholder, including the
                // placeholder's own slot. This must come before the re-registration below, or it
                // would undo it.
                foreach (AttachableProp prop in props)
                {
                    if (null != prop)
                    {
                        gw.monoCtrlIndex[prop.monoControlIndex] = null;
                        gw.activeProp[prop.monoControlIndex] = false;
                        SimulationNativeMethods.SetPropStopFlag(prop.monoControlIndex, 1);
                    }
                }
                // The candidate leaves any random group (-1) and takes over the placeholder's slot
                // as the only running prop there.
                scAttProp.s8RandomLocGroupNo = -1;
                scAttProp.monoControlIndex = placementIndex;
                gw.monoCtrlIndex[placementIndex] = scAttProp;
                gw.listProp[placementIndex] = scAttProp;
                gw.activeProp[placementIndex] = true;
                SimulationNativeMethods.SetPropStopFlag(placementIndex, 0);
            }
            else
            {
                // Names starting with DUMMY are not reported.
                if(!randomObjectName.StartsWith("DUMMY")) Debug.LogWarning("Random Prop Fails to Spwan: "+ randomObjectName);
                
                foreach (AttachableProp prop in props)
                {
                    if (null != prop)
                    {
                        gw.monoCtrlIndex[prop.monoControlIndex] = null;
                        gw.activeProp[prop.monoControlIndex] = false;
                        SimulationNativeMethods.SetPropStopFlag(prop.monoControlIndex, 1);
                    }
                }
            }

            // Destroys the placeholder and everything still under it at once; a chosen candidate
            // survives because it was reparented.
            DestroyImmediate(gameObject);
        }
    }
}
