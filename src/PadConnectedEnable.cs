/*
 * Each frame shows obj[i] while pad i reports not connected and hides it once connected, calling
 * SetActive only when the state changes.
 */
using UnityEngine;
using MyGame;

public class PadConnectedEnable : MonoBehaviour
{
    [SerializeField]
    private GameObject[] obj;
    // Start is called before the first frame update
    void Start()
    {
        // With no objects assigned the component disables itself, so Update no longer runs.
        if(obj==null||obj.Length==0)
        {
            enabled = false;
            return;
        }
    }

    private void OnEnable()
    {
        Set();
    }
    void Set()
    {
        for(int i=0;i<obj.Length;++i)
        {
            if(!SingletonMonoBehaviour<InputController>.Instance.IsConnect(i))
            {
                
                if (!obj[i].activeSelf)
                {
                    obj[i].SetActive(true);
                }
            }
            else
            {
                if (obj[i].activeSelf)
                {
                    obj[i].SetActive(false);
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        Set();
    }
}
