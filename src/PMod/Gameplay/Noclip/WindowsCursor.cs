/*
 * Wraps user32's GetCursorPos and SetCursorPos, which read and move the system cursor in Windows
 * screen coordinates, in pixels.
 */
using System.Runtime.InteropServices;

namespace PMod.Gameplay.Noclip {
  /// <summary>
  /// The system mouse cursor's position on the screen, through user32.
  /// </summary>
  public static class WindowsCursor {
    /// <summary>
    /// Sequential layout keeps X and then Y as two 32-bit ints, matching the Win32 POINT that the
    /// native call fills.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct CursorPoint {
      public int X;
      public int Y;
    }

    [DllImport("user32.dll", EntryPoint = "GetCursorPos")]
    private static extern bool GetCursorPosNative(out CursorPoint point);

    [DllImport("user32.dll", EntryPoint = "SetCursorPos")]
    private static extern bool SetCursorPosNative(int x, int y);

    public static CursorPoint GetCursorPos() {
      CursorPoint point;
      GetCursorPosNative(out point);
      return point;
    }

    public static void SetCursorPos(CursorPoint point) {
      SetCursorPosNative(point.X, point.Y);
    }
  }
}
