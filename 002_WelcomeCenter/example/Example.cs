// The library's example: an owner-drawn list of a few items in a window captioned from a string table.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.WelcomeCenter;

/// <summary>
/// Every row is labelled from its index, so the twenty items added in the constructor need carry no
/// data.
/// </summary>
class ExampleList : OwnerDrawnList
{
    public ExampleList()
    {
        for (int i = 0; i < 20; i++)
            Items.Add(new ListItem());
        ItemHeight = 24;
    }

    protected override bool IsInputKey(Keys keyData)
    {
        // Reporting Up and Down as input keys delivers them to the control's key events instead of
        // dialog-key processing.
        return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData);
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        e.Graphics.Clear(BackColor);
        // Only indices VisibleItems[0] through VisibleItems[1] are painted, and the Items.Count
        // test stops the loop at the last item.
        for (int i = VisibleItems[0]; i <= VisibleItems[1] && i < Items.Count; i++)
        {
            // With ItemHeight 24 and DrawingPos 30, row 3 starts at 72 - 30 = 42 pixels.
            Rectangle row = new Rectangle(0, i * ItemHeight - DrawingPos, ClientSize.Width, ItemHeight);
            bool selected = i == SelectedIndex;
            if (selected)
                e.Graphics.FillRectangle(SystemBrushes.Highlight, row);
            TextRenderer.DrawText(e.Graphics, "Item " + (i + 1), Font, row,
                selected ? SystemColors.HighlightText : ForeColor, TextFormatFlags.VerticalCenter);
        }
    }
}

static class Example
{
    static void Main()
    {
        string table = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "strings.txt");
        // The resources are disposed only after Application.Run returns, when the form closes.
        using (NativeResourceManager resources = new NativeResourceManager(table))
        {
            Form form = new Form();
            form.Text = resources.Title;
            form.ClientSize = new Size(240, 200);
            ExampleList list = new ExampleList();
            list.Dock = DockStyle.Fill;
            form.Controls.Add(list);
            Application.Run(form);
        }
    }
}
