/*
 * Edits the timetable of trains for one map and reads and writes it through ActivityEngine. A map
 * is chosen first, by New or Open, through askForMap. setMap then resets the form and fills the
 * arrival and departure drop-downs with that map's handoff IDs. Save starts disabled and is
 * enabled by setMap. Each save builds a fresh activity from the text boxes and every grid row and
 * writes it to fileName, asking for a name the first time. Exit starts the launcher program and
 * then closes the window.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using MapEngine;

namespace GARRENO_ActivityEditor
{
    /// <summary>
    /// The activity editor: a map's timetable of trains, made and saved with ActivityEngine.
    /// </summary>
    public class frmActivity : Form
    {
        private MenuStrip menuStrip1;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem mnuNew;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripMenuItem mnuOpen;
        private ToolStripMenuItem mnuSave;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem mnuExit;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        private TextBox txtName;
        private TextBox txtStart;
        private ComboBox cboEnd;
        private NumericUpDown numRatio;
        private DataGridView dtaTrains;
        private DataGridViewTextBoxColumn colID;
        private DataGridViewComboBoxColumn colArrival;
        private DataGridViewComboBoxColumn colDeparture;
        private DataGridViewTextBoxColumn colArrivalTime;
        private DataGridViewComboBoxColumn colDirection;
        private IContainer components = null;

        /// <summary>
        /// Null until New or Open succeeds, which is why Save is created disabled.
        /// </summary>
        private Map map;
        /// <summary>
        /// Empty means the activity has no file yet, so the next Save asks for one.
        /// </summary>
        private string fileName = "";

        public frmActivity()
        {
            InitializeComponent();
        }

        private Map askForMap()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Maps|*.map";
            ofd.InitialDirectory = Environment.CurrentDirectory;
            if (ofd.ShowDialog() != DialogResult.OK)
                return null;
            // A cancelled dialog returns null, and both callers then leave the current map and
            // rows untouched.
            return Map.LoadMap(ofd.FileName);
        }

        /// <summary>
        /// Shows an empty activity for the map; trains arrive and depart at its handoffs.
        /// </summary>
        private void setMap(Map newMap)
        {
            map = newMap;
            // Clearing fileName makes the next Save ask for a file, even when an opened activity
            // was shown before.
            fileName = "";
            dtaTrains.Rows.Clear();
            colArrival.Items.Clear();
            colDeparture.Items.Clear();
            // Both combo columns get the same handoff IDs, so any handoff can be chosen as either
            // the arrival or the departure.
            foreach (Map.Handoff h in map.getHandoffs())
            {
                colArrival.Items.Add(h.ID);
                colDeparture.Items.Add(h.ID);
            }
            txtName.Text = "";
            txtStart.Text = "08:00:00";
            cboEnd.Text = "infinite";
            numRatio.Value = 1;
            mnuSave.Enabled = true;
            this.Text = map.Name + " | GARRENO | Activity Editor";
        }

        private void mnuNew_Click(object sender, EventArgs e)
        {
            Map newMap = askForMap();
            if (newMap != null)
                setMap(newMap);
        }

        private void mnuOpen_Click(object sender, EventArgs e)
        {
            Map newMap = askForMap();
            if (newMap == null)
                return;

            // The map is asked for first because it is passed to ActivityEngine.Open along with
            // the activity file.
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "Activities|*.act";
            ofd.InitialDirectory = Environment.CurrentDirectory;
            if (ofd.ShowDialog() != DialogResult.OK)
                return;

            ActivityEngine.ActivityEngine activity;
            decimal ratio;
            try
            {
                activity = ActivityEngine.ActivityEngine.Open(ofd.FileName, newMap);
                ratio = decimal.Parse(activity.Ratio);
                // The ratio is checked inside the try because setting numRatio.Value outside
                // Minimum..Maximum would throw after the form had already been reset. For example,
                // a ratio of 0 or 1500 is reported here, and the current activity stays on screen.
                if (ratio < numRatio.Minimum || ratio > numRatio.Maximum)
                    throw new Exception("The speed ratio " + activity.Ratio + " is outside " + numRatio.Minimum + " to " + numRatio.Maximum + ".");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // setMap runs only after the file has been read without error, so a failed open
            // changes nothing. setMap clears fileName, so the name is set afterwards.
            setMap(newMap);
            fileName = ofd.FileName;
            txtName.Text = activity.ActivityName;
            txtStart.Text = activity.StartTime;
            cboEnd.Text = activity.EndTime;
            numRatio.Value = ratio;
            foreach (ActivityEngine.ActivityEngine.Train t in activity.getTrains())
                dtaTrains.Rows.Add(t.ID, t.Arrival, t.Departure, t.ArrivalTime, t.Direction);
        }

        private void mnuSave_Click(object sender, EventArgs e)
        {
            // the cell still being typed is saved too
            dtaTrains.EndEdit();
            // The name is asked for only once; later saves overwrite the same file.
            if (fileName == "")
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "Activities|*.act";
                sfd.InitialDirectory = Environment.CurrentDirectory;
                if (sfd.ShowDialog() != DialogResult.OK)
                    return;
                fileName = sfd.FileName;
            }

            // The ratio is passed as the decimal's text, so a ratio of 1 becomes "1".
            ActivityEngine.ActivityEngine activity = ActivityEngine.ActivityEngine.Create(txtName.Text, map,
                txtStart.Text, cboEnd.Text, numRatio.Value.ToString());
            try
            {
                foreach (DataGridViewRow row in dtaTrains.Rows)
                {
                    // The grid's empty row for adding new trains is skipped. Convert.ToString
                    // turns an empty cell's null into an empty string before it reaches addTrain.
                    if (row.IsNewRow)
                        continue;
                    activity.addTrain(Convert.ToString(row.Cells["colID"].Value), Convert.ToString(row.Cells["colArrival"].Value),
                        Convert.ToString(row.Cells["colDeparture"].Value), Convert.ToString(row.Cells["colArrivalTime"].Value),
                        Convert.ToString(row.Cells["colDirection"].Value));
                }
            }
            catch (Exception ex)
            {
                // If addTrain throws on any row, nothing is written, but fileName keeps the name
                // chosen above.
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            activity.saveMap(fileName);
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            Process p = new Process();
            // The launcher is started by its bare file name before this window closes.
            p.StartInfo = new ProcessStartInfo("GARRENO_Launcher.exe");
            p.Start();
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Makes the auto-sized field captions at x 12. Each top is 3 pixels below its control, for
        /// example 35 for the caption against txtName at 32.
        /// </summary>
        private Label caption(string text, int top)
        {
            Label lbl = new Label();
            lbl.AutoSize = true;
            lbl.Location = new Point(12, top);
            lbl.Text = text;
            return lbl;
        }

        private void InitializeComponent()
        {
            this.menuStrip1 = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.mnuNew = new ToolStripMenuItem();
            this.toolStripMenuItem1 = new ToolStripSeparator();
            this.mnuOpen = new ToolStripMenuItem();
            this.mnuSave = new ToolStripMenuItem();
            this.toolStripMenuItem2 = new ToolStripSeparator();
            this.mnuExit = new ToolStripMenuItem();
            this.label1 = caption("Name:", 35);
            this.label2 = caption("Start time:", 61);
            this.label3 = caption("End time:", 87);
            this.label4 = caption("Speed ratio:", 113);
            this.txtName = new TextBox();
            this.txtStart = new TextBox();
            this.cboEnd = new ComboBox();
            this.numRatio = new NumericUpDown();
            this.dtaTrains = new DataGridView();
            this.colID = new DataGridViewTextBoxColumn();
            this.colArrival = new DataGridViewComboBoxColumn();
            this.colDeparture = new DataGridViewComboBoxColumn();
            this.colArrivalTime = new DataGridViewTextBoxColumn();
            this.colDirection = new DataGridViewComboBoxColumn();
            this.menuStrip1.SuspendLayout();
            ((ISupportInitialize)(this.numRatio)).BeginInit();
            ((ISupportInitialize)(this.dtaTrains)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new ToolStripItem[] {
            this.fileToolStripMenuItem});
            this.menuStrip1.Location = new Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.TabIndex = 0;
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
            this.mnuNew,
            this.toolStripMenuItem1,
            this.mnuOpen,
            this.mnuSave,
            this.toolStripMenuItem2,
            this.mnuExit});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Text = "File";
            // 
            // mnuNew
            // 
            this.mnuNew.Name = "mnuNew";
            this.mnuNew.ShortcutKeys = ((Keys)((Keys.Control | Keys.N)));
            this.mnuNew.Text = "New";
            this.mnuNew.Click += new EventHandler(this.mnuNew_Click);
            // 
            // mnuOpen
            // 
            this.mnuOpen.Name = "mnuOpen";
            this.mnuOpen.ShortcutKeys = ((Keys)((Keys.Control | Keys.O)));
            this.mnuOpen.Text = "Open";
            this.mnuOpen.Click += new EventHandler(this.mnuOpen_Click);
            // 
            // mnuSave
            // 
            this.mnuSave.Enabled = false;
            this.mnuSave.Name = "mnuSave";
            this.mnuSave.ShortcutKeys = ((Keys)((Keys.Control | Keys.S)));
            this.mnuSave.Text = "Save";
            this.mnuSave.Click += new EventHandler(this.mnuSave_Click);
            // 
            // mnuExit
            // 
            this.mnuExit.Name = "mnuExit";
            this.mnuExit.Text = "&Exit";
            this.mnuExit.Click += new EventHandler(this.mnuExit_Click);
            // 
            // txtName
            // 
            this.txtName.Location = new Point(90, 32);
            this.txtName.Name = "txtName";
            this.txtName.Size = new Size(160, 20);
            this.txtName.TabIndex = 1;
            // 
            // txtStart
            // 
            this.txtStart.Location = new Point(90, 58);
            this.txtStart.Name = "txtStart";
            this.txtStart.Size = new Size(160, 20);
            this.txtStart.TabIndex = 2;
            // 
            // cboEnd
            // 
            this.cboEnd.Items.AddRange(new object[] { "infinite" });
            this.cboEnd.Location = new Point(90, 84);
            this.cboEnd.Name = "cboEnd";
            this.cboEnd.Size = new Size(160, 21);
            this.cboEnd.TabIndex = 3;
            // 
            // numRatio
            // 
            this.numRatio.Location = new Point(90, 111);
            this.numRatio.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this.numRatio.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numRatio.Name = "numRatio";
            this.numRatio.Size = new Size(160, 20);
            this.numRatio.TabIndex = 4;
            this.numRatio.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // dtaTrains
            // 
            this.dtaTrains.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.dtaTrains.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dtaTrains.Columns.AddRange(new DataGridViewColumn[] {
            this.colID,
            this.colArrival,
            this.colDeparture,
            this.colArrivalTime,
            this.colDirection});
            this.dtaTrains.Location = new Point(12, 140);
            this.dtaTrains.Name = "dtaTrains";
            this.dtaTrains.Size = new Size(520, 220);
            this.dtaTrains.TabIndex = 5;
            // 
            // colID
            // 
            this.colID.HeaderText = "ID";
            this.colID.Name = "colID";
            // 
            // colArrival
            // 
            this.colArrival.HeaderText = "Arrival";
            this.colArrival.Name = "colArrival";
            // 
            // colDeparture
            // 
            this.colDeparture.HeaderText = "Departure";
            this.colDeparture.Name = "colDeparture";
            // 
            // colArrivalTime
            // 
            this.colArrivalTime.HeaderText = "Arrival Time";
            this.colArrivalTime.Name = "colArrivalTime";
            this.colArrivalTime.ToolTipText = "Minutes after the start (the train recurs) or a time";
            // 
            // colDirection
            // 
            this.colDirection.HeaderText = "Direction";
            this.colDirection.Items.AddRange(new object[] { "Left", "Right" });
            this.colDirection.Name = "colDirection";
            // 
            // frmActivity
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(544, 372);
            this.Controls.AddRange(new Control[] { this.label1, this.label2, this.label3, this.label4,
                this.txtName, this.txtStart, this.cboEnd, this.numRatio, this.dtaTrains, this.menuStrip1 });
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "frmActivity";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "GARRENO | Activity Editor";
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            ((ISupportInitialize)(this.numRatio)).EndInit();
            ((ISupportInitialize)(this.dtaTrains)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
