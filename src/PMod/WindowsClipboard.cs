using UnityEngine;

namespace PMod
{
    /// <summary>
    /// The system clipboard, through Unity's copy buffer.
    /// </summary>
    public static class WindowsClipboard
    {
        public static void SetText(string text)
        {
            GUIUtility.systemCopyBuffer = text;
        }
    }
}
