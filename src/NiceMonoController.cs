/*
 * Drives an object whose moving parts are computed by native simulation code, selected by
 * u16MonoNameIdx. On the first frame with a positive index, Update picks an Animator and applies a
 * shader collection from GlobalWork. In that same frame, LateUpdate collects numbered child
 * transforms into subObjects. After that, LateUpdate steps SimulationNativeMethods.ProcMonoCtrl at
 * a fixed 1/30 s rate and copies each returned pose back onto the children. isInit is shared by
 * both methods and is only cleared at the end of LateUpdate, so Update's setup runs before
 * LateUpdate's within that frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NiceMonoController : MonoBehaviour
{
    private GlobalWork gWork;

    public int u16MonoNameIdx;
    /// <summary>
    /// Handle passed to every native call to pick this object's simulation state; this class never
    /// assigns it, so it has to be set before LateUpdate runs.
    /// </summary>
    public int monoControlIndex = -1;

    /// <summary>
    /// Sub-parts ordered by the number parsed from their names; slot n receives the native pose for
    /// sub-object n.
    /// </summary>
    public Transform[] subObjects;
    /// <summary>
    /// Every child whose parsed number is 0; all of them mirror sub-object 0's pose.
    /// </summary>
    public Transform[] subObjects0;
    /// <summary>
    /// Each sub-object's local rotation captured at setup; the native rotation is applied on top of
    /// it.
    /// </summary>
    public Quaternion[] subBaseRotation;

    private string objName;
    private int subObjectNum;
    public bool isInit;
    /// <summary>
    /// Accumulated time not yet spent on fixed 1/30 s simulation steps.
    /// </summary>
    private float deltaFrame30;
    private Animator anim;

    //ニッコのInstantiate()したGameObject配下にいろいろいるので
    public int activeObject;
    /// <summary>
    /// Zero holds Idle at speed 0 in Update and stops native stepping while an Animator exists;
    /// PlayAnim sets it back to 1.
    /// </summary>
    public float animSpeed = 1f;
    /// <summary>
    /// Awake resets this to empty, so it must be set after Awake and before the first Update after
    /// enabling, or nothing plays until the next enable.
    /// </summary>
    public string playAnimName = string.Empty;
    private bool isPlayAnim;

    void Awake()
    {
        gWork = SingletonMonoBehaviour<GlobalWork>.Instance;

        objName = base.name;
        subObjectNum = 0;
        isInit = true;
        deltaFrame30 = 0.0f;
        playAnimName = string.Empty;
        isPlayAnim = true;
        anim = null;
    }

    public void PlayAnim()
    {
        // isPlayAnim is true only until the first call after Awake or OnEnable, so the named state
        // starts at most once per enable.
        if (isPlayAnim == true && !playAnimName.Equals(string.Empty) && anim != null)
        {
            animSpeed = 1f;
            anim.Play(playAnimName, 0);
        }
        isPlayAnim = false;
    }

    private void OnEnable()
    {
        isPlayAnim = true;
    }

    public void Update()
    {
        // A non-positive index defers all setup, because isInit stays true until LateUpdate runs
        // with a positive index.
        if (u16MonoNameIdx <= 0)
        {
            return;
        }

        if (isInit)
        {
            {
                bool isMulti = false;
                // Indices in this range carry their Animator on this object; all others take it
                // from the first active child.
                if (1695 <= u16MonoNameIdx && u16MonoNameIdx <= 1717)
                {
                    isMulti = true;
                }

                if (isMulti)
                {
                    anim = base.gameObject.GetComponent<Animator>();
                }
                else
                {
                    for (int tCnt = 0; tCnt < base.transform.childCount; ++tCnt)
                    {
                        if (base.transform.GetChild(tCnt).gameObject.activeSelf)
                        {
                            anim = base.transform.GetChild(tCnt).gameObject.GetComponent<Animator>();
                            break;
                        }
                    }
                }

                if (animSpeed == 0.0f && anim != null)
                {
                    string animName = "Idle";
                    anim.Play(animName);
                    anim.speed = animSpeed;
                }

                if (u16MonoNameIdx == 1702 && anim != null) //エキドナ固有
                {
                    anim.Play("Special");
                }
            }

            if (u16MonoNameIdx != 1716 && u16MonoNameIdx != 1360) //アンドロイドが取れなくなっちゃうので除外w
            {
                if (u16MonoNameIdx == 696)  //オシリス固有
                {
                    gWork.SetNiceShader(gameObject, gWork.shaderNiceCollection2);
                }
                else
                {
                    gWork.SetNiceShader(gameObject, gWork.shaderNiceCollection);
                }
            }
        }

        PlayAnim();
    }

    //各オブジェを動かして貰うのに前に必要な処理をするならここです。
    private void LateUpdate()
    {
        if (u16MonoNameIdx <= 0)
        {
            return;
        }

        //特別処理
        if (isInit)
        {
            // Seeding with 1/15 s makes the first frame run at least two steps, e.g. a 0.02 s
            // frame totals about 0.087 s, giving two steps with about 0.02 s left over.
            deltaFrame30 = (1f / 15f);
        }

        // Index 47 skips the native path and turns the first grandchild of each active child 1
        // degree about Z per frame, not scaled by frame time.
        if (u16MonoNameIdx == 47)
        {
            for (int tCnt = 0; tCnt < base.transform.childCount; ++tCnt)
            {
                if (base.transform.GetChild(tCnt).gameObject.activeSelf)
                {
                    {
                        base.transform.GetChild(tCnt).GetChild(0).rotation *= Quaternion.Euler(0.0f, 0.0f, -1.0f);
                    }
                }
            }
        }
        else if (SimulationNativeMethods.GetMonoDataOffsetExist(u16MonoNameIdx) != 0 && SimulationNativeMethods.GetMonoDataOffsetExist(u16MonoNameIdx) == 1)
        {
            if (isInit)
            {
                // Drops any parenthesised suffix, e.g. "Foo (Clone)" becomes "Foo", so the base
                // name can be cut off the front of child names.
                string[] dirList = objName.Split(new char[] { '(' });
                objName = dirList[0].Trim(new char[] { ' ' });

                List<Transform> tTransformList = new List<Transform>();
                Dictionary<int, Transform> tDic = new Dictionary<int, Transform>();

                for (int tCnt2 = 0; tCnt2 < base.transform.GetChild(activeObject).childCount; ++tCnt2)
                {
                    string cName = base.transform.GetChild(activeObject).GetChild(tCnt2).name;

                    // Names are parsed as base, '_' and number, e.g. "Foo_3.001" leaves "_3.001",
                    // then "_3", then tokens "" and "3", so num is 3; unparsable numbers fall into
                    // the catch and the child is skipped.
                    if (cName.Length > objName.Length)
                    {
                        //なんかをBone名を数値で指定して取得？
                        string sub = cName.Substring(objName.Length);
                        string[] token = sub.Split(new char[] { '.' });
                        token = token[0].Split(new char[] { '_' });

                        if (token.Length > 1)
                        {
                            {
                                try
                                {
                                    int num = int.Parse(token[1].Trim(new char[] { '.' }));
                                    Transform transform = base.transform.GetChild(activeObject).GetChild(tCnt2);

                                    // The first child with a given number takes the slot, while
                                    // every child numbered 0 also goes into the list for
                                    // subObjects0.
                                    if (!tDic.ContainsKey(num))
                                    {
                                        tDic.Add(num, transform);
                                    }

                                    if (num == 0)
                                    {
                                        tTransformList.Add(transform);
                                    }
                                }
                                catch (Exception)
                                {
                                    //次itemへ
                                }
                            }
                        }
                    }
                }

                if (tDic.Count != 0)
                {
                    subObjects = new Transform[tDic.Count];

                    foreach (KeyValuePair<int, Transform> pair in tDic)
                    {
                        // Keys are used directly as array slots, so the numbers must run from 0 to
                        // Count - 1.
                        subObjects[pair.Key] = pair.Value;
                    }
                }

                if (subObjects != null)
                {
                    subObjectNum = subObjects.Length;
                    if (subObjectNum != 0)
                    {
                        subObjects0 = tTransformList.ToArray();
                        if (subObjects != null && subObjects.Length != 0)
                        {
                            subBaseRotation = new Quaternion[subObjects.Length];
                            for (int tCnt3 = 0; tCnt3 < subObjects.Length; ++tCnt3)
                            {
                                subBaseRotation[tCnt3] = subObjects[tCnt3].localRotation;
                            }
                        }
                    }
                }
            }

            if (subObjects != null)
            {
                // Time only advances while the speed is non-zero or no Animator was found;
                // otherwise the last native pose is reapplied.
                if (animSpeed != 0.0f || anim == null)
                {
                    deltaFrame30 += Time.deltaTime;
                }

                // A 0.05 s frame gives one step and carries about 0.017 s forward; during the
                // first frame's steps isInit is still true.
                while (deltaFrame30 >= (1f / 30f))
                {
                    deltaFrame30 -= (1f / 30f);
                    SimulationNativeMethods.ProcMonoCtrl(monoControlIndex, u16MonoNameIdx, subObjects != null ? subObjects.Length : 0, isInit);
                }

                {
                    Vector3 pos = Vector3.zero;
                    Vector3 rot = Vector3.zero;

                    for (int tCntX = 0; tCntX < subObjects.Length; ++tCntX)
                    {
                        if (subObjects[tCntX] == null)
                        {
                            continue;
                        }

                        // Position and Euler angles in degrees for sub-object tCntX, as left by
                        // the last step.
                        SimulationNativeMethods.GetSubObjectPosition(monoControlIndex, tCntX, out pos.x, out pos.y, out pos.z, out rot.x, out rot.y, out rot.z);

                        subObjects[tCntX].localPosition = pos;
                        // The native rotation is applied before the rest rotation, so zero angles
                        // restore the pose captured at setup.
                        subObjects[tCntX].localRotation = Quaternion.Euler(rot.x, rot.y, rot.z) * subBaseRotation[tCntX];

                        //ニッコ固有でー 位置がsubObjectsの0でなく、sub0で決め打ちっぽいので、sub0を余計に描画して対応.
                        if ((tCntX == 0) && (subObjects0 != null))
                        {
                            for (int tCont5 = 0; tCont5 < subObjects0.Length; ++tCont5)
                            {
                                // Sub-object 0 already has the pose; the other zero-numbered
                                // children copy its position and rotation.
                                if (subObjects0[tCont5] != subObjects[tCntX])
                                {
                                    subObjects0[tCont5].localPosition = pos;
                                    subObjects0[tCont5].localRotation = subObjects[0].localRotation;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Reached only with a positive index, so setup in both methods ends after the first frame
        // that has one.
        isInit = false;
    }
}
