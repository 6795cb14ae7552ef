/*
 * Counts frames and, once per second of game time, shows that count as the frame rate on an
 * optional label.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisp : MonoBehaviour {

    [SerializeField]
    public UnityEngine.UI.Text fpsLabel;
    private float frameCount = 0;

    private float fpsNextTime;

    // Use this for initialization
    void Start () {
        fpsNextTime = Time.time + 1;

    }
	
	// Update is called once per frame
	void Update () {
        frameCount++;

        if (Time.time >= fpsNextTime)
        {
            if (fpsLabel != null)
            {
                fpsLabel.text = string.Format("FPS:{0:0.}", frameCount);
            }

            frameCount = 0f;
            // Adds exactly one second, keeping the counting windows on a fixed grid from the start
            // time.
            fpsNextTime++;

        }

    }
}
