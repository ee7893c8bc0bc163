// Stand-in for MichyPrima.ManilaDotNetSDK's KListControl and its panel items (a Windows Mobile UI library
// no registry serves): a scrollable list that draws its items one under another and toggles a check-box
// item when it is tapped.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace MichyPrima.ManilaDotNetSDK
{
    public class KListControl : ScrollableControl
    {
        private readonly List<ManilaPanelItem> items = new List<ManilaPanelItem>();
        private Font boldFont;

        public KListControl()
        {
            BackColor = Color.White;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
            boldFont = new Font(Font, FontStyle.Bold);
        }

        protected override void OnFontChanged(System.EventArgs e)
        {
            boldFont.Dispose();
            boldFont = new Font(Font, FontStyle.Bold);
            base.OnFontChanged(e);
        }

        public ManilaPanelItem this[int index]
        {
            get { return items[index]; }
        }

        public void AddItem(ManilaPanelItem item)
        {
            item.Owner = this;
            items.Add(item);
            Relayout();
        }

        public void RemoveItem(ManilaPanelItem item)
        {
            items.Remove(item);
            Relayout();
        }

        public void Clear()
        {
            items.Clear();
            Relayout();
        }

        private void Relayout()
        {
            int height = 0;
            foreach (ManilaPanelItem item in items)
                height += item.Height;
            AutoScrollMinSize = new Size(0, height);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            int y = AutoScrollPosition.Y;
            foreach (ManilaPanelItem item in items)
            {
                item.Paint(e.Graphics, new Rectangle(0, y, ClientSize.Width, item.Height), Font, boldFont);
                y += item.Height;
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            int y = AutoScrollPosition.Y;
            foreach (ManilaPanelItem item in items)
            {
                if (e.Y >= y && e.Y < y + item.Height)
                {
                    ManilaPanelCheckBoxItem box = item as ManilaPanelCheckBoxItem;
                    if (box != null)
                        box.Checked = !box.Checked;
                    break;
                }
                y += item.Height;
            }
            base.OnMouseClick(e);
        }
    }

    public abstract class ManilaPanelItem
    {
        internal KListControl Owner;
        private int yIndex;

        public int YIndex
        {
            get { return yIndex; }
            set { yIndex = value; Changed(); }
        }

        internal abstract int Height { get; }

        internal abstract void Paint(Graphics g, Rectangle bounds, Font font, Font bold);

        protected void Changed()
        {
            if (Owner != null)
                Owner.Invalidate();
        }
    }

    public class ManilaPanelCheckBoxItem : ManilaPanelItem
    {
        private string mainText = string.Empty, secondaryText = string.Empty;
        private bool isChecked, showSeparator;

        public string MainText { get { return mainText; } set { mainText = value; Changed(); } }
        public string SecondaryText { get { return secondaryText; } set { secondaryText = value; Changed(); } }
        public bool Checked { get { return isChecked; } set { isChecked = value; Changed(); } }
        public bool ShowSeparator { get { return showSeparator; } set { showSeparator = value; Changed(); } }

        internal override int Height { get { return 40; } }

        internal override void Paint(Graphics g, Rectangle bounds, Font font, Font bold)
        {
            Rectangle box = new Rectangle(bounds.X + 6, bounds.Y + 12, 15, 15);
            ControlPaint.DrawCheckBox(g, box, isChecked ? ButtonState.Checked : ButtonState.Normal);
            Rectangle text = new Rectangle(bounds.X + 28, bounds.Y + 2, bounds.Width - 30, 18);
            TextRenderer.DrawText(g, mainText, bold, text, Color.Black, TextFormatFlags.Left);
            text.Offset(0, 18);
            TextRenderer.DrawText(g, secondaryText, font, text, Color.Gray, TextFormatFlags.Left);
            if (showSeparator)
                g.DrawLine(Pens.LightGray, bounds.Left, bounds.Bottom - 1, bounds.Right, bounds.Bottom - 1);
        }
    }

    public class ManilaPanelSeparatorItem : ManilaPanelItem
    {
        private string text = string.Empty;

        public string Text { get { return text; } set { text = value; Changed(); } }

        internal override int Height { get { return 20; } }

        internal override void Paint(Graphics g, Rectangle bounds, Font font, Font bold)
        {
            g.FillRectangle(Brushes.Gainsboro, bounds);
            TextRenderer.DrawText(g, text, bold, bounds, Color.DimGray,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        }
    }

    public class ManilaPanelOnOffItem : ManilaPanelItem
    {
        internal override int Height { get { return 40; } }

        internal override void Paint(Graphics g, Rectangle bounds, Font font, Font bold)
        {
        }
    }
}
