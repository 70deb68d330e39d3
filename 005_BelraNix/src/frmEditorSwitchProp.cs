using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BelraNix
{
    /// <summary>
    /// Dialog for one switch: its ID, the pieces joined on its left, right and diverging side, its
    /// direction, orientation and height factor.
    /// </summary>
    public class frmEditorSwitchProp : frmEditorPieceProp
    {
        /// <summary>
        /// Must be set before the form is shown. Its Tag must be a frmEditor.SwitchTag.
        /// </summary>
        public Control switchh;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtID;
        private System.Windows.Forms.Label lblLeft;
        private System.Windows.Forms.Label lblRight;
        private System.Windows.Forms.Label lblDiverge;
        private System.Windows.Forms.Button cmdLeft;
        private System.Windows.Forms.Button cmdRight;
        private System.Windows.Forms.Button cmdDiverge;
        private System.Windows.Forms.ComboBox cboDirection;
        private System.Windows.Forms.ComboBox cboOrientation;
        private System.Windows.Forms.NumericUpDown numHeight;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Button cmdOK;
        private IContainer components = null;

        public frmEditorSwitchProp()
        {
            InitializeComponent();
        }

        private void frmEditorSwitchProp_Load(object sender, EventArgs e)
        {
            frmEditor.SwitchTag tag = (frmEditor.SwitchTag)switchh.Tag;
            txtID.Text = switchh.Name;
            lblLeft.Text = tag.OnLeft == null ? "" : tag.OnLeft.Name;
            lblRight.Text = tag.OnRight == null ? "" : tag.OnRight.Name;
            lblDiverge.Text = tag.Diverge == null ? "" : tag.Diverge.Name;
            // Both lists are drop-down only and offer "Left"/"Right" and "Up"/"Down". A tag value
            // outside these leaves the list with no selection.
            cboDirection.Text = tag.Direction;
            cboOrientation.Text = tag.Orientation;
            // NumericUpDown throws if the factor is outside 0.25 to 20. The steps are 0.25.
            numHeight.Value = (decimal)tag.HeightFactor;
        }

        private void cmdLeft_Click(object sender, EventArgs e)
        {
            pickPiece("Left");
        }

        private void cmdRight_Click(object sender, EventArgs e)
        {
            pickPiece("Right");
        }

        private void cmdDiverge_Click(object sender, EventArgs e)
        {
            pickPiece("Diverge");
        }

        /// <summary>
        /// Any side other than "Left" or "Right" is taken as the diverging side. Links apply at
        /// once, and Cancel does not undo them.
        /// </summary>
        protected override void piecePicked(string side, Control piece)
        {
            frmEditor.SwitchTag tag = (frmEditor.SwitchTag)switchh.Tag;
            editor.propUpdateSwitch_Adjacent(side, switchh.Name, piece.Name);
            if (side == "Left")
            {
                tag.OnLeft = piece;
                lblLeft.Text = piece.Name;
            }
            else if (side == "Right")
            {
                tag.OnRight = piece;
                lblRight.Text = piece.Name;
            }
            else
            {
                tag.Diverge = piece;
                lblDiverge.Text = piece.Name;
            }
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            frmEditor.SwitchTag tag = (frmEditor.SwitchTag)switchh.Tag;
            if (txtID.Text == "")
            {
                MessageBox.Show("Enter valid ID.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // A new name is refused if any control on pnlLayout already has it. This check runs
            // before any change, so a refusal leaves the switch as it was.
            if (txtID.Text != switchh.Name && editor.Controls["pnlLayout"].Controls[txtID.Text] != null)
            {
                MessageBox.Show("Name already exists!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The editor stores each setting in the tag as it applies it.
            if (cboDirection.Text != tag.Direction)
                editor.propUpdateSwitch_DirectionOrientation(switchh.Name, true, cboDirection.Text);
            if (cboOrientation.Text != tag.Orientation)
                editor.propUpdateSwitch_DirectionOrientation(switchh.Name, false, cboOrientation.Text);
            // If the editor refuses the height, the dialog stays open. Direction and orientation
            // are already applied, but the name is not.
            if ((double)numHeight.Value != tag.HeightFactor)
            {
                if (!editor.propUpdateSwitch_HeightFactor(switchh.Name, (double)numHeight.Value))
                    return;
                // The height goes into the tag here, and only after the editor has accepted it.
                tag.HeightFactor = (double)numHeight.Value;
            }
            // The rename comes last, after every call that names the switch by its current ID.
            if (txtID.Text != switchh.Name)
                editor.propUpdateSwitch_Name(switchh.Name, txtID.Text);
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

        private Button selectButton(string name, int top, EventHandler click)
        {
            Button cmd = new Button();
            cmd.Image = global::BelraNix.Properties.Resources.select_icon1;
            cmd.Location = new System.Drawing.Point(212, top);
            cmd.Name = name;
            cmd.Size = new System.Drawing.Size(39, 30);
            cmd.UseVisualStyleBackColor = true;
            cmd.Click += click;
            return cmd;
        }

        private Label linkLabel(string name, int top)
        {
            Label lbl = new Label();
            lbl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            lbl.Location = new System.Drawing.Point(84, top);
            lbl.Name = name;
            lbl.Size = new System.Drawing.Size(122, 20);
            lbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            return lbl;
        }

        private Label caption(string text, int top)
        {
            Label lbl = new Label();
            lbl.AutoSize = true;
            lbl.Location = new System.Drawing.Point(12, top);
            lbl.Text = text;
            return lbl;
        }

        private void InitializeComponent()
        {
            this.label1 = caption("ID:", 9);
            this.label2 = caption("OnLeft:", 38);
            this.label3 = caption("OnRight:", 74);
            this.label4 = caption("OnDiverge:", 110);
            this.label5 = caption("Direction:", 141);
            this.label6 = caption("Orientation:", 168);
            this.label7 = caption("Height factor:", 195);
            this.txtID = new System.Windows.Forms.TextBox();
            this.lblLeft = linkLabel("lblLeft", 36);
            this.lblRight = linkLabel("lblRight", 72);
            this.lblDiverge = linkLabel("lblDiverge", 108);
            this.cmdLeft = selectButton("cmdLeft", 31, new System.EventHandler(this.cmdLeft_Click));
            this.cmdRight = selectButton("cmdRight", 67, new System.EventHandler(this.cmdRight_Click));
            this.cmdDiverge = selectButton("cmdDiverge", 103, new System.EventHandler(this.cmdDiverge_Click));
            this.cboDirection = new System.Windows.Forms.ComboBox();
            this.cboOrientation = new System.Windows.Forms.ComboBox();
            this.numHeight = new System.Windows.Forms.NumericUpDown();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOK = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numHeight)).BeginInit();
            this.SuspendLayout();
            // 
            // txtID
            // 
            this.txtID.Location = new System.Drawing.Point(84, 6);
            this.txtID.Name = "txtID";
            this.txtID.Size = new System.Drawing.Size(167, 20);
            this.txtID.TabIndex = 1;
            // 
            // cboDirection
            // 
            this.cboDirection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDirection.Items.AddRange(new object[] { "Left", "Right" });
            this.cboDirection.Location = new System.Drawing.Point(84, 138);
            this.cboDirection.Name = "cboDirection";
            this.cboDirection.Size = new System.Drawing.Size(167, 21);
            this.cboDirection.TabIndex = 5;
            // 
            // cboOrientation
            // 
            this.cboOrientation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboOrientation.Items.AddRange(new object[] { "Up", "Down" });
            this.cboOrientation.Location = new System.Drawing.Point(84, 165);
            this.cboOrientation.Name = "cboOrientation";
            this.cboOrientation.Size = new System.Drawing.Size(167, 21);
            this.cboOrientation.TabIndex = 6;
            // 
            // numHeight
            // 
            this.numHeight.DecimalPlaces = 2;
            this.numHeight.Increment = new decimal(new int[] { 25, 0, 0, 131072 });
            this.numHeight.Location = new System.Drawing.Point(84, 192);
            this.numHeight.Maximum = new decimal(new int[] { 20, 0, 0, 0 });
            this.numHeight.Minimum = new decimal(new int[] { 25, 0, 0, 131072 });
            this.numHeight.Name = "numHeight";
            this.numHeight.Size = new System.Drawing.Size(167, 20);
            this.numHeight.TabIndex = 7;
            this.numHeight.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // cmdCancel
            // 
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Location = new System.Drawing.Point(95, 224);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(75, 23);
            this.cmdCancel.TabIndex = 9;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // cmdOK
            // 
            this.cmdOK.Location = new System.Drawing.Point(176, 224);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(75, 23);
            this.cmdOK.TabIndex = 8;
            this.cmdOK.Text = "OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // frmEditorSwitchProp
            // 
            this.AcceptButton = this.cmdOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(269, 259);
            this.Controls.AddRange(new Control[] { this.label1, this.label2, this.label3, this.label4, this.label5, this.label6, this.label7,
                this.txtID, this.lblLeft, this.lblRight, this.lblDiverge, this.cmdLeft, this.cmdRight, this.cmdDiverge,
                this.cboDirection, this.cboOrientation, this.numHeight, this.cmdCancel, this.cmdOK });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmEditorSwitchProp";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Switch Properties";
            this.Load += new System.EventHandler(this.frmEditorSwitchProp_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numHeight)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
