/*
 * Hidden message window that turns window messages into .NET events. WM_OWNERANIMATE and
 * WM_STATUSMSG (WM_USER and WM_USER+1) each get their own event, and both scroll messages share
 * ScrollMsgEvent. Each message is wrapped in a MessageEventArgs with a null sender.
 */
using System;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;

namespace Microsoft.WelcomeCenter
{
    public class MessageEventArgs : EventArgs
    {
        private Message smsg;

        public MessageEventArgs(Message msg)
        {
            smsg = msg;
        }

        public Message Msg { get { return smsg; } }
    }

    public class MsgInterceptWindow : MessageWindow
    {
        public const int WM_OWNERANIMATE = 0x400;
        public event EventHandler<MessageEventArgs> OwnerAnimateMsgEvent;
        public const int WM_STATUSMSG = 0x401;
        public event EventHandler<MessageEventArgs> StatusMsgEvent;
        public const int WM_HSCROLL = 0x0114;
        public const int WM_VSCROLL = 0x0115;
        public event EventHandler<MessageEventArgs> ScrollMsgEvent;

        public MsgInterceptWindow()
        {
        }

        /// <summary>
        /// Handled messages are raised only, and never passed to base.WndProc; a message with no
        /// subscriber is simply dropped. All other messages get default processing.
        /// </summary>
        protected override void WndProc(ref Message msg)
        {
            MessageEventArgs e;

            switch (msg.Msg)
            {
                case WM_OWNERANIMATE:
                    e = new MessageEventArgs(msg);
                    if (OwnerAnimateMsgEvent != null)
                        OwnerAnimateMsgEvent(null, e);
                    break;
                case WM_STATUSMSG:
                    e = new MessageEventArgs(msg);
                    if (StatusMsgEvent != null)
                        StatusMsgEvent(null, e);
                    break;
                case WM_HSCROLL:
                case WM_VSCROLL:
                    e = new MessageEventArgs(msg);
                    if (ScrollMsgEvent != null)
                        ScrollMsgEvent(null, e);
                    break;
                default:
                    base.WndProc(ref msg);
                    break;
            }
        }
    }
}
