using System.Drawing;
using System.Windows.Forms;

namespace BelraNix
{
    /// <summary>
    /// A modal prompt for one line of text.
    /// </summary>
    public static class InputDialog
    {
        public static string ShowInputDialog(string prompt)
        {
            return ShowInputDialog(prompt, "GARRENO | Editor");
        }

        /// <summary>
        /// Returns the text entered, or null when the prompt is cancelled.
        /// </summary>
        public static string ShowInputDialog(string prompt, string title)
        {
            Form form = new Form();
            Label lblPrompt = new Label();
            TextBox txtInput = new TextBox();
            Button cmdOK = new Button();
            Button cmdCancel = new Button();

            lblPrompt.AutoSize = true;
            lblPrompt.Location = new Point(12, 9);
            lblPrompt.Text = prompt;
            txtInput.Location = new Point(12, 28);
            txtInput.Size = new Size(239, 20);
            cmdCancel.DialogResult = DialogResult.Cancel;
            cmdCancel.Location = new Point(95, 56);
            cmdCancel.Size = new Size(75, 23);
            cmdCancel.Text = "Cancel";
            cmdOK.DialogResult = DialogResult.OK;
            cmdOK.Location = new Point(176, 56);
            cmdOK.Size = new Size(75, 23);
            cmdOK.Text = "OK";

            form.AcceptButton = cmdOK;
            form.CancelButton = cmdCancel;
            form.ClientSize = new Size(263, 88);
            form.Controls.AddRange(new Control[] { lblPrompt, txtInput, cmdCancel, cmdOK });
            form.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.Text = title;

            if (form.ShowDialog() == DialogResult.OK)
                return txtInput.Text;
            return null;
        }
    }
}
