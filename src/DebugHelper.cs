/*
 * Static debug aids: an editor-only assertion and wireframe markers drawn with
 * UnityEngine.Debug.DrawLine, which DrawDirectionalArrow builds from DrawLine and DrawSphere.
 */
using System.Diagnostics;
using UnityEngine;

/** デバッグ用ヘルパークラス */
public class DebugHelper : MonoBehaviour
{
    private static bool mEnableAsserts = true;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Conditional: calls, including evaluation of their arguments, are removed wherever
    /// UNITY_EDITOR is not defined.
    /// </summary>
    [Conditional("UNITY_EDITOR")]
    public static void Assert(bool condition, string assertInfo)
    {
        if (!condition)
        {
            // On failure it logs and pauses the editor when asserts are enabled, then throws in
            // every case.
            if (mEnableAsserts && Application.isEditor)
            {
                UnityEngine.Debug.LogError("Assert: If you require a callstack for this assert, open Mono, attach to process and add a break point at line 36 (throw new Exception(assertInfo);)");
                UnityEngine.Debug.Break();
            }

            throw new System.Exception(assertInfo);
        }
    }

    public static void DrawSphere(
        Vector3 centre,
        float radius,
        Color colour)
    {
        // Draws 11 segments: a diamond in the XY plane, one in the ZY plane and the three axis
        // diameters, not a true sphere.
        var vec3Radius = new Vector3(radius, 0, 0);
        var vec3RadiusY = new Vector3(0, radius, 0);
        var vec3RadiusZ = new Vector3(0, 0, radius);

        DrawLine(centre + vec3Radius, centre + vec3RadiusY, colour);
        DrawLine(centre + vec3RadiusY, centre - vec3Radius, colour);
        DrawLine(centre - vec3Radius, centre - vec3RadiusY, colour);
        DrawLine(centre - vec3RadiusY, centre + vec3Radius, colour);

        DrawLine(centre + vec3RadiusZ, centre + vec3RadiusY, colour);
        DrawLine(centre + vec3RadiusY, centre - vec3RadiusZ, colour);
        DrawLine(centre - vec3RadiusZ, centre - vec3RadiusY, colour);
        DrawLine(centre - vec3RadiusY, centre + vec3RadiusZ, colour);

        DrawLine(centre + vec3Radius, centre - vec3Radius, colour);
        DrawLine(centre + vec3RadiusY, centre - vec3RadiusY, colour);
        DrawLine(centre + vec3RadiusZ, centre - vec3RadiusZ, colour);

    }

    public static void DrawLine(
        Vector3 start,
        Vector3 end,
        Color colour)
    {
        // Visible in the Scene view, or the Game view with gizmos on, for a single frame.
        UnityEngine.Debug.DrawLine(start, end, colour);
    }

    public static void DrawDirectionalArrow(
        Vector3 start,
        Vector3 end,
        float arrowSize,
        Color colour)
    {
        DrawLine(start, end, colour);
        // The end marker's radius is arrowSize, e.g. 0.1 draws arms 0.1 long from the tip.
        DrawSphere(end, arrowSize, colour);
    }
};
