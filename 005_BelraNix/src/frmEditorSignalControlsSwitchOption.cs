using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BelraNix
{
    /// <summary>
    /// Asks how the signal's route takes a switch of its block: "straight" or "diverge", the values
    /// the game compares a signal's switch options with.
    /// </summary>
    public class frmEditorSignalControlsSwitchOption : System.Windows.Forms.Form
    {
        /// <summary>
        /// SwitchName and parent must be set before the form is shown. Load reads SwitchName, and
        /// each button calls parent.
        /// </summary>
        public string SwitchName;
        public frmEditorSignalControls parent;
        private System.Windows.Forms.Label lblQuestion;
        private System.Windows.Forms.Button cmdStraight;
        private System.Windows.Forms.Button cmdDiverge;
        private IContainer components = null;

        public frmEditorSignalControlsSwitchOption()
        {
            InitializeComponent();
        }

        private void frmEditorSignalControlsSwitchOption_Load(object sender, EventArgs e)
        {
            lblQuestion.Text = "The signal's route takes switch '" + SwitchName + "':";
        }

        private void cmdStraight_Click(object sender, EventArgs e)
        {
            // Closing from the title bar calls neither button, so no option is set for the switch.
            parent.setSwitchOption(SwitchName, "straight");
            this.Close();
        }

        private void cmdDiverge_Click(object sender, EventArgs e)
        {
            parent.setSwitchOption(SwitchName, "diverge");
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblQuestion = new System.Windows.Forms.Label();
            this.cmdStraight = new System.Windows.Forms.Button();
            this.cmdDiverge = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblQuestion
            // 
            this.lblQuestion.Location = new System.Drawing.Point(12, 9);
            this.lblQuestion.Name = "lblQuestion";
            this.lblQuestion.Size = new System.Drawing.Size(239, 20);
            // 
            // cmdStraight
            // 
            this.cmdStraight.Location = new System.Drawing.Point(95, 35);
            this.cmdStraight.Name = "cmdStraight";
            this.cmdStraight.Size = new System.Drawing.Size(75, 23);
            this.cmdStraight.TabIndex = 1;
            this.cmdStraight.Text = "Straight";
            this.cmdStraight.UseVisualStyleBackColor = true;
            this.cmdStraight.Click += new System.EventHandler(this.cmdStraight_Click);
            // 
            // cmdDiverge
            // 
            this.cmdDiverge.Location = new System.Drawing.Point(176, 35);
            this.cmdDiverge.Name = "cmdDiverge";
            this.cmdDiverge.Size = new System.Drawing.Size(75, 23);
            this.cmdDiverge.TabIndex = 2;
            this.cmdDiverge.Text = "Diverge";
            this.cmdDiverge.UseVisualStyleBackColor = true;
            this.cmdDiverge.Click += new System.EventHandler(this.cmdDiverge_Click);
            // 
            // frmEditorSignalControlsSwitchOption
            // 
            this.AcceptButton = this.cmdStraight;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(263, 70);
            this.Controls.Add(this.lblQuestion);
            this.Controls.Add(this.cmdStraight);
            this.Controls.Add(this.cmdDiverge);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmEditorSignalControlsSwitchOption";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Switch Option";
            this.Load += new System.EventHandler(this.frmEditorSignalControlsSwitchOption_Load);
            this.ResumeLayout(false);
        }
    }
}
