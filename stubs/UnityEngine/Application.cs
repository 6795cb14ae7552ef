// Stand-in for UnityEngine.Application, Screen and Cursor (the Unity engine is not here): paths lie
// under the working directory; there is one screen that nothing is drawn on.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Screen, cursor and application settings keep plain values that nothing acts on, and the
    /// Screen size starts at 1920 by 1080.
    /// </summary>
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }
    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }

    public static class Application
    {
        public static string dataPath { get { return Path.Combine(Directory.GetCurrentDirectory(), "Data"); } }
        public static string persistentDataPath { get { return Path.Combine(Directory.GetCurrentDirectory(), "persistent"); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static string temporaryCachePath { get { return Path.Combine(Directory.GetCurrentDirectory(), "temp"); } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get { return true; } }
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Set when the scripts ask to quit; the host ends its loop.</summary>
        public static bool quitRequested { get; private set; }

        public static void Quit() { quitRequested = true; }
        public static void Quit(int exitCode) { quitRequested = true; }
        /// <summary>
        /// OpenURL only writes the link to the log, while Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; set; }
        /// <summary>
        /// The reported refresh rate is a fixed 60 Hz and the size is the one last set, while Unity
        /// reports the display's own mode.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
        public static void SetResolution(int w, int h, bool full, int preferredRefreshRate) { SetResolution(w, h, full); }
        public static void SetResolution(int w, int h, FullScreenMode mode, int preferredRefreshRate) { SetResolution(w, h, mode); }
        public static void SetResolution(int w, int h, FullScreenMode mode) { SetResolution(w, h, mode != FullScreenMode.Windowed); }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }
}
