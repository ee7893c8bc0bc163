/* Stand-in for the device's gesture engine WAGIF.dll (Windows Mobile 6.5): this machine has no touch panel. */
int InitTouchRouting(void *hwnd, void *hwndMsg, unsigned int ownerDrawMsg, unsigned int stateNotifyMsg)
{
    return 1;
}
