using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BelraNix
{
    /// <summary>
    /// Dialog for one track: its ID, width and the pieces joined on its left and right.
    /// </summary>
    public class frmEditorSingleTrackProp : frmEditorPieceProp
    {
        /// <summary>
        /// Must be set before the form is shown. Its Tag must be a frmEditor.Track, or Load and
        /// piecePicked fail on the cast.
        /// </summary>
        public Control track;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtID;
        private System.Windows.Forms.NumericUpDown numWidth;
        private System.Windows.Forms.Label lblLeft;
        private System.Windows.Forms.Label lblRight;
        private System.Windows.Forms.Button cmdLeft;
        private System.Windows.Forms.Button cmdRight;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Button cmdOK;
        private IContainer components = null;

        public frmEditorSingleTrackProp()
        {
            InitializeComponent();
        }

        private void frmEditorSingleTrackProp_Load(object sender, EventArgs e)
        {
            frmEditor.Track trk = (frmEditor.Track)track.Tag;
            txtID.Text = track.Name;
            // NumericUpDown throws if the width is outside the designer range of 1 to 4000.
            numWidth.Value = track.Width;
            lblLeft.Text = trk.OnLeft == null ? "" : trk.OnLeft.Name;
            lblRight.Text = trk.OnRight == null ? "" : trk.OnRight.Name;
        }

        private void cmdLeft_Click(object sender, EventArgs e)
        {
            pickPiece("Left");
        }

        private void cmdRight_Click(object sender, EventArgs e)
        {
            pickPiece("Right");
        }

        /// <summary>
        /// A picked link goes to the editor and the tag at once, so Cancel does not undo it. Only
        /// the ID and the width wait for OK.
        /// </summary>
        protected override void piecePicked(string side, Control piece)
        {
            frmEditor.Track trk = (frmEditor.Track)track.Tag;
            editor.propUpdateAdjacent(side, track.Name, piece.Name);
            if (side == "Left")
            {
                trk.OnLeft = piece;
                lblLeft.Text = piece.Name;
            }
            else
            {
                trk.OnRight = piece;
                lblRight.Text = piece.Name;
            }
            // A handoff on the track's left has the track on its right, and the reverse.
            if (piece.Tag is frmEditor.Handoff)
                editor.propUpdateHandoff_updateSide(side == "Left" ? EditorMap.Direction.Right : EditorMap.Direction.Left, track.Name);
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            // An empty ID is refused before anything is applied.
            if (txtID.Text == "")
            {
                MessageBox.Show("Enter valid ID.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            try
            {
                // The rename is tried before the width. If the rename throws, its message is shown
                // and the dialog stays open with the width not applied.
                if (txtID.Text != track.Name)
                    editor.propUpdateTrack(txtID.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The control has no decimal places, so the cast to int loses nothing.
            if ((int)numWidth.Value != track.Width)
                editor.propUpdateWidth((int)numWidth.Value);
            this.Close();
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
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
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.txtID = new System.Windows.Forms.TextBox();
            this.numWidth = new System.Windows.Forms.NumericUpDown();
            this.lblLeft = new System.Windows.Forms.Label();
            this.lblRight = new System.Windows.Forms.Label();
            this.cmdLeft = new System.Windows.Forms.Button();
            this.cmdRight = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOK = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Text = "ID:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 35);
            this.label2.Text = "Width:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 66);
            this.label3.Text = "OnLeft:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 102);
            this.label4.Text = "OnRight:";
            // 
            // txtID
            // 
            this.txtID.Location = new System.Drawing.Point(84, 6);
            this.txtID.Name = "txtID";
            this.txtID.Size = new System.Drawing.Size(167, 20);
            this.txtID.TabIndex = 1;
            // 
            // numWidth
            // 
            this.numWidth.Location = new System.Drawing.Point(84, 33);
            this.numWidth.Maximum = new decimal(new int[] { 4000, 0, 0, 0 });
            this.numWidth.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numWidth.Name = "numWidth";
            this.numWidth.Size = new System.Drawing.Size(167, 20);
            this.numWidth.TabIndex = 2;
            this.numWidth.Value = new decimal(new int[] { 60, 0, 0, 0 });
            // 
            // lblLeft
            // 
            this.lblLeft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblLeft.Location = new System.Drawing.Point(84, 64);
            this.lblLeft.Name = "lblLeft";
            this.lblLeft.Size = new System.Drawing.Size(122, 20);
            this.lblLeft.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblRight
            // 
            this.lblRight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblRight.Location = new System.Drawing.Point(84, 100);
            this.lblRight.Name = "lblRight";
            this.lblRight.Size = new System.Drawing.Size(122, 20);
            this.lblRight.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmdLeft
            // 
            this.cmdLeft.Image = global::BelraNix.Properties.Resources.select_icon1;
            this.cmdLeft.Location = new System.Drawing.Point(212, 59);
            this.cmdLeft.Name = "cmdLeft";
            this.cmdLeft.Size = new System.Drawing.Size(39, 30);
            this.cmdLeft.TabIndex = 3;
            this.cmdLeft.UseVisualStyleBackColor = true;
            this.cmdLeft.Click += new System.EventHandler(this.cmdLeft_Click);
            // 
            // cmdRight
            // 
            this.cmdRight.Image = global::BelraNix.Properties.Resources.select_icon1;
            this.cmdRight.Location = new System.Drawing.Point(212, 95);
            this.cmdRight.Name = "cmdRight";
            this.cmdRight.Size = new System.Drawing.Size(39, 30);
            this.cmdRight.TabIndex = 4;
            this.cmdRight.UseVisualStyleBackColor = true;
            this.cmdRight.Click += new System.EventHandler(this.cmdRight_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Location = new System.Drawing.Point(95, 135);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(75, 23);
            this.cmdCancel.TabIndex = 6;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // cmdOK
            // 
            this.cmdOK.Location = new System.Drawing.Point(176, 135);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(75, 23);
            this.cmdOK.TabIndex = 5;
            this.cmdOK.Text = "OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // frmEditorSingleTrackProp
            // 
            this.AcceptButton = this.cmdOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(269, 170);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtID);
            this.Controls.Add(this.numWidth);
            this.Controls.Add(this.lblLeft);
            this.Controls.Add(this.lblRight);
            this.Controls.Add(this.cmdLeft);
            this.Controls.Add(this.cmdRight);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmEditorSingleTrackProp";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Track Properties";
            this.Load += new System.EventHandler(this.frmEditorSingleTrackProp_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
