/*
 * Owner-drawn vertical list control for Windows CE that keeps an item-based scroll position in
 * step with the native vertical scrollbar and with gesture-driven kinetic scrolling. A hidden
 * MsgInterceptWindow receives the animation, animation-status and scroll messages and raises
 * events. The handlers here turn pixel offsets or scrollbar codes into an item index through
 * SetNearestScrollPos, which clamps the index and pushes it to the scrollbar. The shared state is
 * scrollPos (first item index), drawPos (pixel offset) and largeChange/maxScroll, which
 * ReinitScrollBar derives from client height, item height and item count. Painting is not done
 * here: derived types get the protected Buffer, ItemHeight and DrawCount.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

using Microsoft.WindowsCE.Forms;
using Microsoft.WelcomeCenter;

using System.Runtime.InteropServices;

namespace Microsoft.WelcomeCenter
{
    public class OwnerDrawnList : ScrollableControl
    {
        #region Page scroll Dll imports & private declarations

        [DllImport("coredll.dll")]
        protected static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

        /// <summary>
        /// SIF_* flags select which SCROLLINFO fields SetScrollInfo reads; this control only ever
        /// combines RANGE, PAGE and POS.
        /// </summary>
        private const int SIF_RANGE = 0x0001;
        private const int SIF_PAGE = 0x0002;
        private const int SIF_POS = 0x0004;
        private const int SIF_DISABLENOSCROLL = 0x0008;
        private const int SIF_TRACKPOS = 0x0010;
        private const int SIF_ALL = (SIF_RANGE | SIF_PAGE | SIF_POS | SIF_TRACKPOS);
        private const int SB_HORZ = 0;
        private const int SB_VERT = 1;
        private const int SB_CTL = 2;
        private const int SB_BOTH = 3;
        /// <summary>
        /// Scrollbar request codes, read from the low word of a WM_VSCROLL WParam in
        /// MsgWnd_ScrollMsgEvent.
        /// </summary>
        private const int SB_LINEUP = 0;
        private const int SB_LINELEFT = 0;
        private const int SB_LINEDOWN = 1;
        private const int SB_LINERIGHT = 1;
        private const int SB_PAGEUP = 2;
        private const int SB_PAGELEFT = 2;
        private const int SB_PAGEDOWN = 3;
        private const int SB_PAGERIGHT = 3;
        private const int SB_THUMBPOSITION = 4;
        private const int SB_THUMBTRACK = 5;
        private const int SB_TOP = 6;
        private const int SB_LEFT = 6;
        private const int SB_BOTTOM = 7;
        private const int SB_RIGHT = 7;
        private const int SB_ENDSCROLL = 8;

        [DllImport("Coredll.dll")]
        private static extern int SetScrollInfo(IntPtr hwnd, int fnBar, ref SCROLLINFO lpsi, bool fRedraw);

        /// <summary>
        /// Field order and sizes must match the native SCROLLINFO layout, and cbSize must be set to
        /// the marshalled size before each call.
        /// </summary>
        private struct SCROLLINFO
        {
            public UInt32 cbSize;
            public UInt32 fMask;
            public Int32 nMin;
            public Int32 nMax;
            public UInt32 nPage;
            public Int32 nPos;
            public Int32 nTrackPos;
        }

        #endregion

        #region Animation Dll imports & private declarations

        private const int WAGIF_OWNERANIMATE = 0x00000001;
        private const int WAGIF_VSCROLLABLE = 0x00000002;
        private const int WAGIF_HSCROLLABLE = 0x00000004;
        private const int WAGIF_LOCKAXES = 0x00000008;
        private const int WAGIF_IGNOREPAN = 0x00000010;
        private const int WAGIF_IGNORESCROLL = 0x00000020;

        private const int AMI_ANIMATION_SCROLL = 0;
        private const int WAG_STATUS_ANIMATION_START = 0;
        private const int WAG_STATUS_ANIMATION_END = 1;
        private const int WAG_STATUS_ANIMATION_CHANGE = 2;
        private const int WAG_STATUS_EXTRAINFO_FINISHED = 0;
        private const int WAG_STATUS_EXTRAINFO_CONTINUOUS = 1;
        private const int WAG_STATUS_EXTRAINFO_DISCRETE = 2;
        private const int WAG_STATUS_EXTRAINFO_INTERRUPTED = 3;

        /// <summary>
        /// Passed to SetWindowAutoGesture by reference, so the field order and types must match the
        /// native structure.
        /// </summary>
        struct AutoGestureInfo
        {
            public int cbSize;
            public int dwFlags;
            public uint nOwnerAnimateMessage;
            public uint nAnimateStatusMessage;
            public IntPtr hExtentBrush;
            public uint nItemHeight;
            public uint nItemWidth;
            public byte bHorizontalExtent;
            public byte bVerticalExtent;
        }

        /// <summary>
        /// Filled by GetAnimateMessageInfo; nVPixelPosition is the vertical pixel offset that the
        /// owner-animate handler uses as drawPos.
        /// </summary>
        struct AnimateMessageInfo
        {
            public int cbSize;
            public int dwAnimationID;
            public int nVPixelPosition;
            public int nHPixelPosition;
        }

        [DllImport("Coredll.dll")]
        private static extern bool SetWindowAutoGesture(IntPtr hWnd, ref AutoGestureInfo agi);

        [DllImport("Coredll.dll")]
        private static extern bool GetAnimateMessageInfo(IntPtr hWnd, IntPtr wParam, IntPtr lParam, ref AnimateMessageInfo ami);

        [DllImport("WAGIF.dll")]
        private static extern bool InitTouchRouting(IntPtr hWnd, IntPtr hWndMsg, uint nOwnerDrawMsg, uint nStateNotifyMsg);
        #endregion
        #region Theme Dll imports & private declarations

        public enum THEMEPRIMITIVETYPE
        {
            ThemePrimitive_Invalid = -1,

            ThemePrimitive_Bubble_Border,
            ThemePrimitive_Bubble_Title,

            ThemePrimitive_ListView_Selector,

            ThemePrimitive_Menu_Border,
            ThemePrimitive_Menu_UpArrowBackground,
            ThemePrimitive_Menu_UpArrow,
            ThemePrimitive_Menu_UpArrowDisabled,
            ThemePrimitive_Menu_DownArrowBackground,
            ThemePrimitive_Menu_DownArrow,
            ThemePrimitive_Menu_DownArrowDisabled,
            ThemePrimitive_Menu_Selector,

            ThemePrimitive_MessageBox_Border,
            ThemePrimitive_MessageBox_Caption,

            ThemePrimitive_ScrollBar_Vertical_Track,
            ThemePrimitive_ScrollBar_Vertical_Thumb,
            ThemePrimitive_ScrollBar_Vertical_UpArrowButton,
            ThemePrimitive_ScrollBar_Vertical_UpArrowButtonSelected,
            ThemePrimitive_ScrollBar_Vertical_UpArrowButtonDisabled,
            ThemePrimitive_ScrollBar_Vertical_DownArrowButton,
            ThemePrimitive_ScrollBar_Vertical_DownArrowButtonSelected,
            ThemePrimitive_ScrollBar_Vertical_DownArrowButtonDisabled,

            ThemePrimitive_ScrollBar_Horizontal_Track,
            ThemePrimitive_ScrollBar_Horizontal_Thumb,
            ThemePrimitive_ScrollBar_Horizontal_LeftArrowButton,
            ThemePrimitive_ScrollBar_Horizontal_LeftArrowButtonSelected,
            ThemePrimitive_ScrollBar_Horizontal_LeftArrowButtonDisabled,
            ThemePrimitive_ScrollBar_Horizontal_RightArrowButton,
            ThemePrimitive_ScrollBar_Horizontal_RightArrowButtonSelected,
            ThemePrimitive_ScrollBar_Horizontal_RightArrowButtonDisabled,

            ThemePrimitive_SoftKeyBar_Background,
            ThemePrimitive_SoftKeyBar_SoftKeyHighlight,
            ThemePrimitive_SoftKeyBar_SipHighlight,

            ThemePrimitive_TabView_Edge,
            ThemePrimitive_TabView_Edge_Shadow,

            ThemePrimitive_TaskBar_Background,
            ThemePrimitive_TaskBar_Highlight,

            ThemePrimitive_Toast_Border,
            ThemePrimitive_Toast_Title,
            ThemePrimitive_Toast_LeftArrowSpinner,
            ThemePrimitive_Toast_RightArrowSpinner,

            ThemePrimitive_UpDownControl_LeftArrowButton,
            ThemePrimitive_UpDownControl_LeftArrowButtonSelected,
            ThemePrimitive_UpDownControl_RightArrowButton,
            ThemePrimitive_UpDownControl_RightArrowButtonSelected,
            ThemePrimitive_UpDownControl_UpArrowButton,
            ThemePrimitive_UpDownControl_UpArrowButtonSelected,
            ThemePrimitive_UpDownControl_DownArrowButton,
            ThemePrimitive_UpDownControl_DownArrowButtonSelected,

            ThemePrimitive_PushButton_Normal,
            ThemePrimitive_PushButton_Focus,
            ThemePrimitive_PushButton_Disabled,
            ThemePrimitive_PushButton_Pushed,

            ThemePrimitive_Count,
        };

        public struct RECT
        {
            public Int32 left;
            public Int32 top;
            public Int32 right;
            public Int32 bottom;
        };

        [DllImport("Coredll.dll", EntryPoint = "#2718")]
        public static extern int DrawThemePrimitive(THEMEPRIMITIVETYPE tpt, IntPtr hdc, ref RECT rc);

        [DllImport("Coredll.dll", EntryPoint = "#2719")]
        public static extern bool ThemePrimitiveExists(THEMEPRIMITIVETYPE tpt);
        #endregion

        /// <summary>
        /// Starts at 1 so that the item-height divisions have a nonzero divisor before a derived
        /// type sets ItemHeight.
        /// </summary>
        private int itemHeight = 1;
        private int selectedIndex;
        private int largeChange;
        private int maxScroll;
        private int scrollPos;
        /// <summary>
        /// Pixel offset of the list top. It can lie between item boundaries during animation, while
        /// scrollPos is always a whole item index.
        /// </summary>
        private int drawPos;
        /// <summary>
        /// Set by animation-status messages; while true, scrollbar messages are ignored so they
        /// don't fight the gesture animation.
        /// </summary>
        private bool inAnimation;
        private ImageList imageList;
        private Bitmap buffer;
        private List<ListItem> items;
        private MsgInterceptWindow MsgWnd;

        /// <summary>
        /// MsgWnd must exist before InitTouchRedirect, because that method does nothing while
        /// MsgWnd is null.
        /// </summary>
        public OwnerDrawnList()
        {
            MsgWnd = new MsgInterceptWindow();
            MsgWnd.OwnerAnimateMsgEvent += new EventHandler<MessageEventArgs>(MsgWnd_OwnerAnimateMsgEvent);
            MsgWnd.ScrollMsgEvent += new EventHandler<MessageEventArgs>(MsgWnd_ScrollMsgEvent);
            MsgWnd.StatusMsgEvent += new EventHandler<MessageEventArgs>(MsgWnd_StatusMsgEvent);

            items = new List<ListItem>();
            InitTouchRedirect();
        }

        /// <summary>
        /// LParam carries the status: start or change marks the list as animating, end clears the
        /// flag, and other values leave it unchanged.
        /// </summary>
        private void MsgWnd_StatusMsgEvent(object sender, MessageEventArgs e)
        {
            Message m = e.Msg;
            switch ((int)m.LParam)
            {
                case WAG_STATUS_ANIMATION_START:
                case WAG_STATUS_ANIMATION_CHANGE:
                    inAnimation = true;
                    break;
                case WAG_STATUS_ANIMATION_END:
                    inAnimation = false;
                    break;
            }

        }

        /// <summary>
        /// Only vertical scroll messages act. The low word of WParam is the request code and the
        /// high word is the thumb position; for example, WParam 0x00050005 is SB_THUMBTRACK to item
        /// 5. Unknown codes leave newPos equal to scrollPos, so nothing happens. The ScrollPos
        /// setter clamps the result.
        /// </summary>
        private void MsgWnd_ScrollMsgEvent(object sender, MessageEventArgs e)
        {
            if (inAnimation)
                return;

            int newPos;

            if(e.Msg.Msg == MsgInterceptWindow.WM_VSCROLL)
            {
                newPos = scrollPos;

                switch (0xffff & (int)(e.Msg.WParam))
                {
                    case SB_LINEUP:
                        newPos--;
                        break;
                    case SB_LINEDOWN:
                        newPos++;
                        break;
                    case SB_PAGEUP:
                        newPos -= largeChange;
                        break;
                    case SB_PAGEDOWN:
                        newPos += largeChange;
                        break;
                    case SB_TOP:
                        newPos = 0;
                        break;
                    case SB_BOTTOM:
                        newPos = maxScroll;
                        break;
                    case SB_THUMBPOSITION:
                    case SB_THUMBTRACK:
                        newPos = (int)e.Msg.WParam >> 16;
                        break;
                }

                if (newPos != scrollPos)
                    ScrollPos = newPos;
            }
        }

        /// <summary>
        /// Animation ID 0 (AMI_ANIMATION_SCROLL) gives a pixel position. drawPos keeps it exactly,
        /// for smooth drawing, while the scroll index snaps down; for example, pixel 130 with
        /// itemHeight 40 gives item 3.
        /// </summary>
        void MsgWnd_OwnerAnimateMsgEvent(object sender, MessageEventArgs e)
        {
            AnimateMessageInfo ami = new AnimateMessageInfo();
            ami.cbSize = System.Runtime.InteropServices.Marshal.SizeOf(ami);

            bool ret = GetAnimateMessageInfo(this.Handle, e.Msg.WParam, e.Msg.LParam, ref ami);

            if (ret == true && ami.dwAnimationID == 0)
            {
                drawPos = ami.nVPixelPosition;
                SetNearestScrollPos(drawPos / itemHeight);
                this.Refresh();
            }
        }

        #region Properties

        public bool Animating { get { return inAnimation; } }

        private class SelectionArgs : EventArgs
        {
            public int index;

            public SelectionArgs(int i)
            {
                index = i;
            }
        }

        public int LargeChange { get { return largeChange; } }

        public int DrawingPos { get { return drawPos; } }

        public int MaxPos
        {
            get { return maxScroll; }
            set
            {
                if (maxScroll != value)
                {
                    maxScroll = value;
                    UpdateScrollBar();
                }
            }
        }

        /// <summary>
        /// The setter clamps through SetNearestScrollPos, then aligns drawPos to the item boundary
        /// and repaints only when drawPos actually moves.
        /// </summary>
        public int ScrollPos
        {
            get { return scrollPos; }
            set
            {
                SetNearestScrollPos(value);

                if (drawPos != scrollPos * itemHeight)
                {
                    drawPos = scrollPos * itemHeight;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Clamps to the range 0 to maxScroll-(largeChange-1), so a full page stays visible. For
        /// example, with 20 items and 8 visible rows the limit is 19-7=12, and 15 becomes 12. With
        /// no items both values are 0 and -1, so the limit is 0. The native scrollbar is only
        /// updated when the index changes, and only its position field is sent.
        /// </summary>
        private void SetNearestScrollPos(int value)
        {
            int newScrollPos = Math.Min(Math.Max(value, 0), maxScroll - (largeChange - 1));

            if (newScrollPos != scrollPos)
            {
                scrollPos = newScrollPos;
                SCROLLINFO scrInfo = new SCROLLINFO();
                scrInfo.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(scrInfo);
                scrInfo.fMask = SIF_POS;
                scrInfo.nPos = scrollPos;

                SetScrollInfo(this.Handle, SB_VERT, ref scrInfo, true);
            }
        }

        /// <summary>
        /// Derived from drawPos rather than scrollPos, so it follows the animated pixel offset; the
        /// result is clamped to the range 0 to maxScroll.
        /// </summary>
        public int TopItem { get { return Math.Min(Math.Max(drawPos / itemHeight, 0), maxScroll); } }

        public List<ListItem> Items { get { return items; } }

        /// <summary>
        /// Created empty on first read, so callers never get null unless they assign null
        /// themselves.
        /// </summary>
        public ImageList Images
        {
            get
            {
                if (imageList == null)
                    imageList = new ImageList();

                return imageList;
            }
            set { imageList = value; }
        }

        /// <summary>
        /// Created lazily at the control's current size; OnResize replaces it so the size stays
        /// matched.
        /// </summary>
        protected Bitmap Buffer
        {
            get
            {
                if (buffer == null)
                    CreateBuffer();

                return buffer;
            }
        }

        /// <summary>
        /// Out-of-range values are ignored without raising the event, while setting the same valid
        /// index raises SelectedIndexChanged again.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value > -1 && value < Items.Count)
                {
                    selectedIndex = value;
                    OnSelectedIndexChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Indexes Items directly, so an empty list throws here.
        /// </summary>
        public ListItem SelectedItem { get { return Items[selectedIndex]; } }

        /// <summary>
        /// Negative heights are clamped to 0. Any change recomputes page size and gesture settings.
        /// </summary>
        protected int ItemHeight
        {
            get { return itemHeight; }
            set
            {
                itemHeight = Math.Max(value, 0);
                ReinitScrollBar();
            }
        }

        /// <summary>
        /// Returns the top item and the index one past the last drawn item; for example, 12 and 20
        /// for 8 rows starting at item 12.
        /// </summary>
        public int[] VisibleItems
        {
            get
            {
                int[] range = new int[2];
                range[0] = TopItem;
                range[1] = TopItem + DrawCount;
                return range;
            }
        }

        /// <summary>
        /// This is usually the page size, but near the end it is the count from ScrollPos to MaxPos
        /// inclusive. For example, MaxPos 19, ScrollPos 12 and page 8 give 19-12+1 = 8.
        /// </summary>
        protected int DrawCount
        {
            get
            {
                if (ScrollPos + largeChange > MaxPos)
                    return MaxPos - ScrollPos + 1;
                else
                    return largeChange;
            }
        }
        #endregion

        private void CreateBuffer()
        {
            buffer = new Bitmap(this.Width, this.Height);
        }

        /// <summary>
        /// If the item is above the top, it becomes the first row; if it is below the last row, it
        /// becomes the last row. For example, top 0, 8 rows, height 40 and index 9 give drawPos
        /// (9-7)*40 = 80 and ScrollPos 2. drawPos is already aligned before ScrollPos is set, so
        /// the setter may not repaint; the Refresh below always does. The method returns true only
        /// when it had to scroll.
        /// </summary>
        public bool EnsureVisible(int index)
        {
            bool retVal = false;

            if (index < TopItem)
            {
                drawPos = index * itemHeight;
                retVal = true;
            }
            else if (index > (TopItem + (DrawCount - 1)))
            {
                drawPos = (index - (DrawCount - 1)) * itemHeight;
                retVal = true;
            }

            if (retVal)
                ScrollPos = Math.Max(0, drawPos / itemHeight);

            this.Refresh();

            return retVal;
        }

        /// <summary>
        /// Down stops at MaxPos (the last index), and Up stops at 0. The increment goes through the
        /// SelectedIndex setter, which raises the event before the list scrolls to the new item.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Down:
                    if (SelectedIndex < MaxPos)
                        EnsureVisible(++SelectedIndex);
                    break;
                case Keys.Up:
                    if (SelectedIndex > 0)
                        EnsureVisible(--SelectedIndex);
                    break;
            }

            base.OnKeyDown(e);
        }

        #region Events

        public event EventHandler SelectedIndexChanged;

        protected virtual void OnSelectedIndexChanged(EventArgs e)
        {
            if (SelectedIndexChanged != null)
                SelectedIndexChanged(this, e);
        }

        #endregion

        /// <summary>
        /// The old bitmap is disposed before a new one sized to the control is made, and then the
        /// page size is recomputed for the new height.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (buffer != null)
                buffer.Dispose();

            CreateBuffer();

            ReinitScrollBar();
        }

        /// <summary>
        /// Page size is the number of whole rows that fit, capped at the item count; for example,
        /// height 320 and itemHeight 40 give 8. It also registers vertical owner-animated gestures,
        /// so pixel positions arrive as WM_OWNERANIMATE and status as WM_STATUSMSG. The method ends
        /// by pushing range, page and position to the scrollbar.
        /// </summary>
        protected void ReinitScrollBar()
        {
            int visibleCount = this.ClientSize.Height / ItemHeight;

            if (Items.Count > visibleCount)
                largeChange = visibleCount;
            else
                largeChange = Items.Count;

            maxScroll = Items.Count - 1;

            AutoGestureInfo agi = new AutoGestureInfo();
            agi.cbSize = System.Runtime.InteropServices.Marshal.SizeOf(agi);
            agi.dwFlags = WAGIF_VSCROLLABLE | WAGIF_OWNERANIMATE;
            agi.bVerticalExtent = 100;
            agi.nItemHeight = (uint)itemHeight;
            agi.nOwnerAnimateMessage = MsgInterceptWindow.WM_OWNERANIMATE;
            agi.nAnimateStatusMessage = MsgInterceptWindow.WM_STATUSMSG;
            SetWindowAutoGesture(this.Handle, ref agi);

            UpdateScrollBar();
        }

        /// <summary>
        /// Sends the whole scrollbar state: range 0 to maxScroll, the page from DrawCount and the
        /// current position.
        /// </summary>
        private void UpdateScrollBar()
        {
            SCROLLINFO scrInfo = new SCROLLINFO();
            scrInfo.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(scrInfo);
            scrInfo.fMask = SIF_RANGE | SIF_PAGE | SIF_POS;
            scrInfo.nMax = maxScroll;
            scrInfo.nMin = 0;
            scrInfo.nPos = ScrollPos;
            scrInfo.nPage = (uint)DrawCount;

            SetScrollInfo(this.Handle, SB_VERT, ref scrInfo, true);
        }

        #region Overridden methods
        /// <summary>
        /// Runs the routing setup again for a new native handle, since the routing and gesture
        /// settings are tied to the handle.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            InitTouchRedirect();
            base.OnHandleCreated(e);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Routes this window's gesture messages to MsgWnd's hidden window, using the two custom
        /// message IDs that its WndProc turns into events. It then reapplies the scrollbar and
        /// gesture settings.
        /// </summary>
        private void InitTouchRedirect()
        {
            if (MsgWnd != null)
            {
                InitTouchRouting(this.Handle, MsgWnd.Hwnd, MsgInterceptWindow.WM_OWNERANIMATE, MsgInterceptWindow.WM_STATUSMSG);
                ReinitScrollBar();
            }
        }

        #endregion
    }
}
