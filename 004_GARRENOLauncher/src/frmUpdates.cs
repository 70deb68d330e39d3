/*
 * Lists the updates found in a grid with one checkbox per row. On Update it downloads an updater
 * executable on a background thread, then launches it with the ticked component names and exits
 * the application. Each constructor string is split on '|' into component, old version and new
 * version, matching the format that frmSplash.CheckForUpdates builds. During the download the grid
 * and buttons are disabled and a timer animates a label. The worker reports back through Invoke to
 * downloadResult, which either starts update.exe, restores the controls on cancel, or shows the
 * error and closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace GARRENO_Launcher
{
    public class frmUpdates : Form
    {
        private Label label1;
        private DataGridView dtaUpdates;
        private DataGridViewTextBoxColumn colComponent;
        private DataGridViewTextBoxColumn colOld;
        private DataGridViewTextBoxColumn colNew;
        private DataGridViewCheckBoxColumn colUpdate;
        private Button cmdUpdate;
        private Button cmdClose;
        private GroupBox grpDownloading;
        private Label lblDownloading;
        private System.Windows.Forms.Timer tmrTextAnimate;
        /// <summary>
        /// Holds one less than the number of dots shown next; it cycles through 0 to 4.
        /// </summary>
        private int noOfDots = 0;
        private IContainer components = null;
        delegate void DownloadResult(bool Success, string ExceptionText);

        /// <summary>
        /// Each entry needs at least three '|'-separated parts, or indexing splitUpdates throws.
        /// Every row starts ticked, so all updates are selected by default.
        /// </summary>
        public frmUpdates(string[] Updates)
        {
            InitializeComponent();
            foreach (string u in Updates)
            {
                string[] splitUpdates = u.Split('|');
                DataGridViewRow row = new DataGridViewRow();
                DataGridViewCell c1 = new DataGridViewTextBoxCell();
                c1.Value = splitUpdates[0];
                DataGridViewCell c2 = new DataGridViewTextBoxCell();
                c2.Value = splitUpdates[1];
                DataGridViewCell c3 = new DataGridViewTextBoxCell();
                c3.Value = splitUpdates[2];
                DataGridViewCell c4 = new DataGridViewCheckBoxCell();
                c4.Value = true;
                row.Cells.AddRange(new DataGridViewCell[] { c1, c2, c3, c4 });
                dtaUpdates.Rows.Add(row);
            }
        }

        /// <summary>
        /// On each 500 ms tick the label gets noOfDots+1 dots. Successive ticks show 1, 2, 3, 4 and
        /// 5 dots, then noOfDots wraps to 0 and the cycle repeats.
        /// </summary>
        private void tmrTextAnimate_Tick(object sender, EventArgs e)
        {
            string d = "Downloading Updater";
            for (int i = 0; i <= noOfDots; i++)
                d += ".";
            lblDownloading.Text = d;
            noOfDots++;
            if (noOfDots == 5) noOfDots = 0;
        }

        private void cmdUpdate_Click(object sender, EventArgs e)
        {
            // Locking the grid and both buttons keeps the checkboxes and a second click from
            // changing anything while the download thread runs; downloadResult unlocks them only
            // on cancel.
            dtaUpdates.Enabled = false;
            cmdUpdate.Enabled = false;
            cmdClose.Enabled = false;
            grpDownloading.Visible = true;
            tmrTextAnimate.Enabled = true;
            ThreadStart start = new ThreadStart(downloadUpdater);
            Thread t = new Thread(start);
            t.Start();
        }

        /// <summary>
        /// Runs on its own thread. The URL comes from the UpdaterAddress app setting, and the file
        /// is saved as update.exe in the current directory. Both outcomes are passed to
        /// downloadResult through Invoke because it touches controls.
        /// </summary>
        private void downloadUpdater()
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.Credentials = new NetworkCredential("YOUR_USERNAME", "YOUR_PASSWORD");
                    client.DownloadFile(System.Configuration.ConfigurationManager.AppSettings["UpdaterAddress"], "update.exe");
                }

                DownloadResult Result = new DownloadResult(downloadResult);
                this.Invoke(Result, true, null);
            }
            catch (Exception ex)
            {
                DownloadResult Result = new DownloadResult(downloadResult);
                this.Invoke(Result, false, ex.ToString());
            }
        }

        private void downloadResult(bool success, string ExceptionText)
        {
            if (success == true)
            {
                if (MessageBox.Show("Continuing with update will close all GARRENO-related windows.  Save changes before continuing.", "Warning", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.OK)
                {
                    // Collects the Component cell of each ticked row. The cast to bool depends on
                    // each checkbox holding a bool, which the constructor sets.
                    List<string> tobeupdated = new List<string>();
                    foreach (DataGridViewRow r in dtaUpdates.Rows)
                        if ((bool)r.Cells["colUpdate"].Value == true)
                            tobeupdated.Add(r.Cells["colComponent"].Value.ToString());

                    // Names are joined with a trailing space; for example, ticked ActivityEngine
                    // and MapEngine give "ActivityEngine MapEngine ".
                    string args = "";
                    foreach (string s in tobeupdated)
                        args += s + " ";
                    System.Diagnostics.Process.Start("update.exe", args);
                    // The application exits right after the updater starts, as the warning message
                    // told the user.
                    Application.Exit();
                }
                else
                {
                    // Cancelled: the window is usable again, as before Update.
                    dtaUpdates.Enabled = true;
                    cmdUpdate.Enabled = true;
                    cmdClose.Enabled = true;
                    grpDownloading.Visible = false;
                    tmrTextAnimate.Enabled = false;
                }
            }
            else
            {
                // Any download failure shows the full exception text and then closes the form
                // without starting the updater.
                MessageBox.Show("Could not download updater due to the following reason:\n\n" + ExceptionText, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
        }

        private void cmdClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmUpdates));
            this.label1 = new Label();
            this.dtaUpdates = new DataGridView();
            this.colComponent = new DataGridViewTextBoxColumn();
            this.colOld = new DataGridViewTextBoxColumn();
            this.colNew = new DataGridViewTextBoxColumn();
            this.colUpdate = new DataGridViewCheckBoxColumn();
            this.cmdUpdate = new Button();
            this.cmdClose = new Button();
            this.grpDownloading = new GroupBox();
            this.lblDownloading = new Label();
            this.tmrTextAnimate = new System.Windows.Forms.Timer(this.components);
            ((ISupportInitialize)(this.dtaUpdates)).BeginInit();
            this.grpDownloading.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(170, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "The following updates were found:";
            // 
            // dtaUpdates
            // 
            this.dtaUpdates.AllowUserToAddRows = false;
            this.dtaUpdates.AllowUserToDeleteRows = false;
            this.dtaUpdates.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.dtaUpdates.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dtaUpdates.Columns.AddRange(new DataGridViewColumn[] {
                this.colComponent,
                this.colOld,
                this.colNew,
                this.colUpdate});
            this.dtaUpdates.Location = new Point(12, 25);
            this.dtaUpdates.Name = "dtaUpdates";
            this.dtaUpdates.RowHeadersVisible = false;
            this.dtaUpdates.Size = new Size(507, 195);
            this.dtaUpdates.TabIndex = 1;
            // 
            // colComponent
            // 
            this.colComponent.HeaderText = "Component";
            this.colComponent.Name = "colComponent";
            this.colComponent.ReadOnly = true;
            this.colComponent.Width = 86;
            // 
            // colOld
            // 
            this.colOld.HeaderText = "Old Version";
            this.colOld.Name = "colOld";
            this.colOld.ReadOnly = true;
            this.colOld.Width = 86;
            // 
            // colNew
            // 
            this.colNew.HeaderText = "New Version";
            this.colNew.Name = "colNew";
            this.colNew.ReadOnly = true;
            this.colNew.Width = 92;
            // 
            // colUpdate
            // 
            this.colUpdate.HeaderText = "Update";
            this.colUpdate.Name = "colUpdate";
            this.colUpdate.Width = 48;
            // 
            // cmdUpdate
            // 
            this.cmdUpdate.Location = new Point(12, 226);
            this.cmdUpdate.Name = "cmdUpdate";
            this.cmdUpdate.Size = new Size(507, 23);
            this.cmdUpdate.TabIndex = 2;
            this.cmdUpdate.Text = "Update";
            this.cmdUpdate.UseVisualStyleBackColor = true;
            this.cmdUpdate.Click += new EventHandler(this.cmdUpdate_Click);
            // 
            // cmdClose
            // 
            this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdClose.Location = new Point(12, 255);
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Size = new Size(507, 23);
            this.cmdClose.TabIndex = 2;
            this.cmdClose.Text = "Close";
            this.cmdClose.UseVisualStyleBackColor = true;
            this.cmdClose.Click += new EventHandler(this.cmdClose_Click);
            // 
            // grpDownloading
            // 
            this.grpDownloading.Controls.Add(this.lblDownloading);
            this.grpDownloading.Location = new Point(12, 114);
            this.grpDownloading.Name = "grpDownloading";
            this.grpDownloading.Size = new Size(507, 60);
            this.grpDownloading.TabIndex = 3;
            this.grpDownloading.TabStop = false;
            this.grpDownloading.Visible = false;
            // 
            // lblDownloading
            // 
            this.lblDownloading.Dock = DockStyle.Fill;
            this.lblDownloading.Font = new Font("Microsoft Sans Serif", 15.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            this.lblDownloading.Location = new Point(3, 16);
            this.lblDownloading.Name = "lblDownloading";
            this.lblDownloading.Size = new Size(501, 41);
            this.lblDownloading.TabIndex = 0;
            this.lblDownloading.Text = "Downloading Updater";
            this.lblDownloading.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // tmrTextAnimate
            // 
            this.tmrTextAnimate.Interval = 500;
            this.tmrTextAnimate.Tick += new EventHandler(this.tmrTextAnimate_Tick);
            // 
            // frmUpdates
            // 
            this.AcceptButton = this.cmdUpdate;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cmdClose;
            this.ClientSize = new Size(531, 289);
            this.Controls.Add(this.grpDownloading);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.cmdUpdate);
            this.Controls.Add(this.dtaUpdates);
            this.Controls.Add(this.label1);
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmUpdates";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Updates Found";
            ((ISupportInitialize)(this.dtaUpdates)).EndInit();
            this.grpDownloading.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
