/*
 * Stand-in for the Windows APIs that src imports from user32 and kernel32 (not here): each answers
 * as Windows does when there is no window and nothing to read: 0 or false, no window handle, a 1920x1080 display and the
 * US keyboard layout "00000409". Built under each file name that .NET probes for those imports.
 */
#include <stdint.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

typedef struct { int32_t left, top, right, bottom; } RECT;

EXPORT void* SetWindowLong(void* hwnd, int32_t index, int32_t value) { return 0; }
EXPORT int64_t GetWindowLong(void* hwnd, int32_t index) { return 0; }
EXPORT int32_t SetWindowPos(void* hwnd, int32_t after, int32_t x, int32_t y, int32_t cx, int32_t cy, uint32_t flags) { return 0; }
EXPORT void* GetForegroundWindow(void) { return 0; }
/* The primary display, SM_CXSCREEN (0) and SM_CYSCREEN (1): the size the engine stand-in's Screen reports. */
EXPORT int32_t GetSystemMetrics(int32_t index) { return index == 0 ? 1920 : index == 1 ? 1080 : 0; }
/* Both overloads (a value or a RECT*) come here; nothing is written. */
EXPORT int32_t SystemParametersInfo(uint32_t action, uint32_t param, void* pv, uint32_t winIni) { return 0; }
EXPORT void SetWindowText(void* hwnd, const char* text) { }
EXPORT void SetWindowTextW(void* hwnd, const char* text) { }
EXPORT int32_t IsWindowVisible(void* hwnd) { return 0; }
EXPORT int32_t IsWindowEnabled(void* hwnd) { return 0; }
EXPORT void* FindWindow(const char* cls, const char* title) { return 0; }
EXPORT int32_t EnableWindow(void* hwnd, int32_t enable) { return 0; }
EXPORT int32_t GetKeyboardLayoutName(char* klid) { strcpy(klid, "00000409"); return 1; }
EXPORT int32_t ReadProcessMemory(void* process, void* address, void* buffer, int32_t size, void** read) { *read = 0; return 0; }
EXPORT int32_t WriteProcessMemory(void* process, void* address, const void* buffer, int32_t size, void** written) { *written = 0; return 0; }
typedef struct { int32_t x, y; } POINT;
EXPORT int32_t GetCursorPos(POINT* point) { point->x = 0; point->y = 0; return 0; }
EXPORT int32_t SetCursorPos(int32_t x, int32_t y) { return 0; }
