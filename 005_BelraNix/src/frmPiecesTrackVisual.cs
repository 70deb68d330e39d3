/*
 * Lets the user choose the image drawn for tracks on the map that the editor passes in through the
 * public fields currentMap and saveFilePath, which must be set before the form loads. On load, and
 * again after each pick, showImage shows either the built-in resource, when the map has no image
 * path, or the map's own image with its file name. A picked file is copied into the folder of
 * saveFilePath unless it is already there, and the map's path is then set to that copy.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace BelraNix
{
    /// <summary>
    /// Picks the image drawn for every track. The image is kept beside the map file, so that the
    /// map stores it relative to its own folder. The editor rebuilds and saves the map when this
    /// dialog closes.
    /// </summary>
    public class frmPiecesTrackVisual : System.Windows.Forms.Form
    {
        public EditorMap currentMap;
        public string saveFilePath;
        private System.Windows.Forms.PictureBox picTrack;
        private System.Windows.Forms.Label lblPath;
        private System.Windows.Forms.Button cmdBrowse;
        private System.Windows.Forms.Button cmdClose;
        private IContainer components = null;

        public frmPiecesTrackVisual()
        {
            InitializeComponent();
        }

        private void frmPiecesTrackVisual_Load(object sender, EventArgs e)
        {
            showImage();
        }

        private void showImage()
        {
            // A null path means no image has been chosen, so the resource image stands in for
            // display only and currentMap is left unchanged.
            if (currentMap.TrackImagePath == null)
            {
                lblPath.Text = "(default)";
                picTrack.Image = Properties.Resources.track;
            }
            else
            {
                lblPath.Text = Path.GetFileName(currentMap.TrackImagePath);
                picTrack.Image = currentMap.getTrackImage();
            }
        }

        private void cmdBrowse_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Images|*.png;*.bmp;*.gif;*.jpg";
            // The folder of saveFilePath is both where browsing starts and where the image is
            // placed.
            ofd.InitialDirectory = Path.GetDirectoryName(saveFilePath);

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                // The copy keeps the picked file's name, so picking rail.png from another folder
                // for a map saved in D:\maps gives D:\maps\rail.png, and a file of that name
                // already there is overwritten.
                string path = Path.Combine(Path.GetDirectoryName(saveFilePath), Path.GetFileName(ofd.FileName));
                // The full paths are compared so that a file picked from the map's own folder is
                // not copied onto itself, which File.Copy would reject.
                if (Path.GetFullPath(ofd.FileName) != Path.GetFullPath(path))
                    File.Copy(ofd.FileName, path, true);
                currentMap.TrackImagePath = path;
                showImage();
            }
        }

        private void cmdClose_Click(object sender, EventArgs e)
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
            this.picTrack = new System.Windows.Forms.PictureBox();
            this.lblPath = new System.Windows.Forms.Label();
            this.cmdBrowse = new System.Windows.Forms.Button();
            this.cmdClose = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.picTrack)).BeginInit();
            this.SuspendLayout();
            // 
            // picTrack
            // 
            this.picTrack.BackColor = System.Drawing.Color.Black;
            this.picTrack.Location = new System.Drawing.Point(12, 12);
            this.picTrack.Name = "picTrack";
            this.picTrack.Size = new System.Drawing.Size(239, 8);
            this.picTrack.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picTrack.TabStop = false;
            // 
            // lblPath
            // 
            this.lblPath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblPath.Location = new System.Drawing.Point(12, 30);
            this.lblPath.Name = "lblPath";
            this.lblPath.Size = new System.Drawing.Size(158, 23);
            this.lblPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmdBrowse
            // 
            this.cmdBrowse.Location = new System.Drawing.Point(176, 30);
            this.cmdBrowse.Name = "cmdBrowse";
            this.cmdBrowse.Size = new System.Drawing.Size(75, 23);
            this.cmdBrowse.TabIndex = 1;
            this.cmdBrowse.Text = "Browse...";
            this.cmdBrowse.UseVisualStyleBackColor = true;
            this.cmdBrowse.Click += new System.EventHandler(this.cmdBrowse_Click);
            // 
            // cmdClose
            // 
            this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdClose.Location = new System.Drawing.Point(176, 62);
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Size = new System.Drawing.Size(75, 23);
            this.cmdClose.TabIndex = 2;
            this.cmdClose.Text = "Close";
            this.cmdClose.UseVisualStyleBackColor = true;
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // frmPiecesTrackVisual
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdClose;
            this.ClientSize = new System.Drawing.Size(263, 97);
            this.Controls.Add(this.picTrack);
            this.Controls.Add(this.lblPath);
            this.Controls.Add(this.cmdBrowse);
            this.Controls.Add(this.cmdClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "frmPiecesTrackVisual";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Track Visual";
            this.Load += new System.EventHandler(this.frmPiecesTrackVisual_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picTrack)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
