/*
 * Draws an on-screen controller that mirrors the live pad. Each Status entry is one page of
 * controller art, and at most two pages show at once: one supplies the left half and one the right
 * half. Start caches each page's stick rest positions and shows page 0. Each frame, Update either
 * picks pages from the signs of inputLX and inputLY when moveType is 2, or offsets the stick
 * images by the stick axes; it then shows pressed or released art for the shoulder buttons.
 * LightOn spawns an effect at the light markers of the current pages.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialJoypad : MonoBehaviour
{
    /// <summary>
    /// One page of controller art, split into a left half (controller 1, L buttons, left stick) and
    /// a right half (controller 2, R buttons, right stick) that can be shown independently.
    /// </summary>
    [System.Serializable]
    public class Status
    {
        public string title = string.Empty;
        // Controller1 Switch (左)
        [Tooltip("Controller1 Switch (左)")]
        public Image imgController1 = null;
        // Controller2 Switchのみ (右)
        [Tooltip("Controller2 Switchのみ (右)")]
        public Image imgController2 = null;
        // L1 押した
        [Tooltip("L1 押した")]
        public Image imgL1ButtonOn = null;
        // L1 押してない
        [Tooltip("L1 押してない")]
        public Image imgL1ButtonOff = null;
        // R1 押した
        [Tooltip("R1 押した")]
        public Image imgR1ButtonOn = null;
        // R1 押してない
        [Tooltip("R1 押してない")]
        public Image imgR1ButtonOff = null;
        // L2 押した
        [Tooltip("L2 押した")]
        public Image imgL2ButtonOn = null;
        // L2 押してない
        [Tooltip("L2 押してない")]
        public Image imgL2ButtonOff = null;
        // R2 押した
        [Tooltip("R2 押した")]
        public Image imgR2ButtonOn = null;
        // R2 押してない
        [Tooltip("R2 押してない")]
        public Image imgR2ButtonOff = null;
        // Lスティック 稼働部分
        [Tooltip("Lスティック 稼働部分")]
        public Image imgLStick = null;
        // Rスティック 稼働部分
        [Tooltip("Rスティック 稼働部分")]
        public Image imgRStick = null;
        /// <summary>
        /// World-space rest positions of the stick images, filled by Init; Update adds the stick
        /// offset to these each frame instead of building on the current position.
        /// </summary>
        [HideInInspector]
        public Vector3 stickLPosition = Vector3.zero;
        [HideInInspector]
        public Vector3 stickRPosition = Vector3.zero;
        [Tooltip("アンテナエフェクト")]
        public Transform objLight1 = null;
        [Tooltip("アンテナエフェクト")]
        public Transform objLight2 = null;
        [Tooltip("L1矢印")]
        public Image objArrowL = null;
        [Tooltip("R1矢印")]
        public Image objArrowR = null;

        /// <summary>
        /// Must run before Update reads the rest positions; a null stick image leaves its position
        /// at zero.
        /// </summary>
        public void Init()
        {
            if (imgLStick != null)
            {
                stickLPosition = imgLStick.transform.position;
            }
            if (imgRStick != null)
            {
                stickRPosition = imgRStick.transform.position;
            }
        }

        /// <summary>
        /// Calls SetActive only when the state actually differs, so repeated page changes cause no
        /// redundant activation.
        /// </summary>
        void VisibleLeft(bool value)
        {
            if (imgL1ButtonOn != null && imgL1ButtonOn.gameObject.activeSelf != value) imgL1ButtonOn.gameObject.SetActive(value);
            if (imgL1ButtonOff != null && imgL1ButtonOff.gameObject.activeSelf != value) imgL1ButtonOff.gameObject.SetActive(value);
            if (imgL2ButtonOn != null && imgL2ButtonOn.gameObject.activeSelf != value) imgL2ButtonOn.gameObject.SetActive(value);
            if (imgL2ButtonOff != null && imgL2ButtonOff.gameObject.activeSelf != value) imgL2ButtonOff.gameObject.SetActive(value);
            if (imgLStick != null && imgLStick.gameObject.activeSelf != value) imgLStick.gameObject.SetActive(value);
            if(imgController1 != null && imgController1.gameObject.activeSelf != value) imgController1.gameObject.SetActive(value);
        }
        void VisibleRight(bool value)
        {
            if (imgR1ButtonOn != null && imgR1ButtonOn.gameObject.activeSelf != value) imgR1ButtonOn.gameObject.SetActive(value);
            if (imgR1ButtonOff != null && imgR1ButtonOff.gameObject.activeSelf != value) imgR1ButtonOff.gameObject.SetActive(value);
            if (imgR2ButtonOn != null && imgR2ButtonOn.gameObject.activeSelf != value) imgR2ButtonOn.gameObject.SetActive(value);
            if (imgR2ButtonOff != null && imgR2ButtonOff.gameObject.activeSelf != value) imgR2ButtonOff.gameObject.SetActive(value);
            if (imgRStick != null && imgRStick.gameObject.activeSelf != value) imgRStick.gameObject.SetActive(value);
            if(imgController2 != null && imgController2.gameObject.activeSelf != value) imgController2.gameObject.SetActive(value);
        }


        public void Visible(bool valueL, bool valueR)
        {
            VisibleLeft(valueL);
            VisibleRight(valueR);
        }
    }

    /// <summary>
    /// Distance in world units the stick image moves at full tilt; an axis of (1, 0) moves it 0.2
    /// to the right of its rest position.
    /// </summary>
    [SerializeField]
    [Tooltip("スティックの稼働半径")]
    float stickLen = 0.2f;

    /// <summary>
    /// Uniform scale applied to each spawned antenna effect.
    /// </summary>
    float stickEffectScal = 15;

    /// <summary>
    /// Only the signs of inputLX and inputLY are read, and only when moveType is 2, to pick the
    /// left page in Update.
    /// </summary>
    public float inputLX;
    public float inputLY;
    public float inputRX;
    public float inputRY;

    public Status[] status;

    GlobalWork gWork;
    MyGame.InputController ic;
    /// <summary>
    /// Page index per half: element 0 picks the page supplying the left half, element 1 the page
    /// supplying the right half.
    /// </summary>
    int[] pageIndex = new int[2];
    /// <summary>
    /// Left at its default 0, so pad 0 is the one watched.
    /// </summary>
    int padIndex;
    /// <summary>
    /// When true, holding L1 or R1 also shows that side's arrow; releasing the button always hides
    /// it.
    /// </summary>
    public bool IsPushL1R1 = false;

    void Start()
    {
        gWork = GlobalWork.Instance;

        ic = MyGame.InputController.Instance;

        for (int i = 0; i < status.Length; i++)
            status[i].Init();

        SetPage(0, 0);
    }

    /// <summary>
    /// Spawns one copy of antennaEffect per half: pass 0 uses objLight1 of the left page, pass 1
    /// uses objLight2 of the right page, and a half whose marker is null gets no copy.
    /// </summary>
    public void LightOn(GameObject antennaEffect)
    {
        for(int i = 0;i < 2;i++)
        {
            var t = ((i != 0) ? status[pageIndex[i]].objLight2 : status[pageIndex[i]].objLight1);
            if (t != null)
            {
                var effect = (GameObject)Instantiate(antennaEffect);
                effect.SetActive(true);
                // The copy is parented under this object and given its layer so it renders on the
                // same layer; the position is set after parenting, so it lands on the marker in
                // world space.
                effect.transform.SetParent(this.transform);
                Define.SetLayer(effect, this.gameObject.layer, true);
                effect.transform.position = t.position;
                effect.transform.localScale = new Vector3(stickEffectScal, stickEffectScal, stickEffectScal);
                effect.AddComponent<ParticleLifetime>();
            }
        }
    }

    /// <summary>
    /// Stores the two page indices and updates the visibility of every page; both values must be
    /// valid indices into status.
    /// </summary>
    void SetPage(int pageL,int pageR)
    {
        pageIndex[0] = pageL;
        pageIndex[1] = pageR;

        // In moveType 2 the halves are shown separately: with pages 3 and 0, page 3 shows only its
        // left half and page 0 only its right half. When both indices match, that one page shows
        // both halves.
        if(gWork.moveType[0] == 2)
        {
            for(int i = 0;i < status.Length;i++)
            {
                // Pages that are neither the left nor the right one are hidden on this path.
                if(pageIndex[0] != pageIndex[1])
                {
                    if(i == pageIndex[0])
                    {
                        status[i].Visible(true, false);
                    }
                    else if(i == pageIndex[1])
                    {
                        status[i].Visible(false, true);
                    }
                    else
                    {
                        status[i].Visible(false, false);
                    }
                }
                else
                {
                    if (i == pageIndex[0])
                    {
                        status[i].Visible(true,true);
                    }
                    else
                    {
                        Debug.Log("aaaa");
                        status[i].Visible(false, false);
                    }
                }
            }
        }
        else
        {
            // Outside moveType 2 only the left index matters: that page shows both halves, and
            // pageIndex[1] plays no part in visibility.
            for (int i = 0; i < status.Length; i++)
            {
                if (i == pageIndex[0])
                {
                    status[i].Visible(true, true);
                }
                else
                {
                    status[i].Visible(false,false);
                }
            }
        }
    }

    void Update()
    {
        MyGame.InputStatus.KeyMap L1 = MyGame.InputStatus.KeyMap.L1;
        MyGame.InputStatus.KeyMap R1 = MyGame.InputStatus.KeyMap.R1;
        MyGame.InputStatus.KeyMap L2 = MyGame.InputStatus.KeyMap.L2;
        MyGame.InputStatus.KeyMap R2 = MyGame.InputStatus.KeyMap.R2;

        // In moveType 2, page selection takes the place of stick motion, and the first shoulder
        // pair is read from the SL and SR keys.
        if (gWork.moveType[padIndex] == 2)
        {
            int inputL = 0;
            int inputR = 0;

            // The left page comes from the sign of each axis: the vertical axis gives 0, 3
            // (negative) or 6 (positive), and the horizontal axis adds 1 (negative) or 2
            // (positive). For example, inputLY 0.5 with inputLX -0.3 gives 6 + 1 = 7, so status
            // needs at least nine pages for this branch.
            if (inputLY < 0) 
            {
                // →上
                inputL = 3;
            }
            else if (inputLY > 0) 
            {
                // →下
                inputL = 6;
            }
            if (inputLX < 0) 
            {
                inputL++;
            }
            else if (inputLX > 0) 
            {
                inputL += 2;
            }
            // inputR stays 0, so the right half always comes from page 0; SetPage runs only when a
            // page index actually changes.
            if (pageIndex[0] != inputL || pageIndex[1] != inputR) SetPage(inputL, inputR);
            L1 = MyGame.InputStatus.KeyMap.LeftSL;
            R1 = MyGame.InputStatus.KeyMap.RightSR;

            // In this mode the stick knobs are hidden rather than moved.
            status[pageIndex[0]].imgLStick.enabled = false;
            status[pageIndex[1]].imgRStick.enabled = false;
        }
        else
        {
            // Starts from the cached rest positions, so the offset never builds up across frames;
            // with no axis input the knob sits at rest.
            Vector3 l = status[pageIndex[0]].stickLPosition;
            Vector3 r = status[pageIndex[1]].stickRPosition;

            if (ic.Pad(padIndex).IsAxis(MyGame.InputStatus.StickMap.StickLeft)) 
            {
                // An axis of (0.5, -1) with stickLen 0.2 moves the knob 0.1 to the right and 0.2
                // down.
                var axisL = ic.Pad(0).GetAxis(MyGame.InputStatus.StickMap.StickLeft);
                l.x += axisL.x * stickLen;
                l.y += axisL.y * stickLen;
            }
            if(ic.Pad(padIndex).IsAxis(MyGame.InputStatus.StickMap.StickRight)) 
            {
                var axisR = ic.Pad(0).GetAxis(MyGame.InputStatus.StickMap.StickRight);
                r.x += axisR.x * stickLen;
                r.y += axisR.y * stickLen;
            }

            // Re-enabling here undoes the hiding done in the moveType 2 branch when the mode
            // changes.
            if(status[pageIndex[0]].imgLStick != null)
            {
                status[pageIndex[0]].imgLStick.enabled = true;
                status[pageIndex[0]].imgLStick.transform.position = l;
            }
            if (status[pageIndex[1]].imgRStick != null)
            {
                status[pageIndex[1]].imgRStick.enabled = true;
                status[pageIndex[1]].imgRStick.transform.position = r;
            }
        }

        // L1, R1 and L2 art is taken from the left page and R2 art from the right page. L1 and R1
        // swap objects in and out with SetActive, while L2 and R2 toggle only the Image component,
        // so those objects stay active.
        if (ic.Pad(padIndex).IsPush(L1)) 
        {
            if (status[pageIndex[0]].imgL1ButtonOn != null && !status[pageIndex[0]].imgL1ButtonOn.gameObject.activeSelf) status[pageIndex[0]].imgL1ButtonOn.gameObject.SetActive(true);
            if (status[pageIndex[0]].imgL1ButtonOff != null && status[pageIndex[0]].imgL1ButtonOff.gameObject.activeSelf) status[pageIndex[0]].imgL1ButtonOff.gameObject.SetActive(false);
            if (IsPushL1R1 && status[pageIndex[0]].objArrowL != null) status[pageIndex[0]].objArrowL.gameObject.SetActive(true);
        }
        else
        {
            if (status[pageIndex[0]].imgL1ButtonOn != null && status[pageIndex[0]].imgL1ButtonOn.gameObject.activeSelf) status[pageIndex[0]].imgL1ButtonOn.gameObject.SetActive(false);
            if (status[pageIndex[0]].imgL1ButtonOff != null && !status[pageIndex[0]].imgL1ButtonOff.gameObject.activeSelf) status[pageIndex[0]].imgL1ButtonOff.gameObject.SetActive(true);
            if (status[pageIndex[0]].objArrowL != null && status[pageIndex[0]].objArrowL.gameObject.activeSelf) status[pageIndex[0]].objArrowL.gameObject.SetActive(false);
        }

        if (ic.Pad(padIndex).IsPush(R1))
        {
            if (status[pageIndex[0]].imgR1ButtonOn != null && !status[pageIndex[0]].imgR1ButtonOn.gameObject.activeSelf) status[pageIndex[0]].imgR1ButtonOn.gameObject.SetActive(true);
            if (status[pageIndex[0]].imgR1ButtonOff != null && status[pageIndex[0]].imgR1ButtonOff.gameObject.activeSelf) status[pageIndex[0]].imgR1ButtonOff.gameObject.SetActive(false);
            if (IsPushL1R1 && status[pageIndex[0]].objArrowR != null) status[pageIndex[0]].objArrowR.gameObject.SetActive(true);
        }
        else
        {
            if(status[pageIndex[0]].imgR1ButtonOn != null && status[pageIndex[0]].imgR1ButtonOn.gameObject.activeSelf) status[pageIndex[0]].imgR1ButtonOn.gameObject.SetActive(false);
            if(status[pageIndex[0]].imgR1ButtonOff != null && !status[pageIndex[0]].imgR1ButtonOff.gameObject.activeSelf) status[pageIndex[0]].imgR1ButtonOff.gameObject.SetActive(true);
            if(status[pageIndex[0]].objArrowR != null && status[pageIndex[0]].objArrowR.gameObject.activeSelf) status[pageIndex[0]].objArrowR.gameObject.SetActive(false);
        }

        if (ic.Pad(padIndex).IsPush(L2))
        {
            if (status[pageIndex[0]].imgL2ButtonOn != null) status[pageIndex[0]].imgL2ButtonOn.enabled = true;
            if (status[pageIndex[0]].imgL2ButtonOff != null) status[pageIndex[0]].imgL2ButtonOff.enabled = false;
        }
        else
        {
            if (status[pageIndex[0]].imgL2ButtonOn != null) status[pageIndex[0]].imgL2ButtonOn.enabled = false;
            if (status[pageIndex[0]].imgL2ButtonOff != null) status[pageIndex[0]].imgL2ButtonOff.enabled = true;
        }

        if (ic.Pad(padIndex).IsPush(R2))
        {
            if (status[pageIndex[1]].imgR2ButtonOn != null) status[pageIndex[1]].imgR2ButtonOn.enabled = true;
            if (status[pageIndex[1]].imgR2ButtonOff != null) status[pageIndex[1]].imgR2ButtonOff.enabled = false;
        }
        else
        {
            if (status[pageIndex[1]].imgR2ButtonOn != null) status[pageIndex[1]].imgR2ButtonOn.enabled = false;
            if (status[pageIndex[1]].imgR2ButtonOff != null) status[pageIndex[1]].imgR2ButtonOff.enabled = true;
        }
    }
}
