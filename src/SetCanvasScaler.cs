/*
 * Sets the child CanvasScaler to match height on screens wider than 16:9 and width otherwise, and
 * checks the aspect again every frame.
 */
using UnityEngine;

using UnityEngine.UI;

public class SetCanvasScaler : MonoBehaviour {

    float  currentAspect ;
    CanvasScaler cs;

	void  Start (){
        currentAspect = GetAspect();
        cs = GetComponentInChildren<CanvasScaler>();
        Set();
	}

    void Set() {
        // For example, 2560x1080 gives 2.37, which is above 1.78, so height is matched.
        if ((16.0f / 9.0f) < currentAspect)
        {
            cs.matchWidthOrHeight = 1.0f;
        }
        else
        {
            cs.matchWidthOrHeight = 0.0f;
        }
            
    }

    float GetAspect() {
        float aspect = (float)Screen.width / (float)Screen.height;

        return aspect;
    }
    void Update()
    {
        float tmp = GetAspect();
        if (currentAspect != tmp) {
            currentAspect = tmp;
            Set();
        }
    }

}
