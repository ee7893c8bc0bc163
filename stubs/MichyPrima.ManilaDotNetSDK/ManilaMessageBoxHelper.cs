// Stand-in for MichyPrima.ManilaDotNetSDK's ManilaMessageBoxHelper (a Windows Mobile UI library no registry
// serves): a modal box with the text under the caption and one button that closes it.
using System.Drawing;
using System.Windows.Forms;

namespace MichyPrima.ManilaDotNetSDK
{
    public static class ManilaMessageBoxHelper
    {
        public static DialogResult MessageBoxShow(string text, string caption, string button)
        {
            using (Form box = new Form())
            {
                box.Text = caption;
                box.FormBorderStyle = FormBorderStyle.FixedDialog;
                box.StartPosition = FormStartPosition.CenterScreen;
                box.ClientSize = new Size(220, 130);
                ManilaHeader header = new ManilaHeader();
                header.Text = caption;
                header.SetBounds(0, 0, 220, 24);
                Label label = new Label();
                label.Text = text;
                label.SetBounds(8, 30, 204, 58);
                Button close = new Button();
                close.Text = button;
                close.DialogResult = DialogResult.OK;
                close.SetBounds(70, 94, 80, 26);
                box.Controls.Add(header);
                box.Controls.Add(label);
                box.Controls.Add(close);
                box.AcceptButton = close;
                return box.ShowDialog();
            }
        }
    }
}
