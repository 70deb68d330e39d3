/*
 * Two property dialogs edit the parts of a layout through the frmEditor held in their public
 * editor field. The handoff dialog links one side of a handoff to a track and can also set the
 * matching link on that track. The signal dialog lists a signal's tracks, each with four start/end
 * flags, in a grid. Both pick a track on the editor the same way: they turn on TrackSelectMode,
 * clear ControlTag, re-enable the editor, park themselves at the screen corner and wait for the
 * editor's next EnabledChanged. The handler then reads ControlTag as the picked control. Closing
 * either form detaches that handler and resets the editor's pick state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace BelraNix
{
    public class frmEditorHandoffProp : System.Windows.Forms.Form
    {
        /// <summary>
        /// Must be set before the form is shown; every handler, including FormClosing, dereferences
        /// it.
        /// </summary>
        public frmEditor editor;
        /// <summary>
        /// Name of the handoff control inside the editor's pnlLayout; it is used to look that
        /// control up when a track's back-reference is set.
        /// </summary>
        public string HandoffName;
        /// <summary>
        /// Position saved before a pick moves the dialog to (0,0), restored when the pick ends.
        /// </summary>
        private System.Drawing.Point location;
        /// <summary>
        /// Combo index last accepted, compared with the new index to tell a user change from a
        /// revert, and used to name the side being cleared.
        /// </summary>
        private int selectedIndex;
        private System.Windows.Forms.Button cmdSide;
        private System.Windows.Forms.Label lblSide;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Button cmdOK;
        private System.Windows.Forms.TextBox txtID;
        private System.Windows.Forms.ComboBox cboSide;
        private IContainer components = null;

        public frmEditorHandoffProp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// cboSide.Text is set while lblSide is still empty, so any SelectedIndexChanged raised
        /// here asks nothing; selectedIndex is recorded last as the baseline.
        /// </summary>
        public void setupForm(string ID, Direction Side, string SideValue)
        {
            txtID.Text = ID;
            cboSide.Text = Side.ToString();
            lblSide.Text = SideValue;
            selectedIndex = cboSide.SelectedIndex;
        }

        public enum Direction { onLeft, onRight };

        private void cboSide_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A change back to the recorded side, as when a declined change is reverted, asks
            // nothing.
            if (lblSide.Text != "" && cboSide.SelectedIndex != selectedIndex)
            {
                // On Yes both sides of the handoff are cleared in the editor. On No the combo is
                // set back, which re-enters this handler with equal indices and is absorbed by the
                // else branch.
                if (MessageBox.Show("This will clear both the " + cboSide.Items[selectedIndex].ToString() + " property of the handoff and it's corresponding track property.\n\nProceed?", "Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                {
                    editor.propUpdateHandoff_updateSide(EditorMap.Direction.Left, null);
                    editor.propUpdateHandoff_updateSide(EditorMap.Direction.Right, null);
                    if (cboSide.Text == "OnLeft")
                    {
                        editor.propUpdateAdjacent("Left", lblSide.Text, null);
                        // The Track is read from the Tag of the control named in lblSide, so the
                        // label must still hold the name here; it is emptied only afterwards.
                        frmEditor.Track trk = (frmEditor.Track)editor.Controls["pnlLayout"].Controls[lblSide.Text].Tag;
                        trk.OnLeft = null;
                    }
                    else
                    {
                        editor.propUpdateAdjacent("Right", lblSide.Text, null);
                        frmEditor.Track trk = (frmEditor.Track)editor.Controls["pnlLayout"].Controls[lblSide.Text].Tag;
                        trk.OnRight = null;
                    }
                    // With the label empty, later side changes ask nothing until a track is picked
                    // again.
                    lblSide.Text = "";
                    selectedIndex = cboSide.SelectedIndex;
                }
                else
                    cboSide.SelectedIndex = selectedIndex;
            }
            else
                selectedIndex = cboSide.SelectedIndex;
        }

        /// <summary>
        /// Enabled is set before subscribing, so this form's own re-enable of the editor cannot
        /// trigger the handler. Only the editor's next EnabledChanged ends the pick.
        /// </summary>
        private void cmdSide_Click(object sender, EventArgs e)
        {
            location = this.Location;
            this.Location = new System.Drawing.Point(0, 0);
            editor.TrackSelectMode = true;
            editor.ControlTag = null;
            editor.Enabled = true;
            editor.EnabledChanged += new EventHandler(editor_EnabledChanged);
        }

        void editor_EnabledChanged(object sender, EventArgs e)
        {
            // Detaching first makes the handler run once per pick; PerformClick below subscribes
            // again for a retry.
            editor.EnabledChanged -= new EventHandler(editor_EnabledChanged);
            this.Location = location;
            this.Focus();
            // ControlTag is still null if the editor changed state without a pick; then only
            // position and focus come back.
            if (editor.ControlTag != null)
            {
                // A handoff is joined only to a track, so selection restarts on anything else.
                if (!(((Control)editor.ControlTag).Tag is frmEditor.Track))
                {
                    // Restarts the pick; cmdSide_Click saves the position just restored.
                    cmdSide.PerformClick();
                }
                else
                {
                    EditorMap.Direction side;
                    if (cboSide.Text == "OnLeft")
                        side = EditorMap.Direction.Left;
                    else
                        side = EditorMap.Direction.Right;
                    Control ctrl = (Control)editor.ControlTag;
                    // The handoff side is stored before the prompt, so answering No still leaves
                    // the handoff linked to the track.
                    editor.propUpdateHandoff_updateSide(side, ctrl.Name);
                    this.lblSide.Text = ctrl.Name;
                    // Prompt text only: the track's opposite side faces the handoff, e.g. a
                    // handoff OnLeft asks about the track's onRight.
                    string onSide = "";
                    if (cboSide.Text == "OnLeft")
                        onSide = "onRight";
                    else
                        onSide = "OnLeft";
                    if (MessageBox.Show("Set '" + ctrl.Name + "' " + onSide + " property to handoff '" + this.HandoffName + "' to match?" , "Question", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {
                        frmEditor.Track trk = (frmEditor.Track)ctrl.Tag;
                        // For side Right the track's OnLeft gets the handoff control and its name
                        // is recorded through propUpdateAdjacent; side Left mirrors this on
                        // OnRight.
                        if (side == EditorMap.Direction.Right)
                        {
                            trk.OnLeft = editor.Controls["pnlLayout"].Controls[this.HandoffName];
                            editor.propUpdateAdjacent("Left", ctrl.Name, HandoffName);
                        }
                        if (side == EditorMap.Direction.Left)
                        {
                            trk.OnRight = editor.Controls["pnlLayout"].Controls[this.HandoffName];
                            editor.propUpdateAdjacent("Right", ctrl.Name, HandoffName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only an empty ID is rejected here. propUpdateHandoff_updateID returning false is treated
        /// as a duplicate name and the dialog stays open. Side links were already sent to the
        /// editor, so OK commits just the ID.
        /// </summary>
        private void cmdOK_Click(object sender, EventArgs e)
        {
            if (txtID.Text == "")
            {
                MessageBox.Show("Enter valid ID.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                if (editor.propUpdateHandoff_updateID(txtID.Text))
                {
                    editor.Enabled = true;
                    this.Close();
                }
                else
                {
                    MessageBox.Show("Name already exists!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }                
            }
        }

        /// <summary>
        /// Side changes were already applied to the editor, so Cancel leaves them in place and only
        /// closes.
        /// </summary>
        private void cmdCancel_Click(object sender, EventArgs e)
        {
            editor.Enabled = true;
            this.Close();
        }

        private void frmEditorHandoffProp_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Every close path, the title bar's too, ends a pick still under way and re-enables
            // the editor.
            editor.EnabledChanged -= new EventHandler(editor_EnabledChanged);
            editor.ControlTag = null;
            editor.TrackSelectMode = false;
            editor.Enabled = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The combo's item strings "OnLeft" and "OnRight" are the exact texts the handlers compare
        /// against. cmdCancel is the CancelButton, so Esc runs cmdCancel_Click.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = 
                new System.ComponentModel.ComponentResourceManager(typeof(frmEditorHandoffProp));
            this.cmdSide = new System.Windows.Forms.Button();
            this.lblSide = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdOK = new System.Windows.Forms.Button();
            this.txtID = new System.Windows.Forms.TextBox();
            this.cboSide = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // cmdSide
            // 
            this.cmdSide.Image = global::BelraNix.Properties.Resources.select_icon1;
            this.cmdSide.Location = new System.Drawing.Point(212, 32);
            this.cmdSide.Name = "cmdSide";
            this.cmdSide.Size = new System.Drawing.Size(39, 30);
            this.cmdSide.TabIndex = 15;
            this.cmdSide.UseVisualStyleBackColor = true;
            this.cmdSide.Click += new System.EventHandler(this.cmdSide_Click);
            // 
            // lblSide
            // 
            this.lblSide.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lblSide.Location = new System.Drawing.Point(84, 37);
            this.lblSide.Name = "lblSide";
            this.lblSide.Size = new System.Drawing.Size(122, 20);
            this.lblSide.TabIndex = 10;
            this.lblSide.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(57, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(21, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "ID:";
            // 
            // cmdCancel
            // 
            this.cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdCancel.Location = new System.Drawing.Point(95, 68);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(75, 23);
            this.cmdCancel.TabIndex = 14;
            this.cmdCancel.Text = "Cancel";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // cmdOK
            // 
            this.cmdOK.Location = new System.Drawing.Point(176, 68);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(75, 23);
            this.cmdOK.TabIndex = 13;
            this.cmdOK.Text = "OK";
            this.cmdOK.UseVisualStyleBackColor = true;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // txtID
            // 
            this.txtID.Location = new System.Drawing.Point(84, 6);
            this.txtID.Name = "txtID";
            this.txtID.Size = new System.Drawing.Size(167, 20);
            this.txtID.TabIndex = 7;
            // 
            // cboSide
            // 
            this.cboSide.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSide.FormattingEnabled = true;
            this.cboSide.Items.AddRange(new object[] {
            "OnLeft",
            "OnRight"});
            this.cboSide.Location = new System.Drawing.Point(12, 37);
            this.cboSide.Name = "cboSide";
            this.cboSide.Size = new System.Drawing.Size(66, 21);
            this.cboSide.TabIndex = 16;
            this.cboSide.SelectedIndexChanged += new System.EventHandler(this.cboSide_SelectedIndexChanged);
            // 
            // frmEditorHandoffProp
            // 
            this.AcceptButton = this.cmdOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdCancel;
            this.ClientSize = new System.Drawing.Size(269, 103);
            this.Controls.Add(this.cboSide);
            this.Controls.Add(this.cmdSide);
            this.Controls.Add(this.lblSide);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.txtID);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmEditorHandoffProp";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Handoff Properties";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmEditorHandoffProp_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
    public class frmEditorSignalControls : System.Windows.Forms.Form
    {

        /// <summary>
        /// One row per track of the signal's block; column 0 holds the control name and the other
        /// four hold its start/end flags.
        /// </summary>
        private System.Windows.Forms.DataGridView dtaTracks;
        private System.Windows.Forms.DataGridViewTextBoxColumn colID;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colStartLeft;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colStartRight;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colEndLeft;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colEndRight;
        private System.Windows.Forms.Button cmdSave;
        private System.Windows.Forms.Button cmdClose;
        private System.Windows.Forms.Button cmdAddTrack;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button cmdRemove;
        public frmEditor editor;
        public string SignalName;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        
        /// <summary>
        /// The column Names set here are the keys the handlers index cells by. With
        /// AllowUserToAddRows off, rows come only from addTrack.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = 
                new System.ComponentModel.ComponentResourceManager(typeof(frmEditorSignalControls));
            this.dtaTracks = new System.Windows.Forms.DataGridView();
            this.colID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStartLeft = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colStartRight = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colEndLeft = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colEndRight = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.cmdSave = new System.Windows.Forms.Button();
            this.cmdClose = new System.Windows.Forms.Button();
            this.cmdAddTrack = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cmdRemove = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dtaTracks)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dtaTracks
            // 
            this.dtaTracks.AllowUserToAddRows = false;
            this.dtaTracks.AllowUserToDeleteRows = false;
            this.dtaTracks.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dtaTracks.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colID,
            this.colStartLeft,
            this.colStartRight,
            this.colEndLeft,
            this.colEndRight});
            this.dtaTracks.Dock = System.Windows.Forms.DockStyle.Left;
            this.dtaTracks.Location = new System.Drawing.Point(0, 0);
            this.dtaTracks.MultiSelect = false;
            this.dtaTracks.Name = "dtaTracks";
            this.dtaTracks.RowHeadersVisible = false;
            this.dtaTracks.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dtaTracks.Size = new System.Drawing.Size(323, 321);
            this.dtaTracks.TabIndex = 0;
            this.dtaTracks.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dtaTracks_CellContentClick);
            this.dtaTracks.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dtaTracks_CellValueChanged);
            // 
            // colID
            // 
            this.colID.HeaderText = "Track ID";
            this.colID.Name = "colID";
            // 
            // colStartLeft
            // 
            this.colStartLeft.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.colStartLeft.HeaderText = "StartLeft";
            this.colStartLeft.Name = "colStartLeft";
            this.colStartLeft.Width = 53;
            // 
            // colStartRight
            // 
            this.colStartRight.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.colStartRight.HeaderText = "StartRight";
            this.colStartRight.Name = "colStartRight";
            this.colStartRight.Width = 60;
            // 
            // colEndLeft
            // 
            this.colEndLeft.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.colEndLeft.HeaderText = "EndLeft";
            this.colEndLeft.Name = "colEndLeft";
            this.colEndLeft.Width = 50;
            // 
            // colEndRight
            // 
            this.colEndRight.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.colEndRight.HeaderText = "EndRight";
            this.colEndRight.Name = "colEndRight";
            this.colEndRight.Width = 57;
            // 
            // cmdSave
            // 
            this.cmdSave.Location = new System.Drawing.Point(416, 286);
            this.cmdSave.Name = "cmdSave";
            this.cmdSave.Size = new System.Drawing.Size(75, 23);
            this.cmdSave.TabIndex = 2;
            this.cmdSave.Text = "Save";
            this.cmdSave.UseVisualStyleBackColor = true;
            this.cmdSave.Click += new System.EventHandler(this.cmdSave_Click);
            // 
            // cmdClose
            // 
            this.cmdClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cmdClose.Location = new System.Drawing.Point(329, 286);
            this.cmdClose.Name = "cmdClose";
            this.cmdClose.Size = new System.Drawing.Size(75, 23);
            this.cmdClose.TabIndex = 3;
            this.cmdClose.Text = "Cancel";
            this.cmdClose.UseVisualStyleBackColor = true;
            this.cmdClose.Click += new System.EventHandler(this.cmdClose_Click);
            // 
            // cmdAddTrack
            // 
            this.cmdAddTrack.Location = new System.Drawing.Point(6, 19);
            this.cmdAddTrack.Name = "cmdAddTrack";
            this.cmdAddTrack.Size = new System.Drawing.Size(75, 23);
            this.cmdAddTrack.TabIndex = 0;
            this.cmdAddTrack.Text = "Add Track";
            this.cmdAddTrack.UseVisualStyleBackColor = true;
            this.cmdAddTrack.Click += new System.EventHandler(this.cmdAddTrack_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cmdRemove);
            this.groupBox1.Controls.Add(this.cmdAddTrack);
            this.groupBox1.Location = new System.Drawing.Point(329, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(169, 54);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Configuration";
            // 
            // cmdRemove
            // 
            this.cmdRemove.Location = new System.Drawing.Point(87, 19);
            this.cmdRemove.Name = "cmdRemove";
            this.cmdRemove.Size = new System.Drawing.Size(75, 23);
            this.cmdRemove.TabIndex = 1;
            this.cmdRemove.Text = "Remove";
            this.cmdRemove.UseVisualStyleBackColor = true;
            this.cmdRemove.Click += new System.EventHandler(this.cmdRemove_Click);
            // 
            // frmEditorSignalControls
            // 
            this.AcceptButton = this.cmdSave;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.cmdClose;
            this.ClientSize = new System.Drawing.Size(508, 321);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.cmdClose);
            this.Controls.Add(this.cmdSave);
            this.Controls.Add(this.dtaTracks);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmEditorSignalControls";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Signal Block Configuration";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmEditorSignalControls_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.dtaTracks)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private IContainer components = null;

        public frmEditorSignalControls()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds a row with the name cell first and the checkbox cells in grid column order.
        /// </summary>
        public void addTrack(string Name, bool startLeft, bool startRight, bool endLeft, bool endRight, bool isSwitch = false)
        {
            DataGridViewRow row = new DataGridViewRow();

            DataGridViewTextBoxCell dta_Name = new DataGridViewTextBoxCell();
            dta_Name.Value = Name;

            DataGridViewCheckBoxCell dta_startLeft = new DataGridViewCheckBoxCell();
            dta_startLeft.Value = startLeft;
            DataGridViewCheckBoxCell dta_startRight = new DataGridViewCheckBoxCell();
            dta_startRight.Value = startRight;
            DataGridViewCheckBoxCell dta_endLeft = new DataGridViewCheckBoxCell();
            dta_endLeft.Value = endLeft;
            DataGridViewCheckBoxCell dta_endRight = new DataGridViewCheckBoxCell();
            dta_endRight.Value =endRight;

            // A "switch" Tag is what makes CellValueChanged react to this row's start columns.
            // When a start flag is set and the switch direction is opposite to the signal's (Left
            // with "Right", or Right with "Left"), the modal option dialog opens before the row is
            // added.
            if (isSwitch)
            {
                row.Tag = "switch";
                if ((startLeft || startRight))
                {
                    if (((editor.propSignal_GetDirection() == frmEditor.Signal.Direction.Left && editor.propSignal_GetSwitchDirection(Name) == "Right")) || ((editor.propSignal_GetDirection() == frmEditor.Signal.Direction.Right && editor.propSignal_GetSwitchDirection(Name) == "Left")))
                    {
                        frmEditorSignalControlsSwitchOption opt = new frmEditorSignalControlsSwitchOption();
                        opt.SwitchName = Name;
                        opt.parent = this;
                        opt.ShowDialog();
                    }
                }
            }

            row.Cells.AddRange(dta_Name, dta_startLeft, dta_startRight, dta_endLeft, dta_endRight);
            dtaTracks.Rows.Add(row);
            // The colID column itself is not read-only, so each row's name cell is locked after
            // every add.
            foreach (DataGridViewRow r in dtaTracks.Rows)
            {
                r.Cells[0].ReadOnly = true;
            }
        }
        /// <summary>
        /// A non-null option is sent as one string, e.g. track "SW1" with option "X" gives "SW1|X";
        /// null removes the track's option instead.
        /// </summary>
        public void setSwitchOption(string trackName, string option)
        {
            if (option != null)
                editor.propUpdateSignal_switchOption(trackName + "|" + option);
            else
                editor.propSignal_RemoveSwitchOption(trackName);
        }
        /// <summary>
        /// Same pick sequence as the handoff dialog, with the saved position kept in
        /// screenLocation.
        /// </summary>
        private void cmdAddTrack_Click(object sender, EventArgs e)
        {
            editor.ControlTag = null;
            editor.TrackSelectMode = true;
            editor.Enabled = true;
            editor.EnabledChanged += new EventHandler(editor_EnabledChanged);
            this.screenLocation = this.Location;
            this.Location = new System.Drawing.Point(0, 0);
        }

        void editor_EnabledChanged(object sender, EventArgs e)
        {
            editor.EnabledChanged -= new EventHandler(editor_EnabledChanged);
            if (editor.ControlTag != null)
            {
                // Picking a handoff restores the position and restarts the pick instead of adding
                // a row.
                if (((Control)editor.ControlTag).Tag is frmEditor.Handoff)
                {
                    this.Location = this.screenLocation;
                    cmdAddTrack.PerformClick();
                }
                else
                {
                    this.Location = this.screenLocation;
                    this.Focus();
                    Control ctrl = (Control)editor.ControlTag;
                    if (ctrl.Tag is frmEditor.Track)
                    {
                        frmEditor.Track track = (frmEditor.Track)ctrl.Tag;
                        // Flags are copied from the track's current values. Switches go through
                        // the same call with isSwitch true, which may open the option dialog.
                        addTrack(((Control)editor.ControlTag).Name, track.StartLeft, track.StartRight, track.EndLeft, track.EndRight, false);
                    }
                    else if (ctrl.Tag is frmEditor.SwitchTag)
                    {
                        frmEditor.SwitchTag st = (frmEditor.SwitchTag)ctrl.Tag;
                        addTrack(((Control)editor.ControlTag).Name, st.StartLeft, st.StartRight, st.EndLeft, st.EndRight, true);
                    }
                    // The editor gets the new track at once, not at Save, so Cancel does not undo
                    // it.
                    editor.propUpdateSignal_AddTrack(((Control)editor.ControlTag).Name);
                }
            }
        }

        /// <summary>
        /// Only the two start columns of "switch" rows react. Checking one can open the option
        /// dialog under the same opposite-direction test as addTrack; unchecking clears the switch
        /// option.
        /// </summary>
        private void dtaTracks_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if ((dtaTracks.Columns[e.ColumnIndex].Name == "colStartLeft" || dtaTracks.Columns[e.ColumnIndex].Name == "colStartRight") && (string)dtaTracks.Rows[e.RowIndex].Tag == "switch")
            {
                // Reads the committed bool that EndEdit in CellContentClick pushes through.
                if ((bool)dtaTracks[e.ColumnIndex, e.RowIndex].Value)
                {
                    if (((editor.propSignal_GetDirection() == frmEditor.Signal.Direction.Left && editor.propSignal_GetSwitchDirection(dtaTracks.Rows[e.RowIndex].Cells["colID"].Value.ToString()) == "Right")) || ((editor.propSignal_GetDirection() == frmEditor.Signal.Direction.Right && editor.propSignal_GetSwitchDirection(dtaTracks.Rows[e.RowIndex].Cells["colID"].Value.ToString()) == "Left")))
                    {
                        frmEditorSignalControlsSwitchOption opt = new frmEditorSignalControlsSwitchOption();
                        opt.parent = this;
                        opt.SwitchName = dtaTracks.Rows[e.RowIndex].Cells["colID"].Value.ToString();
                        opt.ShowDialog();
                    }
                }
                else
                    setSwitchOption(dtaTracks.Rows[e.RowIndex].Cells["colID"].Value.ToString(), null);
            }
        }
        /// <summary>
        /// Dialog position saved while the editor pick is under way.
        /// </summary>
        private System.Drawing.Point screenLocation;
        private void dtaTracks_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // A checkbox edit is ended on click so CellValueChanged fires at once, and only once,
            // not after the cell loses focus.
            dtaTracks.EndEdit();
        }

        private void frmEditorSignalControls_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Every close path ends a pick still under way and re-enables the editor, including
            // Save and Cancel.
            editor.EnabledChanged -= new EventHandler(editor_EnabledChanged);
            editor.ControlTag = null;
            editor.TrackSelectMode = false;
            editor.Enabled = true;
        }

        /// <summary>
        /// Each row's four flags are sent one at a time; Convert.ToBoolean turns a null cell into
        /// false. Then the IDs are passed as a whole, in grid order, and closing resets the editor.
        /// </summary>
        private void cmdSave_Click(object sender, EventArgs e)
        {
            List<string> trackIDs = new List<string>();
            
            foreach (DataGridViewRow row in this.dtaTracks.Rows)
            {
                string ID = row.Cells["colID"].Value.ToString();
                trackIDs.Add(ID);
                editor.propUpdateSignal_updateTrack(ID, EditorMap.BoolUpdateType.EndLeft, Convert.ToBoolean(row.Cells["colEndLeft"].Value));
                editor.propUpdateSignal_updateTrack(ID, EditorMap.BoolUpdateType.EndRight, Convert.ToBoolean(row.Cells["colEndRight"].Value));
                editor.propUpdateSignal_updateTrack(ID, EditorMap.BoolUpdateType.StartLeft, Convert.ToBoolean(row.Cells["colStartLeft"].Value));
                editor.propUpdateSignal_updateTrack(ID, EditorMap.BoolUpdateType.StartRight, Convert.ToBoolean(row.Cells["colStartRight"].Value));
            }
            editor.propUpdateSignal(trackIDs.ToArray());
            this.Close();
        }

        /// <summary>
        /// Added or removed tracks and switch options already reached the editor; only flag edits
        /// made since opening are dropped.
        /// </summary>
        private void cmdClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Nothing happens without a current cell. The editor is told of the removal before the row
        /// is taken out of the grid.
        /// </summary>
        private void cmdRemove_Click(object sender, EventArgs e)
        {
            if (dtaTracks.CurrentCell == null)
                return;
            string trackId = dtaTracks["colID", dtaTracks.CurrentCell.RowIndex].Value.ToString();
            editor.propUpdateSignal_RemoveTrack(trackId);
            dtaTracks.Rows.RemoveAt(dtaTracks.CurrentCell.RowIndex);
        }
    }
}
