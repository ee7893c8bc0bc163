/*
 * Checks the welcome-center list, its message window and its string-table reader without a device.
 * TestList fills an OwnerDrawnList with ten empty items of 20 px in a 60 px box, feeds keys
 * straight into OnKeyDown, and reaches the list's private MsgWnd by reflection. Send builds each
 * Message for a window's Hwnd, and MessageWindow.SendMessage delivers it to that window's WndProc
 * before returning, so every assertion can follow its message at once. The resource test writes a
 * tab-separated id and text file and reads it back through NativeResourceManager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.WelcomeCenter;
using Microsoft.WindowsCE.Forms;
using Xunit;

public class WelcomeCenterTests
{
    /// <summary>
    /// Win32 scroll request codes, sent in the low word of WM_VSCROLL's wParam; with
    /// SB_THUMBPOSITION the high word carries the target position.
    /// </summary>
    const int SB_LINEUP = 0, SB_LINEDOWN = 1, SB_PAGEUP = 2, SB_PAGEDOWN = 3, SB_THUMBPOSITION = 4, SB_TOP = 6, SB_BOTTOM = 7;

    class TestList : OwnerDrawnList
    {
        public TestList(int count)
        {
            for (int i = 0; i < count; i++)
                Items.Add(new ListItem());
            ItemHeight = 20;
            // Three 20 px rows fit in 60 px, which gives the LargeChange of 3 that the tests rely
            // on.
            Size = new Size(100, 60);
        }

        public void Press(Keys key)
        {
            // OnKeyDown is called directly, so no focus or message loop is needed.
            OnKeyDown(new KeyEventArgs(key));
        }

        // A message from the device to the list's own message window.
        public void Send(int msg, int wParam, int lParam)
        {
            MsgInterceptWindow window = (MsgInterceptWindow)typeof(OwnerDrawnList).GetField("MsgWnd", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this);
            WelcomeCenterTests.Send(window, msg, wParam, lParam);
        }
    }

    static void Send(MessageWindow window, int msg, int wParam, int lParam)
    {
        Message m = Message.Create(window.Hwnd, msg, (IntPtr)wParam, (IntPtr)lParam);
        MessageWindow.SendMessage(ref m);
    }

    [Fact]
    public void KeysMoveTheSelectionAndKeepItInView()
    {
        TestList list = new TestList(10);
        int changes = 0;
        list.SelectedIndexChanged += delegate { changes++; };
        Assert.Equal(3, list.LargeChange);

        for (int i = 0; i < 5; i++)
            list.Press(Keys.Down);
        // The selection starts at 0, since five Downs give index 5 with five changes; three rows
        // are visible, so keeping row 5 at the bottom puts the top at 3.
        Assert.Equal(new[] { 5, 5, 3, 3 }, new[] { list.SelectedIndex, changes, list.TopItem, list.ScrollPos });

        for (int i = 0; i < 9; i++)
            list.Press(Keys.Down);
        // The index stops at the last item, 9, and only four of the nine presses count as changes,
        // making 9 in all; the top becomes 7, which is 9 minus 3 plus 1.
        Assert.Equal(new[] { 9, 9, 7, 7 }, new[] { list.SelectedIndex, changes, list.TopItem, list.ScrollPos });

        for (int i = 0; i < 10; i++)
            list.Press(Keys.Up);
        // Nine Ups change the selection and the tenth, at 0, does not, which gives 18 changes.
        Assert.Equal(new[] { 0, 18, 0, 0 }, new[] { list.SelectedIndex, changes, list.TopItem, list.ScrollPos });

        list.Size = new Size(100, 100);
        // At 100 px five rows fit, so LargeChange follows the height.
        Assert.Equal(5, list.LargeChange);
    }

    [Fact]
    public void DeviceMessagesScrollTheList()
    {
        TestList list = new TestList(10);
        // Starting from 0: a line down gives 1, a page down adds 3 for 4, a line up gives 3, a
        // page up gives 0, bottom gives 10 minus 3 = 7, top gives 0, and the thumb's high word 5
        // gives 5.
        int[] expected = { 1, 4, 3, 0, 7, 0, 5 };
        int[] codes = { SB_LINEDOWN, SB_PAGEDOWN, SB_LINEUP, SB_PAGEUP, SB_BOTTOM, SB_TOP, (5 << 16) | SB_THUMBPOSITION };
        for (int i = 0; i < codes.Length; i++)
        {
            list.Send(MsgInterceptWindow.WM_VSCROLL, codes[i], 0);
            Assert.Equal(expected[i], list.ScrollPos);
        }

        list.Send(MsgInterceptWindow.WM_OWNERANIMATE, 0, 45);
        // A drawing offset of 45 px gives ScrollPos 2, which is 45 divided by the 20 px rows,
        // rounded down.
        Assert.Equal(new[] { 45, 2 }, new[] { list.DrawingPos, list.ScrollPos });

        list.Send(MsgInterceptWindow.WM_STATUSMSG, 0, 0);
        list.Send(MsgInterceptWindow.WM_VSCROLL, SB_TOP, 0);
        // After a status message with lParam 0 the list reports Animating and ignores the scroll
        // to the top, so the position stays 2; lParam 1 ends that and the same scroll reaches 0.
        Assert.True(list.Animating);
        Assert.Equal(2, list.ScrollPos);

        list.Send(MsgInterceptWindow.WM_STATUSMSG, 0, 1);
        list.Send(MsgInterceptWindow.WM_VSCROLL, SB_TOP, 0);
        Assert.False(list.Animating);
        Assert.Equal(0, list.ScrollPos);
    }

    [Fact]
    public void MessageWindowRaisesOneEventPerKnownMessage()
    {
        MsgInterceptWindow window = new MsgInterceptWindow();
        List<string> seen = new List<string>();
        window.OwnerAnimateMsgEvent += (s, e) => seen.Add("animate " + e.Msg.LParam);
        window.StatusMsgEvent += (s, e) => seen.Add("status " + e.Msg.LParam);
        window.ScrollMsgEvent += (s, e) => seen.Add("scroll " + e.Msg.Msg + " " + e.Msg.WParam);

        Send(window, MsgInterceptWindow.WM_OWNERANIMATE, 0, 30);
        Send(window, MsgInterceptWindow.WM_STATUSMSG, 0, 1);
        Send(window, MsgInterceptWindow.WM_HSCROLL, 2, 0);
        Send(window, MsgInterceptWindow.WM_VSCROLL, 3, 0);
        Send(window, 0x402, 0, 0);

        // Both scroll messages reach the one ScrollMsgEvent; 276 and 277 are the numbers of
        // WM_HSCROLL and WM_VSCROLL. The unlisted message raises no event.
        Assert.Equal(new[] { "animate 30", "status 1", "scroll 276 2", "scroll 277 3" }, seen);
    }

    [Fact]
    public void ResourceManagerReadsTheStringTable()
    {
        string table = Path.GetTempFileName();
        File.WriteAllText(table, "20737\tBienvenido\n20738\tAtrás\n20739\tVer\n20740\tError\n20741\tAsistente\n20742\tApagado\n20743\tEncendido\n7\tSiete\n");
        NativeResourceManager resources = new NativeResourceManager(table);

        // The named properties read ids 20737 through 20743 in this order.
        Assert.Equal(new[] { "Bienvenido", "Atrás", "Ver", "Error", "Asistente", "Apagado", "Encendido" },
            new[] { resources.Title, resources.Back, resources.View, resources.Error, resources.ErrorWizard, resources.DisabledPlugin, resources.EnabledPlugin });
        Assert.Equal("Siete", resources.GetString(7));
        // An id with no line in the table gives null, and after Dispose every lookup gives null.
        Assert.Null(resources.GetString(8));

        resources.Dispose();
        Assert.Null(resources.GetString(7));
        File.Delete(table);
        // A table file that does not exist makes the constructor throw.
        Assert.Throws<FileNotFoundException>(() => new NativeResourceManager(table));
    }
}
