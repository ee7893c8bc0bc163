// Stand-in for the .NET Compact Framework's Microsoft.WindowsCE.Forms.MessageWindow (no registry serves it):
// a hidden window whose messages reach WndProc; SendMessage hands a message to the window its HWnd names,
// as the device's message loop does.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class MessageWindow
    {
        private static readonly Dictionary<IntPtr, MessageWindow> windows = new Dictionary<IntPtr, MessageWindow>();
        private readonly HiddenWindow window;

        public MessageWindow()
        {
            window = new HiddenWindow(this);
            CreateParams hidden = new CreateParams();
            hidden.Caption = string.Empty;
            window.CreateHandle(hidden);
            windows[window.Handle] = this;
        }

        public IntPtr Hwnd
        {
            get { return window.Handle; }
        }

        protected virtual void WndProc(ref Message m)
        {
            window.Default(ref m);
        }

        public static void SendMessage(ref Message m)
        {
            windows[m.HWnd].WndProc(ref m);
        }

        private sealed class HiddenWindow : NativeWindow
        {
            private readonly MessageWindow owner;

            public HiddenWindow(MessageWindow owner)
            {
                this.owner = owner;
            }

            protected override void WndProc(ref Message m)
            {
                owner.WndProc(ref m);
            }

            public void Default(ref Message m)
            {
                base.WndProc(ref m);
            }
        }
    }
}
