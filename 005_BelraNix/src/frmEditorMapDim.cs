using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BelraNix
{
    /// <summary>
    /// Dialog for the map's height and width. OK hands both to the editor, which resizes itself.
    /// </summary>
    public class frmEditorMapDim : System.Windows.Forms.Form
    {
        public frmEditor editorForm;
        public int editHeight;
        public int editWidth;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown numHeight;
        private System.Windows.Forms.NumericUpDown numWidth;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Button cmdOK;
        private IContainer components = null;

        public frmEditorMapDim()
        {
            InitializeComponent();
        }

        private void frmEditorMapDim_Load(object sender, EventArgs e)
        {
            numHeight.Value = editHeight;
            numWidth.Value = editWidth;
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            editorForm.setHeight = (int)numHeight.Value;
            editorForm.setWidth = (int)numWidth.Value;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void frmEditorMapDim_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The editor disabled itself before showing this dialog.
            editorForm.Enabled = true;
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
            this.numHeight = new System.Windows.Forms.NumericUpDown();
            this.numWidth = new System.Windows.Forms.NumericUpDown();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOK = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Text = "Height:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 35);
            this.label2.Name = "label2";
            this.label2.Text = "Width:";
            // 
            // numHeight
            // 
            this.numHeight.Location = new System.Drawing.Point(84, 7);
            this.numHeight.Maximum = new decimal(new int[] { 4000, 0, 0, 0 });
            this.numHeight.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
            this.numHeight.Name = "numHeight";
            this.numHeight.Size = new System.Drawing.Size(167, 20);
            this.numHeight.TabIndex = 1;
            this.numHeight.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // numWidth
            // 
            this.numWidth.Location = new System.Drawing.Point(84, 33);
            this.numWidth.Maximum = new decimal(new int[] { 4000, 0, 0, 0 });
            this.numWidth.Minimum = new decimal(new int[] { 100, 0, 0, 0 });
            this.numWidth.Name = "numWidth";
            this.numWidth.Size = new System.Drawing.Size(167, 20);
            this.numWidth.TabIndex = 2;
            this.numWidth.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // cmdCancel
            // 
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Location = new System.Drawing.Point(95, 62);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(75, 23);
            this.cmdCancel.TabIndex = 4;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            // 
            // cmdOK
            // 
            this.cmdOK.Location = new System.Drawing.Point(176, 62);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(75, 23);
            this.cmdOK.TabIndex = 3;
            this.cmdOK.Text = "OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // frmEditorMapDim
            // 
            this.AcceptButton = this.cmdOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(269, 97);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.numHeight);
            this.Controls.Add(this.numWidth);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmEditorMapDim";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Map Dimensions";
            this.Load += new System.EventHandler(this.frmEditorMapDim_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmEditorMapDim_FormClosed);
            ((System.ComponentModel.ISupportInitialize)(this.numHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
