/*
 * Maps pad buttons to actions set in the inspector. Each frame, the first entry whose key went
 * down on pad 0 toggles its two objects and sets the global language. It then either loads a scene
 * or starts a mission and its lecture. The singletons are fetched in Start, which runs before the
 * first Update.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ImageSelectController : MonoBehaviour
{
    [Serializable]
    class InputState
    {
        [SerializeField]
        public DefineEnum.GAMEINFO_MIS missionNo;
        [SerializeField]
        public MyGame.InputStatus.KeyMap map;
        [SerializeField]
        public GameObject enableObject;
        [SerializeField]
        public GameObject disableObject;
        [SerializeField]
        public string changeScene;
        [SerializeField]
        public DefineEnum.LANGUAGE language;
    }

    [SerializeField]
    List<InputState> state = new List<InputState>();

    InputState[] stateList;

    MyGame.InputController input;
    GlobalWork gWork;

    // Use this for initialization
    void Start()
    {
        gWork = GlobalWork.Instance;
        input = MyGame.InputController.Instance;
    }

    // Update is called once per frame
    void Update()
    {
        // List order sets priority when several keys go down in the same frame.
        foreach(InputState instate in state)
        {
            if (input.Pad(0).IsDown(instate.map))
            {
                if(null != instate.enableObject)
                instate.enableObject.SetActive(true);

                if (null != instate.disableObject)
                instate.disableObject.SetActive(false);

                gWork.language = instate.language;

                // A scene name wins over the mission; an entry with no scene and a missionNo of 0
                // only toggles objects and sets the language.
                if (!instate.changeScene.Equals(string.Empty))
                {
                    SceneManager.LoadScene(instate.changeScene);
                }
                else if(0 != (int)instate.missionNo)
                {
                    gWork.playMission = instate.missionNo;
                    // The mission is set before loading so that LoadMissionData reads the new
                    // value.
                    gWork.LoadMissionData();

                    // This hides the grandparent object, so the controller must sit at least two
                    // levels deep.
                    this.gameObject.transform.parent.parent.gameObject.SetActive(false);
                    SelectManager sm = GameObject.FindObjectOfType<SelectManager>();
                    sm.gTj_InitLecture();
                }

                // The loop stops after the first match, so at most one entry acts per frame.
                break;
            }
        }
    }
}
