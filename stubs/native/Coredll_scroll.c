/* Stand-in for the device's Coredll.dll scroll bar and gesture engine calls (Windows Mobile 6.5). */
typedef struct {
    unsigned int cbSize, fMask;
    int nMin, nMax;
    unsigned int nPage;
    int nPos, nTrackPos;
} SCROLLINFO;

typedef struct {
    int cbSize, dwAnimationID, nVPixelPosition, nHPixelPosition;
} AnimateMessageInfo;

int SetScrollInfo(void *hwnd, int bar, SCROLLINFO *info, int redraw)
{
    return info->nPos;
}

int SetWindowAutoGesture(void *hwnd, void *info)
{
    return 1;
}

/* An animate message of the scroll animation: vertical pixel position in lParam, horizontal in wParam. */
int GetAnimateMessageInfo(void *hwnd, void *wParam, void *lParam, AnimateMessageInfo *info)
{
    info->dwAnimationID = 0;
    info->nVPixelPosition = (int)(long)lParam;
    info->nHPixelPosition = (int)(long)wParam;
    return 1;
}
