// Stand-in for the Standard Assets image effect BlurOptimized (not here): a camera effect that keeps
// its settings and blurs nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : MonoBehaviour
    {
    }
}
