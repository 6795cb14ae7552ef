/*
 * Declares an empty class that has no fields or methods of its own.
 */
using PMod.Routes;
using UnityEngine;

namespace PMod.Renderer {
    class FixedTextRenderer
    {
    }
}
