/*
 * Sets the camera viewport in Awake so the picture keeps an AspectX:AspectY shape, adding bars top
 * and bottom or left and right.
 */
using UnityEngine;

public class CameraAspectFixed : MonoBehaviour
{
    [SerializeField] public float AspectX = 16f;
    [SerializeField] public float AspectY = 9f;

    void Awake()
    {
        Camera camera = GetComponent<Camera>();
        Rect rect = camera.rect = Calc(this.AspectX,this.AspectY);
    }

    Rect Calc(float width,float height)
    {
        float t_Aspec = width / height;
        float t_ScreenAspect = ((float)Screen.width) / ((float)Screen.height);
        float t_fRate = t_ScreenAspect / t_Aspec;
        Rect t_Result = new Rect(0f,0f,1f,1f);

        // With 16:9 on a 4:3 screen, the rate is 1.333 / 1.778 = 0.75, so height is 0.75 and y is
        // 0.125. On a 21:9 screen the rate is 1.3125, so width is 0.762 and x is 0.119.
        if(1f > t_fRate)
        {
            t_Result.x = 0f;
            t_Result.y = (1f - t_fRate) / 2f;
            t_Result.width = 1f;
            t_Result.height = t_fRate;
        }
        else{
            var t_fRate_Y = 1f / t_fRate;

            t_Result.x = (1f - t_fRate_Y) / 2f;
            t_Result.y = 0f;
            t_Result.width = t_fRate_Y;
            t_Result.height = 1.0f;
        }
        return t_Result;
    }
}
