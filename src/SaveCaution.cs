/*
 * Hides every object in obj at Start and counts time down by each frame's scaled delta; once it
 * reaches zero, it shows them all and disables itself so the countdown stops.
 */
using UnityEngine;

public class SaveCaution : MonoBehaviour
{
    [SerializeField]
    private GameObject[] obj;
    [SerializeField]
    private float time;

    // Use this for initialization
    void Start()
    {
        for (int cnt = 0; cnt < obj.Length; cnt++)
        {
            obj[cnt].SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        time -= Time.deltaTime;
        if (time <= 0)
        {
            for (int cnt = 0; cnt < obj.Length; cnt++)
            {
                obj[cnt].SetActive(true);
            }
            this.enabled = false;
        }
    }
}
