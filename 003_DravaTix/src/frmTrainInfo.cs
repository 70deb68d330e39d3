using System;
using System.Drawing;
using System.Windows.Forms;

namespace DravaTix
{
    /// <summary>
    /// Small window with the detailed information of one train, kept current through the tether's
    /// Update event.
    /// </summary>
    public class frmTrainInfo : Form
    {
        private TrainInformationTether tether;
        private Label lblInfo;

        public frmTrainInfo(TrainInformationTether Tether)
        {
            tether = Tether;
            lblInfo = new Label();
            lblInfo.Dock = DockStyle.Fill;
            lblInfo.ForeColor = Color.White;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(220, 80);
            this.Controls.Add(lblInfo);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Train " + tether.TrainID;
            showInfo();
            tether.Update += tether_Update;
            this.FormClosed += delegate { tether.Update -= tether_Update; };
        }

        private void showInfo()
        {
            lblInfo.Text = "Arrived from: " + tether.ArrivedFrom + "\nDestination: " + tether.Destination
                + "\nLocation: " + tether.Location + "\nSpeed: " + tether.Speed;
        }

        private void tether_Update(object sender, EventArgs e)
        {
            // Raised on the server's tick thread.
            if (!IsDisposed)
                BeginInvoke(new MethodInvoker(showInfo));
        }
    }
}
