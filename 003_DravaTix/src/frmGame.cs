using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using MapEngine;

namespace DravaTix
{
    /// <summary>
    /// The game window: draws the map with MapEngine, passes the player's clicks to the Server and
    /// shows what the Server reports.
    /// </summary>
    public class frmGame : Form
    {
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem mnuOpen;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem mnuExit;
        private Button cmdPlay;
        private Button cmdPause;
        private Label lblClock;
        private Panel pnlMap;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel lblTrainInfo;
        private IContainer components = null;

        private Server server;

        public frmGame()
        {
            InitializeComponent();
        }

        private void mnuOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Maps|*.map";
            ofd.InitialDirectory = Environment.CurrentDirectory;
            if (ofd.ShowDialog() != DialogResult.OK)
                return;
            try
            {
                Map map = Map.LoadMap(ofd.FileName);

                ofd = new OpenFileDialog();
                ofd.Filter = "Activities|*.act";
                ofd.InitialDirectory = Environment.CurrentDirectory;
                if (ofd.ShowDialog() != DialogResult.OK)
                    return;

                openGame(map, ActivityEngine.ActivityEngine.Open(ofd.FileName, map));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void openGame(Map map, ActivityEngine.ActivityEngine activity)
        {
            Server newServer = new Server(activity, map);
            if (server != null)
                server.StopTick();
            server = newServer;

            server.Ticked += server_Ticked;
            server.GUITrackUpdate += server_GUITrackUpdate;
            server.GUISwitchUpdate += server_GUISwitchUpdate;
            server.GUISignalUpdate += server_GUISignalUpdate;
            server.ActivityEnded += server_ActivityEnded;

            map.SignalClicked += map_SignalClicked;
            map.SwitchClicked += map_SwitchClicked;
            map.TrackHovered += map_TrackHovered;
            map.SwitchHovered += map_SwitchHovered;
            map.TrackDoubleClicked += map_TrackDoubleClicked;
            map.SwitchDoubleClicked += map_SwitchDoubleClicked;

            Map.MapImages images = new Map.MapImages();
            images.trackUnoccupied = Properties.Resources.track;
            images.trackOccupied = Properties.Resources.track_occupied;
            images.trackCleared = Properties.Resources.track_cleared;
            images.signalLeft = Properties.Resources.signal_red_left;
            images.signalRight = Properties.Resources.signal_red;
            images.switchUpLeft = Properties.Resources.switch_normal_up_left;
            images.switchUpRight = Properties.Resources.switch_normal_up_right;
            images.switchDownLeft = Properties.Resources.switch_normal_down_left;
            images.switchDownRight = Properties.Resources.switch_normal_down_right;
            map.placeControls(pnlMap, images);
            pnlMap.Size = new Size(map.Width, map.Height);
            this.ClientSize = new Size(Math.Max(map.Width, 400), pnlMap.Bottom + statusStrip1.Height);

            this.Text = map.Name + " - " + activity.ActivityName + " | GARRENO | DravaTix";
            lblClock.Text = server.ActivityStartTime.ToLongTimeString();
            lblTrainInfo.Text = "";
            setPlaying(false);
        }

        private void setPlaying(bool playing)
        {
            cmdPlay.Image = playing ? Properties.Resources.play_selected : Properties.Resources.play;
            cmdPause.Image = playing ? Properties.Resources.pause : Properties.Resources.pause_selected;
        }

        private void cmdPlay_Click(object sender, EventArgs e)
        {
            if (server == null)
                return;
            server.StartTick();
            setPlaying(true);
        }

        private void cmdPause_Click(object sender, EventArgs e)
        {
            if (server == null)
                return;
            server.StopTick();
            setPlaying(false);
        }

        /// <summary>
        /// The Server raises its events on its tick thread, so they are carried over to the
        /// window's thread; the Server is not held up while the window draws.
        /// </summary>
        private void onWindowThread(MethodInvoker action)
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
                BeginInvoke(action);
            else
                action();
        }

        private void server_Ticked(object sender, TickEventArgs e)
        {
            onWindowThread(delegate { lblClock.Text = e.CurrentTime.ToLongTimeString(); });
        }

        private void server_GUITrackUpdate(object sender, TrackUpdateEventArgs e)
        {
            string name = "track";
            if (e.Status == Track.Status.Occupied) name += "_occupied";
            if (e.Status == Track.Status.Cleared) name += "_cleared";
            setImage(e.ID, name);
        }

        private void server_GUISwitchUpdate(object sender, SwitchUpdateEventArgs e)
        {
            string name = "switch_" + (e.IsDiverging ? "diverge" : "normal") + "_" + e.Orientation.ToLower() + "_" + e.Direction.ToLower();
            if (e.Status == Switch.Status.Occupied) name += "_occupied";
            if (e.Status == Switch.Status.Cleared) name += "_cleared";
            setImage(e.ID, name);
        }

        private void server_GUISignalUpdate(object sender, SignalUpdateEventArgs e)
        {
            string name = e.State == Signal.State.Clear ? "signal_green" : "signal_red";
            if (e.Direction == Signal.Direction.Left) name += "_left";
            setImage(e.ID, name);
        }

        private void setImage(string ID, string imageName)
        {
            onWindowThread(delegate
            {
                PictureBox pic = pnlMap.Controls[ID] as PictureBox;
                if (pic != null)
                    pic.Image = (Image)Properties.Resources.ResourceManager.GetObject(imageName);
            });
        }

        private void server_ActivityEnded(object sender, EventArgs e)
        {
            onWindowThread(delegate
            {
                setPlaying(false);
                MessageBox.Show("The activity has ended.", "GARRENO | DravaTix", MessageBoxButtons.OK, MessageBoxIcon.Information);
            });
        }

        private void map_SignalClicked(object sender, SignalClickedEventArgs e)
        {
            try
            {
                server.SignalClicked(e.SignalClicked.ID);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Signal " + e.SignalClicked.ID, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void map_SwitchClicked(object sender, SwitchEventArgs e)
        {
            try
            {
                server.SwitchClicked(e.Switch.ID);
            }
            catch (Exception ex)
            {
                // A switch holding a train gives its refusal in the status line, not a modal box,
                // so that a double-click still reaches the switch and opens the train's window.
                if (server.BasicTrainInfo(e.Switch.ID) != null)
                    lblTrainInfo.Text = ex.Message.Replace("\n\n*", "");
                else
                    MessageBox.Show(ex.Message, "Switch " + e.Switch.ID, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void map_TrackHovered(object sender, TrackEventArgs e)
        {
            lblTrainInfo.Text = server.BasicTrainInfo(e.Track.ID) ?? "";
        }

        private void map_SwitchHovered(object sender, SwitchEventArgs e)
        {
            lblTrainInfo.Text = server.BasicTrainInfo(e.Switch.ID) ?? "";
        }

        private void map_TrackDoubleClicked(object sender, TrackEventArgs e)
        {
            showTrainInfo(e.Track.ID);
        }

        private void map_SwitchDoubleClicked(object sender, SwitchEventArgs e)
        {
            showTrainInfo(e.Switch.ID);
        }

        private void showTrainInfo(string EntityID)
        {
            // Only an entity holding a train has detailed information.
            if (server.BasicTrainInfo(EntityID) == null)
                return;
            frmTrainInfo info = new frmTrainInfo(server.DetailedTrainInfo(EntityID));
            info.Show(this);
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            Process p = new Process();
            p.StartInfo = new ProcessStartInfo("GARRENO_Launcher.exe");
            p.Start();
            this.Close();
        }

        private void frmGame_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (server != null)
                server.StopTick();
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
            this.menuStrip1 = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.mnuOpen = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.mnuExit = new ToolStripMenuItem();
            this.cmdPlay = new Button();
            this.cmdPause = new Button();
            this.lblClock = new Label();
            this.pnlMap = new Panel();
            this.statusStrip1 = new StatusStrip();
            this.lblTrainInfo = new ToolStripStatusLabel();
            this.menuStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
            this.fileToolStripMenuItem});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new Size(640, 24);
            this.menuStrip1.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.mnuOpen,
            this.toolStripMenuItem1,
            this.mnuExit});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "File";
            // 
            // mnuOpen
            // 
            this.mnuOpen.Name = "mnuOpen";
            this.mnuOpen.ShortcutKeys = ((Keys)((Keys.Control | Keys.O)));
            this.mnuOpen.Text = "Open";
            this.mnuOpen.Click += new EventHandler(this.mnuOpen_Click);
            // 
            // mnuExit
            // 
            this.mnuExit.Name = "mnuExit";
            this.mnuExit.Text = "&Exit";
            this.mnuExit.Click += new EventHandler(this.mnuExit_Click);
            // 
            // cmdPlay
            // 
            this.cmdPlay.Image = global::DravaTix.Properties.Resources.play;
            this.cmdPlay.Location = new Point(4, 28);
            this.cmdPlay.Name = "cmdPlay";
            this.cmdPlay.Size = new Size(32, 32);
            this.cmdPlay.TabIndex = 1;
            this.cmdPlay.Click += new EventHandler(this.cmdPlay_Click);
            // 
            // cmdPause
            // 
            this.cmdPause.Image = global::DravaTix.Properties.Resources.pause_selected;
            this.cmdPause.Location = new Point(40, 28);
            this.cmdPause.Name = "cmdPause";
            this.cmdPause.Size = new Size(32, 32);
            this.cmdPause.TabIndex = 2;
            this.cmdPause.Click += new EventHandler(this.cmdPause_Click);
            // 
            // lblClock
            // 
            this.lblClock.Font = new Font(FontFamily.GenericMonospace, 14F, FontStyle.Bold);
            this.lblClock.ForeColor = Color.Yellow;
            this.lblClock.Location = new Point(80, 32);
            this.lblClock.Name = "lblClock";
            this.lblClock.Size = new Size(160, 24);
            this.lblClock.Text = "--:--:--";
            // 
            // pnlMap
            // 
            this.pnlMap.Location = new Point(0, 64);
            this.pnlMap.Name = "pnlMap";
            this.pnlMap.Size = new Size(640, 400);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {
            this.lblTrainInfo});
            this.statusStrip1.Name = "statusStrip1";
            // A fixed height: the empty strip would size itself to a few pixels, and the window is
            // sized from it.
            this.statusStrip1.AutoSize = false;
            this.statusStrip1.Size = new Size(660, 22);
            this.statusStrip1.TabIndex = 3;
            // 
            // lblTrainInfo
            // 
            this.lblTrainInfo.Name = "lblTrainInfo";
            this.lblTrainInfo.ForeColor = Color.Black;
            // 
            // frmGame
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(660, 500);
            this.Controls.Add(this.pnlMap);
            this.Controls.Add(this.lblClock);
            this.Controls.Add(this.cmdPause);
            this.Controls.Add(this.cmdPlay);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "frmGame";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "GARRENO | DravaTix";
            this.FormClosing += new FormClosingEventHandler(this.frmGame_FormClosing);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
