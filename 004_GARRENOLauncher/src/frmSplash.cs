/*
 * Shows a borderless splash image for 1.5 seconds, then opens the selection form and closes
 * itself, while a background thread compares installed component versions with versions stored in
 * a database table. The Load handler starts that thread, and the timer tick shows the shared
 * frmSelect instance, so the form the thread later calls into is the one on screen. Each mismatch
 * becomes a "Component|installed|available" string, and the collected array is handed to
 * sel.NotifyOfUpdates on sel's UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using ActivityEngine;
using MapEngine;

namespace GARRENO_Launcher
{
    public class frmSplash : Form
    {
        private PictureBox pictureBox1;
        private System.Windows.Forms.Timer tmrNext;
        private IContainer components = null;
        delegate void NotifyUserOfUpdates(string[] Updates);
        delegate void RunUpdate();
        /// <summary>
        /// Created together with the splash so that both the timer tick and the update thread work
        /// with the same instance.
        /// </summary>
        frmSelect sel = new frmSelect();
        public frmSplash()
        {
            InitializeComponent();            
        }

        /// <summary>
        /// Runs after the 1500 ms interval set in InitializeComponent; disabling the timer stops
        /// any further tick from showing sel again.
        /// </summary>
        private void tmrNext_Tick(object sender, EventArgs e)
        {
            sel.Show();
            tmrNext.Enabled = false;            
            Close();
        }

        /// <summary>
        /// Runs on the worker thread. For each component it reads the first row filtered by that
        /// component's name and compares the Version column as an exact string, so any difference,
        /// older or newer, is recorded; for example, installed "0.2.2" against a stored "0.2.3"
        /// gives "GARRENO_Launcher|0.2.2|0.2.3".
        /// </summary>
        public void CheckForUpdates()
        {
            try
            {
                List<string> foundUpdates = new List<string>();
                VersionsDSTableAdapters.MainTableAdapter ta = new VersionsDSTableAdapters.MainTableAdapter();
                ta.Connection.ConnectionString += ";Password=YOUR_PASSWORD";
                VersionsDS.MainDataTable tbl = new VersionsDS.MainDataTable();
                ta.Fill(tbl, "GARRENO_Launcher");
                // Rows[0] expects the filter to return a row; an empty result throws, and the
                // catch then ends the whole check with no notification.
                VersionsDS.MainRow r = (VersionsDS.MainRow)tbl.Rows[0];
                // The launcher's own installed version is this literal, which is repeated in the
                // recorded string.
                if (r["Version"].ToString() != "0.2.2")
                    foundUpdates.Add("GARRENO_Launcher|0.2.2|" + r["Version"].ToString());

                tbl = new VersionsDS.MainDataTable();
                ta.Fill(tbl, "GARRENO_ActivityEngine");
                r = (VersionsDS.MainRow)tbl.Rows[0];
                if (ActivityEngine.ActivityEngine.VERSION() != r["Version"].ToString())
                    foundUpdates.Add("ActivityEngine|" + ActivityEngine.ActivityEngine.VERSION() + "|" + r["Version"].ToString());

                tbl = new VersionsDS.MainDataTable();
                ta.Fill(tbl, "GARRENO_MapEngine");
                r = (VersionsDS.MainRow)tbl.Rows[0];
                if (MapEngine.Map.VERSION() != r["Version"].ToString())
                    foundUpdates.Add("MapEngine|" + MapEngine.Map.VERSION() + "|" + r["Version"].ToString());

                // Each of these executables is queried by running it with the argument "version",
                // waiting for it to exit, and then reading version.txt from the current directory
                // as that tool's installed version.
                ProcessStartInfo inf = new ProcessStartInfo("GARRENO_ActivityEditor.exe", "version");
                Process p = new Process();
                p.StartInfo = inf;
                p.Start();
                p.WaitForExit();
                p.Close();
                string s = File.ReadAllText("version.txt");
                tbl = new VersionsDS.MainDataTable();
                ta.Fill(tbl, "GARRENO_ActivityEditor");
                r = (VersionsDS.MainRow)tbl.Rows[0];
                if (s != r["Version"].ToString())
                    foundUpdates.Add("ActivityEditor|" + s + "|" + r["Version"].ToString());
                // Deleting the file before the next tool runs means each read can only see the
                // file that the preceding process wrote.
                File.Delete("version.txt");

                inf = new ProcessStartInfo("DravaTix.exe", "version");
                p = new Process();
                p.StartInfo = inf;
                p.Start();
                p.WaitForExit();
                p.Close();
                s = File.ReadAllText("version.txt");
                tbl = new VersionsDS.MainDataTable();
                ta.Fill(tbl, "DravaTix");
                r = (VersionsDS.MainRow)tbl.Rows[0];
                if (s != r["Version"].ToString())
                    foundUpdates.Add("Game|" + s + "|" + r["Version"].ToString());
                File.Delete("version.txt");

                inf = new ProcessStartInfo("BelraNix.exe", "version");
                p = new Process();
                p.StartInfo = inf;
                p.Start();
                p.WaitForExit();
                p.Close();
                s = File.ReadAllText("version.txt");
                tbl = new VersionsDS.MainDataTable();
                ta.Fill(tbl, "BelraNix");
                r = (VersionsDS.MainRow)tbl.Rows[0];
                if (s != r["Version"].ToString())
                    foundUpdates.Add("MapEditor|" + s + "|" + r["Version"].ToString());
                File.Delete("version.txt");

                // Reached only when every query, process and file read has succeeded; the array
                // can be empty.
                notifyUserOfUpdates(foundUpdates.ToArray());
            }
            catch { }
        }

        /// <summary>
        /// Called on the worker thread, so the delegate goes through sel.Invoke to run on sel's UI
        /// thread. Invoke needs sel's window handle, which exists once the timer tick has shown
        /// sel, so the loop waits on IsHandleCreated. An empty array skips the call.
        /// </summary>
        private void notifyUserOfUpdates(string[] Updates)
        {
            if (Updates.Length > 0)
            {
                NotifyUserOfUpdates n = new NotifyUserOfUpdates(sel.NotifyOfUpdates);
                while (!sel.IsHandleCreated) ;
                sel.Invoke(n, new object[] { Updates });
            }
        }

        /// <summary>
        /// The update.exe that frmUpdates downloads is removed on every start. The check runs on a
        /// separate thread so that database queries and process waits do not hold up the splash
        /// timer.
        /// </summary>
        private void frmSplash_Load(object sender, EventArgs e)
        {
            File.Delete("update.exe");
            ThreadStart start = new ThreadStart(CheckForUpdates);
            Thread t = new Thread(start);
            t.Start();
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmSplash));
            this.pictureBox1 = new PictureBox();
            this.tmrNext = new System.Windows.Forms.Timer(this.components);
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = DockStyle.Fill;
            this.pictureBox1.Image = global::GARRENO_Launcher.Properties.Resources.splash;
            this.pictureBox1.Location = new Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(343, 117);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // tmrNext
            // 
            this.tmrNext.Enabled = true;
            this.tmrNext.Interval = 1500;
            this.tmrNext.Tick += new EventHandler(this.tmrNext_Tick);
            // 
            // frmSplash
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(343, 117);
            this.Controls.Add(this.pictureBox1);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmSplash";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "GARRENO";
            this.Load += new EventHandler(this.frmSplash_Load);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
