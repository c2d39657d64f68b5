/*
 * Stand-in for Windows' user32.dll, the window manager, so that LorsaLio runs off Windows.
 * Mono's Windows Forms doesn't go through user32, so nothing sends messages to the window
 * procedures that LorsaLio hooks: this stand-in keeps each window's procedure as
 * SetWindowLongPtrW sets it, and SendMessageW calls it, which is how UIA's WM_GETOBJECT
 * reaches the hook here. It keeps no window tree. Built as libuser32.so ("user32.dll")
 * and libUser32.so ("User32").
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

#define GWLP_WNDPROC (-4)

typedef intptr_t (*WNDPROC)(intptr_t hwnd, int msg, intptr_t wParam, intptr_t lParam);

struct window
{
    intptr_t hwnd;
    intptr_t proc;
};

static struct window *s_windows;
static size_t s_count, s_capacity;

static struct window *find_window(intptr_t hwnd)
{
    for (size_t i = 0; i < s_count; i++)
        if (s_windows[i].hwnd == hwnd)
            return &s_windows[i];
    return NULL;
}

intptr_t SetWindowLongPtrW(intptr_t hwnd, int index, intptr_t value)
{
    if (index != GWLP_WNDPROC)
        return 0;
    struct window *window = find_window(hwnd);
    if (window == NULL)
    {
        if (s_count == s_capacity)
        {
            size_t capacity = s_capacity ? s_capacity * 2 : 16;
            struct window *windows = realloc(s_windows, capacity * sizeof *windows);
            if (windows == NULL)
                return 0;
            s_windows = windows;
            s_capacity = capacity;
        }
        window = &s_windows[s_count++];
        window->hwnd = hwnd;
        window->proc = 0;
    }
    intptr_t old = window->proc;
    window->proc = value;
    return old;
}

intptr_t CallWindowProcW(intptr_t proc, intptr_t hwnd, int msg, intptr_t wParam, intptr_t lParam)
{
    return proc ? ((WNDPROC)proc)(hwnd, msg, wParam, lParam) : 0;
}

intptr_t SendMessageW(intptr_t hwnd, unsigned int msg, intptr_t wParam, intptr_t lParam)
{
    struct window *window = find_window(hwnd);
    return window ? CallWindowProcW(window->proc, hwnd, (int)msg, wParam, lParam) : 0;
}

void NotifyWinEvent(unsigned int event, intptr_t hwnd, int idObject, int idChild)
{
    printf("NotifyWinEvent: event 0x%X, hwnd 0x%lX, object %d, child %d\n", event, (long)hwnd, idObject, idChild);
    fflush(stdout);
}

intptr_t GetParent(intptr_t hwnd)
{
    (void)hwnd;
    return 0;
}
