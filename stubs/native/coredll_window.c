/* Stand-in for the device's coredll.dll window calls (Windows CE), done over X11, the display that
 * Mono's Windows Forms uses here. Strings are char* (UTF-8), as the imports declare them. */
#include <stdio.h>
#include <string.h>
#include <unistd.h>
#include <X11/Xlib.h>
#include <X11/Xatom.h>
#include <X11/Xutil.h>

static Display *display;

static int ignore_error(Display *d, XErrorEvent *e) { return 0; }

static Display *open_display(void)
{
    if (!display)
        display = XOpenDisplay(NULL);
    return display;
}

static unsigned long window_property(Window w, const char *name, Atom type)
{
    Atom actual;
    int format;
    unsigned long count, after, value = 0;
    unsigned char *data = NULL;
    if (XGetWindowProperty(display, w, XInternAtom(display, name, False), 0, 1, False, type,
                           &actual, &format, &count, &after, &data) == Success && data && count == 1)
        value = *(unsigned long *)data;
    if (data)
        XFree(data);
    return value;
}

/* The top-level window (a child of the root) that holds w. */
static Window top_level(Window w)
{
    Window root, parent, *children;
    unsigned int count;
    while (w && XQueryTree(display, w, &root, &parent, &children, &count)) {
        if (children)
            XFree(children);
        if (parent == root)
            return w;
        w = parent;
    }
    return 0;
}

/* The active window where a window manager names one; where focus follows the pointer
 * (a bare X server), the top-level window under the pointer. */
void *GetForegroundWindow(void)
{
    Window root, child = 0;
    int rx, ry, x, y;
    unsigned int mask;
    if (!open_display())
        return NULL;
    root = DefaultRootWindow(display);
    XErrorHandler old = XSetErrorHandler(ignore_error);
    child = window_property(root, "_NET_ACTIVE_WINDOW", XA_WINDOW);
    if (!child)
        XQueryPointer(display, root, &root, &child, &rx, &ry, &x, &y, &mask);
    XSync(display, False);
    XSetErrorHandler(old);
    return (void *)child;
}

static int copy_out(const char *text, char *buffer, int size)
{
    if (size <= 0)
        return 0;
    snprintf(buffer, size, "%s", text ? text : "");
    return strlen(buffer);
}

int GetWindowText(void *hwnd, char *buffer, int size)
{
    char *name = NULL;
    int length;
    if (!open_display())
        return copy_out(NULL, buffer, size);
    XErrorHandler old = XSetErrorHandler(ignore_error);
    XFetchName(display, (Window)hwnd, &name);
    XSync(display, False);
    XSetErrorHandler(old);
    length = copy_out(name, buffer, size);
    if (name)
        XFree(name);
    return length;
}

int GetClassName(void *hwnd, char *buffer, int size)
{
    XClassHint hint = { NULL, NULL };
    int length;
    if (!open_display())
        return copy_out(NULL, buffer, size);
    XErrorHandler old = XSetErrorHandler(ignore_error);
    XGetClassHint(display, (Window)hwnd, &hint);
    XSync(display, False);
    XSetErrorHandler(old);
    length = copy_out(hint.res_class, buffer, size);
    if (hint.res_name)
        XFree(hint.res_name);
    if (hint.res_class)
        XFree(hint.res_class);
    return length;
}

int GetWindowThreadProcessId(void *hwnd, int *process_id)
{
    *process_id = 0;
    if (!open_display())
        return 0;
    XErrorHandler old = XSetErrorHandler(ignore_error);
    *process_id = (int)window_property((Window)hwnd, "_NET_WM_PID", XA_CARDINAL);
    XSync(display, False);
    XSetErrorHandler(old);
    return 0;
}

/* 6 (SW_MINIMIZE) iconifies the top-level window that holds hwnd. */
int ShowWindow(void *hwnd, int command)
{
    Window top;
    if (command != 6 || !open_display())
        return 0;
    XErrorHandler old = XSetErrorHandler(ignore_error);
    top = top_level((Window)hwnd);
    if (top)
        XIconifyWindow(display, top, DefaultScreen(display));
    XSync(display, False);
    XSetErrorHandler(old);
    return 1;
}

/* The executable's path of the process whose id is given. */
int GetModuleFileName(void *process, char *buffer, int size)
{
    char link[64];
    ssize_t length;
    if (size <= 0)
        return 0;
    snprintf(link, sizeof link, "/proc/%ld/exe", (long)process);
    length = readlink(link, buffer, size - 1);
    if (length < 0)
        length = 0;
    buffer[length] = '\0';
    return (int)length;
}
