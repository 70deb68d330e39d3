namespace BelraNix
{
    partial class frmEditor
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            IP.Components.Toolbox.Tab tab1 = new IP.Components.Toolbox.Tab();
            IP.Components.Toolbox.Item item1 = new IP.Components.Toolbox.Item();
            IP.Components.Toolbox.Item item2 = new IP.Components.Toolbox.Item();
            IP.Components.Toolbox.Item item3 = new IP.Components.Toolbox.Item();
            IP.Components.Toolbox.Item item4 = new IP.Components.Toolbox.Item();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmEditor));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuNew = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuSave = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlLayout = new System.Windows.Forms.Panel();
            this.ctxMap = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mapPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxMapName = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxMapDimensions = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
            this.mapPiecesToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.trackToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPiecesTrackVisual = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxTrack = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.trackPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxTrackID = new System.Windows.Forms.ToolStripMenuItem();
            this.toolbox1 = new IP.Components.Toolbox(false);
            this.ctxSignal = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.signalPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuSignalName = new System.Windows.Forms.ToolStripMenuItem();
            this.directionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxSigDirectRight = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxSigDirectLeft = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
            this.mnuSigControls = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxHandoff = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.handoffPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem8 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxHandoffProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxSwitch = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.switchPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem9 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxSwitchProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.menuStrip1.SuspendLayout();
            this.ctxMap.SuspendLayout();
            this.ctxTrack.SuspendLayout();
            this.ctxSignal.SuspendLayout();
            this.ctxHandoff.SuspendLayout();
            this.ctxSwitch.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(747, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuNew,
            this.toolStripMenuItem1,
            this.mnuOpen,
            this.mnuSave,
            this.toolStripMenuItem2,
            this.mnuExit});
            this.fileToolStripMenuItem.ForeColor = System.Drawing.Color.Black;
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // mnuNew
            // 
            this.mnuNew.Name = "mnuNew";
            this.mnuNew.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.mnuNew.Size = new System.Drawing.Size(146, 22);
            this.mnuNew.Text = "New";
            this.mnuNew.Click += new System.EventHandler(this.mnuNew_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(143, 6);
            // 
            // mnuOpen
            // 
            this.mnuOpen.Name = "mnuOpen";
            this.mnuOpen.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.mnuOpen.Size = new System.Drawing.Size(146, 22);
            this.mnuOpen.Text = "Open";
            this.mnuOpen.Click += new System.EventHandler(this.mnuOpen_Click);
            // 
            // mnuSave
            // 
            this.mnuSave.Enabled = false;
            this.mnuSave.Name = "mnuSave";
            this.mnuSave.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.mnuSave.Size = new System.Drawing.Size(146, 22);
            this.mnuSave.Text = "Save";
            this.mnuSave.Click += new System.EventHandler(this.mnuSave_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(143, 6);
            // 
            // mnuExit
            // 
            this.mnuExit.Name = "mnuExit";
            this.mnuExit.Size = new System.Drawing.Size(146, 22);
            this.mnuExit.Text = "&Exit";
            this.mnuExit.Click += new System.EventHandler(this.mnuExit_Click);
            // 
            // pnlLayout
            // 
            this.pnlLayout.AllowDrop = true;
            this.pnlLayout.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pnlLayout.Location = new System.Drawing.Point(137, 24);
            this.pnlLayout.Name = "pnlLayout";
            this.pnlLayout.Size = new System.Drawing.Size(610, 442);
            this.pnlLayout.TabIndex = 2;
            this.pnlLayout.DragDrop += new System.Windows.Forms.DragEventHandler(this.panel_DragDrop);
            this.pnlLayout.DragEnter += new System.Windows.Forms.DragEventHandler(this.panel_DragEnter);
            this.pnlLayout.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pnlLayout_MouseDown);
            // 
            // ctxMap
            // 
            this.ctxMap.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mapPropertiesToolStripMenuItem,
            this.toolStripMenuItem5,
            this.ctxMapName,
            this.ctxMapDimensions,
            this.toolStripMenuItem4,
            this.mapPiecesToolStripMenuItem1});
            this.ctxMap.Name = "ctxMap";
            this.ctxMap.Size = new System.Drawing.Size(155, 126);
            this.ctxMap.Opening += new System.ComponentModel.CancelEventHandler(this.ctxMap_Opening);
            // 
            // mapPropertiesToolStripMenuItem
            // 
            this.mapPropertiesToolStripMenuItem.Enabled = false;
            this.mapPropertiesToolStripMenuItem.Name = "mapPropertiesToolStripMenuItem";
            this.mapPropertiesToolStripMenuItem.Size = new System.Drawing.Size(154, 22);
            this.mapPropertiesToolStripMenuItem.Text = "Map Properties";
            // 
            // toolStripMenuItem5
            // 
            this.toolStripMenuItem5.Name = "toolStripMenuItem5";
            this.toolStripMenuItem5.Size = new System.Drawing.Size(151, 6);
            // 
            // ctxMapName
            // 
            this.ctxMapName.Name = "ctxMapName";
            this.ctxMapName.Size = new System.Drawing.Size(154, 22);
            this.ctxMapName.Text = "Name";
            this.ctxMapName.Click += new System.EventHandler(this.mnuName_Click);
            // 
            // ctxMapDimensions
            // 
            this.ctxMapDimensions.Name = "ctxMapDimensions";
            this.ctxMapDimensions.Size = new System.Drawing.Size(154, 22);
            this.ctxMapDimensions.Text = "Dimensions";
            this.ctxMapDimensions.Click += new System.EventHandler(this.mnuDimensions_Click);
            // 
            // toolStripMenuItem4
            // 
            this.toolStripMenuItem4.Name = "toolStripMenuItem4";
            this.toolStripMenuItem4.Size = new System.Drawing.Size(151, 6);
            // 
            // mapPiecesToolStripMenuItem1
            // 
            this.mapPiecesToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.trackToolStripMenuItem1});
            this.mapPiecesToolStripMenuItem1.Name = "mapPiecesToolStripMenuItem1";
            this.mapPiecesToolStripMenuItem1.Size = new System.Drawing.Size(154, 22);
            this.mapPiecesToolStripMenuItem1.Text = "Map Pieces";
            // 
            // trackToolStripMenuItem1
            // 
            this.trackToolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuPiecesTrackVisual});
            this.trackToolStripMenuItem1.Name = "trackToolStripMenuItem1";
            this.trackToolStripMenuItem1.Size = new System.Drawing.Size(152, 22);
            this.trackToolStripMenuItem1.Text = "Track";
            // 
            // mnuPiecesTrackVisual
            // 
            this.mnuPiecesTrackVisual.Name = "mnuPiecesTrackVisual";
            this.mnuPiecesTrackVisual.Size = new System.Drawing.Size(105, 22);
            this.mnuPiecesTrackVisual.Text = "Visual";
            this.mnuPiecesTrackVisual.Click += new System.EventHandler(this.mnuPiecesTrackVisual_Click);
            // 
            // ctxTrack
            // 
            this.ctxTrack.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.trackPropertiesToolStripMenuItem,
            this.toolStripMenuItem6,
            this.ctxTrackID});
            this.ctxTrack.Name = "ctxTrack";
            this.ctxTrack.Size = new System.Drawing.Size(160, 54);
            // 
            // trackPropertiesToolStripMenuItem
            // 
            this.trackPropertiesToolStripMenuItem.Enabled = false;
            this.trackPropertiesToolStripMenuItem.Name = "trackPropertiesToolStripMenuItem";
            this.trackPropertiesToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.trackPropertiesToolStripMenuItem.Text = "Track Properties";
            // 
            // toolStripMenuItem6
            // 
            this.toolStripMenuItem6.Name = "toolStripMenuItem6";
            this.toolStripMenuItem6.Size = new System.Drawing.Size(156, 6);
            // 
            // ctxTrackID
            // 
            this.ctxTrackID.Name = "ctxTrackID";
            this.ctxTrackID.Size = new System.Drawing.Size(159, 22);
            this.ctxTrackID.Text = "Properties";
            this.ctxTrackID.Click += new System.EventHandler(this.ctxTrackID_Click);
            // 
            // toolbox1
            // 
            this.toolbox1.AllowDrop = true;
            tab1.AllowDelete = false;
            item1.Tag = null;
            item1.Text = "Track";
            item1.Tooltip = "Track";
            item2.Tag = null;
            item2.Text = "Signal";
            item2.Tooltip = "Signal";
            item3.Tag = null;
            item3.Text = "Handoff";
            item3.Tooltip = "Handoff";
            item4.Tag = null;
            item4.Text = "Switch";
            item4.Tooltip = "Switch";
            tab1.Items.AddRange(new IP.Components.Toolbox.Item[] {
            item1,
            item2,
            item3,
            item4});
            tab1.Opened = true;
            tab1.Tag = null;
            tab1.Text = "Map Pieces";
            this.toolbox1.Categories.AddRange(new IP.Components.Toolbox.Tab[] {
            tab1});
            this.toolbox1.Dock = System.Windows.Forms.DockStyle.Left;
            this.toolbox1.Enabled = false;
            this.toolbox1.ForeColor = System.Drawing.Color.Black;
            this.toolbox1.Location = new System.Drawing.Point(0, 24);
            this.toolbox1.Name = "toolbox1";
            this.toolbox1.Size = new System.Drawing.Size(137, 442);
            this.toolbox1.TabIndex = 3;
            this.toolbox1.Text = "toolbox1";
            // 
            // ctxSignal
            // 
            this.ctxSignal.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.signalPropertiesToolStripMenuItem,
            this.toolStripMenuItem7,
            this.mnuSignalName,
            this.directionToolStripMenuItem,
            this.toolStripMenuItem3,
            this.mnuSigControls});
            this.ctxSignal.Name = "ctxSignal";
            this.ctxSignal.Size = new System.Drawing.Size(163, 104);
            this.ctxSignal.Opening += new System.ComponentModel.CancelEventHandler(this.ctxSignal_Opening);
            // 
            // signalPropertiesToolStripMenuItem
            // 
            this.signalPropertiesToolStripMenuItem.Enabled = false;
            this.signalPropertiesToolStripMenuItem.Name = "signalPropertiesToolStripMenuItem";
            this.signalPropertiesToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.signalPropertiesToolStripMenuItem.Text = "Signal Properties";
            // 
            // toolStripMenuItem7
            // 
            this.toolStripMenuItem7.Name = "toolStripMenuItem7";
            this.toolStripMenuItem7.Size = new System.Drawing.Size(159, 6);
            // 
            // mnuSignalName
            // 
            this.mnuSignalName.Name = "mnuSignalName";
            this.mnuSignalName.Size = new System.Drawing.Size(162, 22);
            this.mnuSignalName.Text = "Name";
            this.mnuSignalName.Click += new System.EventHandler(this.mnuSignalName_Click);
            // 
            // directionToolStripMenuItem
            // 
            this.directionToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxSigDirectRight,
            this.ctxSigDirectLeft});
            this.directionToolStripMenuItem.Name = "directionToolStripMenuItem";
            this.directionToolStripMenuItem.Size = new System.Drawing.Size(162, 22);
            this.directionToolStripMenuItem.Text = "Direction";
            // 
            // ctxSigDirectRight
            // 
            this.ctxSigDirectRight.Name = "ctxSigDirectRight";
            this.ctxSigDirectRight.Size = new System.Drawing.Size(102, 22);
            this.ctxSigDirectRight.Text = "Right";
            this.ctxSigDirectRight.Click += new System.EventHandler(this.ctxSigDirect_Click);
            // 
            // ctxSigDirectLeft
            // 
            this.ctxSigDirectLeft.Name = "ctxSigDirectLeft";
            this.ctxSigDirectLeft.Size = new System.Drawing.Size(102, 22);
            this.ctxSigDirectLeft.Text = "Left";
            this.ctxSigDirectLeft.Click += new System.EventHandler(this.ctxSigDirect_Click);
            // 
            // toolStripMenuItem3
            // 
            this.toolStripMenuItem3.Name = "toolStripMenuItem3";
            this.toolStripMenuItem3.Size = new System.Drawing.Size(159, 6);
            // 
            // mnuSigControls
            // 
            this.mnuSigControls.Name = "mnuSigControls";
            this.mnuSigControls.Size = new System.Drawing.Size(162, 22);
            this.mnuSigControls.Text = "Controls...";
            this.mnuSigControls.Click += new System.EventHandler(this.mnuSigControls_Click);
            // 
            // ctxHandoff
            // 
            this.ctxHandoff.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.handoffPropertiesToolStripMenuItem,
            this.toolStripMenuItem8,
            this.ctxHandoffProperties});
            this.ctxHandoff.Name = "ctxHandoff";
            this.ctxHandoff.Size = new System.Drawing.Size(175, 54);
            // 
            // handoffPropertiesToolStripMenuItem
            // 
            this.handoffPropertiesToolStripMenuItem.Enabled = false;
            this.handoffPropertiesToolStripMenuItem.Name = "handoffPropertiesToolStripMenuItem";
            this.handoffPropertiesToolStripMenuItem.Size = new System.Drawing.Size(174, 22);
            this.handoffPropertiesToolStripMenuItem.Text = "Handoff Properties";
            // 
            // toolStripMenuItem8
            // 
            this.toolStripMenuItem8.Name = "toolStripMenuItem8";
            this.toolStripMenuItem8.Size = new System.Drawing.Size(171, 6);
            // 
            // ctxHandoffProperties
            // 
            this.ctxHandoffProperties.Name = "ctxHandoffProperties";
            this.ctxHandoffProperties.Size = new System.Drawing.Size(174, 22);
            this.ctxHandoffProperties.Text = "Properties";
            this.ctxHandoffProperties.Click += new System.EventHandler(this.ctxHandoffProperties_Click);
            // 
            // ctxSwitch
            // 
            this.ctxSwitch.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.switchPropertiesToolStripMenuItem,
            this.toolStripMenuItem9,
            this.ctxSwitchProperties});
            this.ctxSwitch.Name = "ctxSwitch";
            this.ctxSwitch.Size = new System.Drawing.Size(166, 54);
            // 
            // switchPropertiesToolStripMenuItem
            // 
            this.switchPropertiesToolStripMenuItem.Enabled = false;
            this.switchPropertiesToolStripMenuItem.Name = "switchPropertiesToolStripMenuItem";
            this.switchPropertiesToolStripMenuItem.Size = new System.Drawing.Size(165, 22);
            this.switchPropertiesToolStripMenuItem.Text = "Switch Properties";
            // 
            // toolStripMenuItem9
            // 
            this.toolStripMenuItem9.Name = "toolStripMenuItem9";
            this.toolStripMenuItem9.Size = new System.Drawing.Size(162, 6);
            // 
            // ctxSwitchProperties
            // 
            this.ctxSwitchProperties.Name = "ctxSwitchProperties";
            this.ctxSwitchProperties.Size = new System.Drawing.Size(165, 22);
            this.ctxSwitchProperties.Text = "Properties";
            this.ctxSwitchProperties.Click += new System.EventHandler(this.ctxSwitchProperties_Click);
            // 
            // frmEditor
            // 
            this.AllowDrop = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(747, 466);
            this.Controls.Add(this.pnlLayout);
            this.Controls.Add(this.toolbox1);
            this.Controls.Add(this.menuStrip1);
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "frmEditor";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "GARRENO | Editor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmEditor_FormClosing);
            this.Load += new System.EventHandler(this.frmEditor_Load);
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.panel_DragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.panel_DragEnter);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.item_KeyDown);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ctxMap.ResumeLayout(false);
            this.ctxTrack.ResumeLayout(false);
            this.ctxSignal.ResumeLayout(false);
            this.ctxHandoff.ResumeLayout(false);
            this.ctxSwitch.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnuNew;
        private System.Windows.Forms.ToolStripMenuItem mnuOpen;
        private System.Windows.Forms.ToolStripMenuItem mnuSave;
        private System.Windows.Forms.ToolStripMenuItem mnuExit;
        private System.Windows.Forms.Panel pnlLayout;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
        private System.Windows.Forms.ContextMenuStrip ctxMap;
        private System.Windows.Forms.ToolStripMenuItem ctxMapName;
        private System.Windows.Forms.ToolStripMenuItem ctxMapDimensions;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
        private System.Windows.Forms.ToolStripMenuItem mapPiecesToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem trackToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem mnuPiecesTrackVisual;
        private System.Windows.Forms.ContextMenuStrip ctxTrack;
        private System.Windows.Forms.ToolStripMenuItem ctxTrackID;
        private IP.Components.Toolbox toolbox1;
        private System.Windows.Forms.ContextMenuStrip ctxSignal;
        private System.Windows.Forms.ToolStripMenuItem directionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ctxSigDirectRight;
        private System.Windows.Forms.ToolStripMenuItem ctxSigDirectLeft;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
        private System.Windows.Forms.ToolStripMenuItem mnuSigControls;
        private System.Windows.Forms.ToolStripMenuItem mapPropertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
        private System.Windows.Forms.ToolStripMenuItem trackPropertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
        private System.Windows.Forms.ToolStripMenuItem signalPropertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem7;
        private System.Windows.Forms.ToolStripMenuItem mnuSignalName;
        private System.Windows.Forms.ContextMenuStrip ctxHandoff;
        private System.Windows.Forms.ToolStripMenuItem handoffPropertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem8;
        private System.Windows.Forms.ToolStripMenuItem ctxHandoffProperties;
        private System.Windows.Forms.ContextMenuStrip ctxSwitch;
        private System.Windows.Forms.ToolStripMenuItem switchPropertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripMenuItem9;
        private System.Windows.Forms.ToolStripMenuItem ctxSwitchProperties;
    }
}
