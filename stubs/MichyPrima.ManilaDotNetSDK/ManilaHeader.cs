// Stand-in for MichyPrima.ManilaDotNetSDK's ManilaHeader (a Windows Mobile UI library no registry serves):
// a title bar that paints its Text.
using System.Drawing;
using System.Windows.Forms;

namespace MichyPrima.ManilaDotNetSDK
{
    public class ManilaHeader : Control
    {
        public ManilaHeader()
        {
            BackColor = Color.Black;
            ForeColor = Color.White;
            Font = new Font(Font, FontStyle.Bold);
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            Invalidate();
            base.OnTextChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        }
    }
}
