/*
 * Runs a map editor in which track, signal, handoff and switch pieces dropped from the toolbox
 * become PictureBox or Label controls on pnlLayout, each with a Tag object holding its links as
 * controls, while currentMap keeps the same pieces by ID for saving as XML. Most edits change both
 * sides, found by control Name, and set isSaved to false, which marks the title and enables Save.
 * Opening reads the XML into a fresh map, then setupMap builds every control before parseObjects
 * resolves the stored names into links. Property dialogs call the public propUpdate methods, which
 * act on selectedItems[0].
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace BelraNix
{
    public partial class frmEditor : Form
    {
        public frmEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Null until New or Open runs. The designer leaves the toolbox disabled and only startNew
        /// and setupMap enable it, so no piece can be dropped before a map exists;
        /// pnlLayout_MouseDown also tests it before showing the map menu.
        /// </summary>
        private EditorMap currentMap;

        /// <summary>
        /// Path of the open map. Empty means the map was never saved or opened, so saveMap asks for
        /// a path first and ctxMap_Opening disables the Track Visual entry.
        /// </summary>
        string fileName = "";

        /// <summary>
        /// Pieces currently selected, in click order. The context menus and the property dialogs
        /// act on selectedItems[0], which after a right-click on an unselected piece with no
        /// modifier key held is that piece.
        /// </summary>
        List<Control> selectedItems = new List<Control>();
        /// <summary>
        /// Point inside the pressed piece, in that piece's own coordinates, where the left button
        /// went down; item_MouseMove moves pieces by the mouse's distance from it.
        /// </summary>
        Point MouseDragOffset;
        List<Control> draggedItems = new List<Control>();

        #region menu stuff
        /// <summary>
        /// Yes saves before returning, No returns without saving, and Cancel tells the caller to
        /// stop; Yes without a save (the file dialog cancelled) gives Cancel too. When nothing is
        /// unsaved, the result is OK.
        /// </summary>
        private DialogResult checkSaved()
        {
            if (!isSaved)
            {
                DialogResult result = MessageBox.Show("Would you like to save changes?", "Alert", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation);

                if (result == DialogResult.Yes)
                {
                    saveMap();
                    if (!isSaved)
                        return DialogResult.Cancel;
                }

                return result;
            }
            else
                return DialogResult.OK;
        }

        /// <summary>
        /// Resets the editor to an empty map with no file path, so the next save asks where to
        /// write.
        /// </summary>
        private void startNew()
        {
            fileName = "";
            toolbox1.Enabled = true;
            // Disposing a child removes it from pnlLayout.Controls, so taking index 0 until the
            // count is zero empties the panel without enumerating a collection that is shrinking.
            while (pnlLayout.Controls.Count > 0)
                pnlLayout.Controls[0].Dispose();
            // The new map replaces the old one only after its controls are gone; mnuNew_Click then
            // runs setupMap to size the form and set the title.
            currentMap = new EditorMap();
        }


        /// <summary>
        /// Writes currentMap to fileName as XML, asking for a path first when there is none.
        /// isSaved becomes true only after the whole document was written and the writer closed; a
        /// cancelled dialog returns early and leaves it unchanged, which checkSaved reads as
        /// Cancel.
        /// </summary>
        private void saveMap()
        {
            if (fileName == "")
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = "Maps|*.map";
                sfd.InitialDirectory = Environment.CurrentDirectory;

                // The dialog starts in the working directory and lists .map files; any result but
                // OK ends the save with nothing written.
                DialogResult result = sfd.ShowDialog();

                if (result == DialogResult.OK)
                    fileName = sfd.FileName;
                else
                    return;
            }

            // The existing file is kept under its name with "_" appended while the new one is
            // written. It is deleted only after the writer has closed, so if writing throws
            // partway, the previous map survives beside the partial file. A copy left by such a
            // failed save is kept, and the partial file is written over.
            if (System.IO.File.Exists(fileName) && !System.IO.File.Exists(fileName + "_"))
                System.IO.File.Move(fileName, fileName + "_");
            
            // The writer uses default settings and produces one map element holding one pieces
            // element, whose children are every track, then every signal, handoff and switch, each
            // an element with attributes only.
            XmlWriter writer = XmlWriter.Create(fileName);
            try
            {
                writer.WriteStartElement("map");
                // Numbers are written with ToString and read back with int.Parse or double.Parse,
                // all under the current culture, so a file written and opened under the same
                // culture comes back with the same values.
                writer.WriteAttributeString("id", currentMap.Name);
                writer.WriteAttributeString("width", currentMap.Width.ToString());
                writer.WriteAttributeString("height", currentMap.Height.ToString());

                writer.WriteStartElement("pieces");
                if (currentMap.TrackImagePath != null)
                {
                    // The stored path keeps everything in TrackImagePath from the index of the last
                    // directory separator in fileName onward. With fileName C:\maps\a.map that index is
                    // 7, so C:\maps\t.png is stored as "\t.png". On load, the map folder is prepended
                    // again to give C:\maps\t.png, so the image is expected to sit beside the map file.
                    string path = currentMap.TrackImagePath.Substring(fileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar));
                    writer.WriteAttributeString("track-image", path);
                }

                #region track
                // Flags are written as bool text, True or False, which Convert.ToBoolean reads
                // back on load. A link attribute is left out when its value is null, and reading
                // an absent attribute gives null again, so empty links survive a save and reload.
                for (int i = 0; i < currentMap.getTracks().Length; i++)
                {
                    EditorMap.Pieces.Track t = currentMap.getTracks()[i];

                    writer.WriteStartElement("track");

                    writer.WriteAttributeString("id", t.ID);
                    writer.WriteAttributeString("x", t.X.ToString());
                    writer.WriteAttributeString("y", t.Y.ToString());
                    writer.WriteAttributeString("width", t.Width.ToString());

                    writer.WriteAttributeString("endLeft", t.EndLeft.ToString());
                    writer.WriteAttributeString("endRight", t.EndRight.ToString());
                    writer.WriteAttributeString("startRight", t.StartRight.ToString());
                    writer.WriteAttributeString("startLeft", t.StartLeft.ToString());

                    if (t.Controller != null)
                        writer.WriteAttributeString("controller", t.Controller);

                    if (t.OnLeft != null)
                        writer.WriteAttributeString("onLeft", t.OnLeft);

                    if (t.OnRight != null)
                        writer.WriteAttributeString("onRight", t.OnRight);

                    writer.WriteEndElement();
                }
                #endregion

                #region signal
                for (int i = 0; i < currentMap.getSignals().Length; i++)
                {
                    EditorMap.Pieces.Signal s = currentMap.getSignals()[i];

                    writer.WriteStartElement("signal");

                    writer.WriteAttributeString("id", s.ID);
                    writer.WriteAttributeString("x", s.X.ToString());
                    writer.WriteAttributeString("y", s.Y.ToString());
                    writer.WriteAttributeString("direction", s.SignalDirection.ToString());

                    // Control names are joined, each followed by a comma: track1 and track2 give
                    // "track1,track2,". The loader splits with RemoveEmptyEntries, so the empty
                    // part after the last comma is dropped. When Controls is null the attribute is
                    // left out and the loaded signal gets null controls.
                    if (s.Controls != null)
                    {
                        string contr = "";

                        foreach(string item in s.Controls)
                            contr += item + ",";

                        writer.WriteAttributeString("controls", contr);
                    }

                    // Options are joined as name,value pairs separated by "|": sw1 to a and sw2 to
                    // b give "sw1,a|sw2,b". An empty dictionary gives an empty string, still
                    // written, which the loader reads as no options. Names and values must not
                    // contain "," or "|" for the pairs to split back the same way.
                    bool isFirst = true;
                    string optionString = "";
                    foreach (string Name in s.SwitchOption.Keys)
                    {
                        if (isFirst == true)
                        {
                            optionString = Name + "," + s.SwitchOption[Name];
                            isFirst = false;
                        }
                        else
                            optionString = optionString + "|" + Name + "," + s.SwitchOption[Name];
                    }

                    writer.WriteAttributeString("switchOptions", optionString);

                    writer.WriteEndElement();                
                }
                #endregion

                #region handoff
                for (int i = 0; i < currentMap.getHandoffs().Length; i++)
                {
                    EditorMap.Pieces.Handoff h = currentMap.getHandoffs()[i];

                    writer.WriteStartElement("handoff");

                    writer.WriteAttributeString("id", h.ID);
                    writer.WriteAttributeString("x", h.X.ToString());
                    writer.WriteAttributeString("y", h.Y.ToString());

                    if (h.OnLeft != null)
                        writer.WriteAttributeString("onLeft", h.OnLeft);

                    if (h.OnRight != null)
                        writer.WriteAttributeString("onRight", h.OnRight);

                    writer.WriteEndElement();
                }
                #endregion

                #region switch
                // heightfactor is written with double text and read back with double.Parse. The
                // controllers string is passed through unchanged, and parseObjects later splits it
                // on "|" to fill the switch tag.
                for (int i = 0; i < currentMap.getSwitches().Length; i++)
                {
                    EditorMap.Pieces.Switch s = currentMap.getSwitches()[i];

                    writer.WriteStartElement("switch");

                    writer.WriteAttributeString("id", s.ID);
                    writer.WriteAttributeString("x", s.X.ToString());
                    writer.WriteAttributeString("y", s.Y.ToString());
                    writer.WriteAttributeString("heightfactor", s.HeightFactor.ToString());

                    if (s.OnLeft != null)
                        writer.WriteAttributeString("onLeft", s.OnLeft);

                    if (s.OnRight != null)
                        writer.WriteAttributeString("onRight", s.OnRight);

                    if (s.OnDiverge != null)
                        writer.WriteAttributeString("onDiverge", s.OnDiverge);

                    writer.WriteAttributeString("direction", s.Direction);
                    writer.WriteAttributeString("orientation", s.Orientation);

                    writer.WriteAttributeString("startLeft", s.StartLeft.ToString());
                    writer.WriteAttributeString("startRight", s.StartRight.ToString());
                    writer.WriteAttributeString("endLeft", s.EndLeft.ToString());
                    writer.WriteAttributeString("endRight", s.EndRight.ToString());

                    writer.WriteAttributeString("controllers", s.Controllers);

                    writer.WriteEndElement();

                }
                #endregion

                // The first end closes pieces and the second closes map.
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
            finally
            {
                // Runs even when writing throws, so the file handle is released; the exception
                // still leaves saveMap before isSaved is set and before the "_" copy is deleted.
                writer.Close();
            }

            isSaved = true;

            // Removes the "_" copy made above; File.Delete does nothing when no such file exists,
            // as for a map saved for the first time.
            System.IO.File.Delete(fileName + "_");
        }

        #region button events
        /// <summary>
        /// The map is replaced unless the save prompt ends in Cancel; No discards the changes. The
        /// new map is then marked unsaved, overriding the true that setupMap sets, so its title
        /// carries "*" and Save is enabled even with no pieces placed.
        /// </summary>
        private void mnuNew_Click(object sender, EventArgs e)
        {
            if (checkSaved() != DialogResult.Cancel)
            {
                startNew();
                setupMap();
                isSaved = false;
            }
        }

        /// <summary>
        /// Save is enabled only while isSaved is false, so this runs only with unsaved changes.
        /// </summary>
        private void mnuSave_Click(object sender, EventArgs e)
        {
            saveMap();
        }

        /// <summary>
        /// Opens a map after the unsaved-changes prompt. The old map and its controls are dropped
        /// before parsing; the reader takes the map element's attributes, then every child of
        /// pieces, passing each piece's attributes to currentMap, and setupMap builds the controls
        /// afterwards.
        /// </summary>
        private void mnuOpen_Click(object sender, EventArgs e)
        {
            if (checkSaved() != DialogResult.Cancel)
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = "Maps|*.map";
                ofd.InitialDirectory = Environment.CurrentDirectory;

                DialogResult result = ofd.ShowDialog();

                if (result == DialogResult.OK)
                {
                    fileName = ofd.FileName;

                    currentMap = new EditorMap();
                    while (pnlLayout.Controls.Count > 0)
                        pnlLayout.Controls[0].Dispose();
                                        
                    XmlReader reader = XmlReader.Create(fileName);
                    try
                    {
                        // The outer loop acts only on the map and pieces start elements; once
                        // pieces is handled, its inner loop has consumed every piece, so the outer
                        // loop meets only what follows.
                        while (reader.Read())
                        {
                            if (reader.IsStartElement())
                            {
                                switch (reader.Name)
                                {
                                    case "map":
                                        currentMap.Name = reader["id"];
                                        currentMap.Width = int.Parse(reader["width"]);
                                        currentMap.Height = int.Parse(reader["height"]);
                                        break;

                                    case "pieces":

                                        if (reader["track-image"] != null)
                                            currentMap.TrackImagePath = fileName.Substring(0, fileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar)) + reader["track-image"];

                                        while (reader.Read())
                                        {
                                            // Continues while on a start element or on any node
                                            // not named pieces: whitespace has an empty name and
                                            // falls through the switch, and the end tag of pieces
                                            // stops the loop. Piece elements are written with no
                                            // content, so they bring no end tags here. An empty
                                            // pieces element has no end tag, and the loop then
                                            // runs to the end of the document.
                                            if (reader.IsStartElement() || reader.Name != "pieces")
                                            {
                                                switch (reader.Name)
                                                {
                                                    case "track":
                                                        // The flags go in the order endRight, endLeft,
                                                        // startRight, startLeft, the same order addTrack
                                                        // uses when it passes a dropped track to currentMap.
                                                        currentMap.addTrack(int.Parse(reader["x"]), int.Parse(reader["y"]), int.Parse(reader["width"]), reader["id"], reader["onLeft"], reader["onRight"],
                                                            Convert.ToBoolean(reader["endRight"]), Convert.ToBoolean(reader["endLeft"]), Convert.ToBoolean(reader["startRight"]), Convert.ToBoolean(reader["startLeft"]),
                                                            reader["controller"]);
                                                        break;

                                                    case "signal":

                                                        string[] controls = null;
                                                        Dictionary<string, string> switchOption = new Dictionary<string, string>();

                                                        if (reader["controls"] != null)
                                                            controls = (reader["controls"]).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                                                        string sOptions = reader["switchOptions"];

                                                        // An empty string means the signal has no options.
                                                        // Each "|" part is split at ","; its first two parts
                                                        // become name and value. A repeated name makes
                                                        // Dictionary.Add throw, which ends the load.
                                                        if (sOptions != "")
                                                        {
                                                            string[] takeApartOption = sOptions.Split('|');

                                                            foreach (string give in takeApartOption)
                                                            {
                                                                string[] split = give.Split(',');

                                                                switchOption.Add(split[0], split[1]);
                                                            }
                                                        }

                                                        // The direction text is the enum name saveMap wrote,
                                                        // parsed back into the same EditorMap enum.
                                                        currentMap.addSignal(
                                                            reader["id"], 
                                                            int.Parse(reader["x"]), 
                                                            int.Parse(reader["y"]), 
                                                            (EditorMap.Pieces.Signal.Direction)Enum.Parse(typeof(EditorMap.Pieces.Signal.Direction), reader["direction"]), 
                                                            controls,
                                                            switchOption);
                                                        
                                                        break;

                                                    case "handoff":
                                                        currentMap.addHandoff(reader["id"], int.Parse(reader["x"]), int.Parse(reader["y"]), reader["onLeft"], reader["onRight"]);
                                                        break;

                                                    case "switch":
                                                        currentMap.addSwitch(
                                                            int.Parse(reader["x"]), 
                                                            int.Parse(reader["y"]), 
                                                            double.Parse(reader["heightfactor"]), 
                                                            reader["id"], 
                                                            reader["onLeft"], 
                                                            reader["onRight"],
                                                            reader["onDiverge"],
                                                            reader["direction"], 
                                                            reader["orientation"], 
                                                            Convert.ToBoolean(reader["startLeft"]), 
                                                            Convert.ToBoolean(reader["startRight"]), 
                                                            Convert.ToBoolean(reader["endLeft"]), 
                                                            Convert.ToBoolean(reader["endRight"]),
                                                            reader["controllers"]);
                                                    
                                                        break;
                                                }
                                            }
                                            else
                                                break;
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Closes the file even when parsing throws.
                        reader.Close();
                    }

                    // Builds the controls and links from the loaded data and marks the map saved,
                    // which also enables the toolbox.
                    setupMap();
                }
                else
                    return;
            }
        }

        private void mnuExit_Click(object sender, EventArgs e)
        {
            Process p = new Process();
            // The launcher is started relative to the current working directory. Closing still
            // passes through FormClosing, so unsaved changes are asked about there, and the
            // launcher starts only once the editor has closed.
            p.StartInfo = new ProcessStartInfo("GARRENO_Launcher.exe");
            this.Close();
            // IsDisposed is true only when the close went through; when FormClosing cancelled it,
            // the form stays open and no process starts.
            if (this.IsDisposed)
                p.Start();
        }

        /// <summary>
        /// Any non-null answer, empty text included, becomes the map name; with an empty name the
        /// title shows untitled. The map is then marked unsaved.
        /// </summary>
        private void mnuName_Click(object sender, EventArgs e)
        {
            string result = InputDialog.ShowInputDialog("Enter new name for map:");

            if (result != null)
            {
                currentMap.Name = result;
                setTitle();

                isSaved = false;
            }
        }

        private void mnuDimensions_Click(object sender, EventArgs e)
        {
            // The editor is disabled before the dimension form opens and is not enabled again in
            // this method. The form receives a reference to the editor and the current size; the
            // public setHeight and setWidth setters resize the editor and the map together.
            this.Enabled = false;

            frmEditorMapDim dim = new frmEditorMapDim();
            dim.editorForm = this;
            dim.editHeight = currentMap.Height;
            dim.editWidth = currentMap.Width;
            // ShowDialog blocks until the form closes; only an OK result marks the map unsaved.
            if (dim.ShowDialog() == DialogResult.OK)
                isSaved = false;
        }

        /// <summary>
        /// Opens the track image form without blocking, handing it currentMap and the file path.
        /// ctxMap_Opening enables this entry only when fileName is set, which vis_FormClosing
        /// relies on when it saves.
        /// </summary>
        private void mnuPiecesTrackVisual_Click(object sender, EventArgs e)
        {
            frmPiecesTrackVisual vis = new frmPiecesTrackVisual();
            vis.currentMap = currentMap; 
            vis.saveFilePath = fileName;           
            vis.Show();

            // Attached after Show, so closing that form rebuilds the panel and saves.
            vis.FormClosing += vis_FormClosing;
        }

        /// <summary>
        /// Rebuilds every control from currentMap, so track pieces take their image from the map
        /// again, then saves. setupMap clears the selection and marks the map saved, and saveMap
        /// writes to the existing fileName without asking for a path.
        /// </summary>
        void vis_FormClosing(object sender, FormClosingEventArgs e)
        {
            while (pnlLayout.Controls.Count > 0)
                pnlLayout.Controls[0].Dispose();
            setupMap();

            saveMap();
        }
        #endregion
        #endregion

        #region menu buttons
        /// <summary>
        /// Renames the selected tracks. An empty ID does nothing, and an ID equal to any control's
        /// name, name labels included, throws to the caller. With several pieces selected, each
        /// track gets the ID plus a running number in selection order: main with three tracks gives
        /// main1, main2 and main3, and other piece types are skipped without using a number.
        /// </summary>
        public void propUpdateTrack(string newID)
        {
            if (newID != "")
            {
                foreach (Control ctrl in pnlLayout.Controls)
                {
                    if (ctrl.Name == newID)
                    {
                        throw new Exception("ID " + newID + " already exists!");
                    }
                }
                if (selectedItems.Count > 1)
                {
                    int curnum = 1;
                    foreach (Control c in selectedItems)
                    {
                        if (c.Tag is Track)
                        {
                            updateTrack(c.Name, newID + curnum.ToString());
                            curnum++;
                        }
                    }
                }
                else
                {
                    updateTrack(selectedItems[0].Name, newID);
                }
            }
        }

        /// <summary>
        /// Sets the width of the selected tracks in the map and on screen, keeping each name label
        /// as wide as its track so the centred text stays over it. With one piece selected its type
        /// is not checked; with several only tracks change. The map is marked unsaved even when
        /// nothing is selected.
        /// </summary>
        public void propUpdateWidth(int Width)
        {
            if (selectedItems.Count == 1)
            {
                currentMap.updateTrack(selectedItems[0].Name, EditorMap.IntUpdateType.Width, Width);
                selectedItems[0].Width = Width;
                pnlLayout.Controls[selectedItems[0].Name + "_label"].Width = selectedItems[0].Width;
            }
            else if (selectedItems.Count > 1)
            {
                foreach (Control c in selectedItems)
                {
                    if (!(c.Tag is Track))
                        continue;
                    currentMap.updateTrack(c.Name, EditorMap.IntUpdateType.Width, Width);
                    c.Width = Width;
                    pnlLayout.Controls[c.Name + "_label"].Width = c.Width;
                }
            }
            isSaved = false;
        }

        /// <summary>
        /// Side must be Left or Right; any other text changes nothing. Only currentMap is updated
        /// here.
        /// </summary>
        public void propUpdateAdjacent(string Side, string ID, string Control)
        {
            if (Side == "Left")
                currentMap.updateTrack(ID, EditorMap.Direction.Left, Control);
            else if (Side == "Right")
                currentMap.updateTrack(ID, EditorMap.Direction.Right, Control);
        }

        //mass update Track names
        private void updateTrack(string oldName, string newName)
        {
            // Renames the selected control called oldName. Its label is found under the old key
            // and renamed first, then looked up under the new name to set its text, and currentMap
            // is updated under the old ID last. A name not in the selection changes nothing.
            foreach (Control c in selectedItems)
            {
                if (c.Name == oldName)
                {
                    c.Name = newName;
                    pnlLayout.Controls[oldName + "_label"].Name = newName + "_label";
                    pnlLayout.Controls[newName + "_label"].Text = newName;
                    currentMap.updateTrack(oldName, EditorMap.StringUpdateType.NewID, newName);
                    isSaved = false;
                }
            }
        }

        /// <summary>
        /// Opens the single or multi track dialog for the selection and disables the editor while
        /// it is open. The multi dialog is seeded with the first selected piece's name and width,
        /// while propUpdateTrack and propUpdateWidth act on the whole selection.
        /// </summary>
        private void ctxTrackID_Click(object sender, EventArgs e)
        {
            if (selectedItems.Count == 1)
            {
                frmEditorSingleTrackProp single = new frmEditorSingleTrackProp();
                single.editor = this;
                single.track = selectedItems[0];
                single.Show();
                this.Enabled = false;
            }
            else if (selectedItems.Count > 1)
            {
                frmEditorMultiTrackProp multi = new frmEditorMultiTrackProp();
                multi.setForm(selectedItems[0].Name, selectedItems[0].Width);
                multi.editor = this;
                this.Enabled = false;
                multi.Show();
            }
        }
        #endregion

        #region SIGNAL
        /// <summary>
        /// Checks the direction entry that matches the selected signal; both are cleared first so
        /// at most one stays checked.
        /// </summary>
        private void ctxSignal_Opening(object sender, CancelEventArgs e)
        {
            Signal sig = (Signal)selectedItems[0].Tag;
            Signal.Direction so = sig.SignalDirection;

            ctxSigDirectLeft.Checked = ctxSigDirectRight.Checked = false;

            if (so == Signal.Direction.Left)
                ctxSigDirectLeft.Checked = true;
            else if (so == Signal.Direction.Right)
                ctxSigDirectRight.Checked = true;
        }

        //signal
        private void setSignalDirectionImage(object sender, EventArgs e)
        {
            // Handles Signal.SignalDirectionChanged, which passes a null sender, so the picture is
            // taken from selectedItems[0]; that piece must be the signal whose direction changed.
            // Right uses signal_red and Left uses signal_red_left, as in addSignal.
            Signal sig = (Signal)selectedItems[0].Tag;
            PictureBox pic = (PictureBox)selectedItems[0];

            if (sig.SignalDirection == Signal.Direction.Right)
                pic.Image = Properties.Resources.signal_red;
            else if (sig.SignalDirection == Signal.Direction.Left)
                pic.Image = Properties.Resources.signal_red_left;
        }

        //signal
        private void ctxSigDirect_Click(object sender, EventArgs e)
        {
            // Both direction entries share this handler and are told apart by their text. Setting
            // SignalDirection raises SignalDirectionChanged, so the picture is swapped before the
            // map is updated.
            Signal sig = (Signal)selectedItems[0].Tag;

            if (((ToolStripMenuItem)sender).Text == "Right")
            {
                sig.SignalDirection = Signal.Direction.Right;
                currentMap.updateSignal(selectedItems[0].Name, EditorMap.Direction.Right);
            }
            else if (((ToolStripMenuItem)sender).Text == "Left")
            {
                sig.SignalDirection = Signal.Direction.Left;
                currentMap.updateSignal(selectedItems[0].Name, EditorMap.Direction.Left);
            }

            isSaved = false;
        }

        /// <summary>
        /// Fills the controls dialog with every track and switch the selected signal controls, with
        /// each one's four start and end flags; other piece types in Controls are skipped, and with
        /// Controls null the dialog opens empty. The editor is disabled while it is open.
        /// </summary>
        private void mnuSigControls_Click(object sender, EventArgs e)
        {
            frmEditorSignalControls sigControls = new frmEditorSignalControls();
            sigControls.SignalName = selectedItems[0].Name;

            Signal sig = (Signal)selectedItems[0].Tag;

            if (sig.Controls != null)
            {
                foreach (Control c in sig.Controls)
                {
                    if (c.Tag is Track)
                    {
                        Track trk = (Track)c.Tag;

                        sigControls.addTrack(c.Name, trk.StartLeft, trk.StartRight, trk.EndLeft, trk.EndRight, false);
                    }

                    if (c.Tag is SwitchTag)
                    {
                        SwitchTag sw = (SwitchTag)c.Tag;

                        sigControls.addTrack(c.Name, sw.StartLeft, sw.StartRight, sw.EndLeft, sw.EndRight, false);
                    }
                }
            }

            this.Enabled = false;
            sigControls.editor = this;
            sigControls.Show();
        }

        /// <summary>
        /// Links a track or switch to the selected signal by name. A track takes the signal as its
        /// single Controller only when neither start flag is set, and is otherwise left untouched;
        /// a switch adds the signal to its Controllers list. Both changes also go to the map.
        /// </summary>
        public void propUpdateSignal_AddTrack(string TrackID)
        {
            Control control = pnlLayout.Controls[TrackID];

            if (control.Tag is Track)
            {
                Track trk = (Track)control.Tag;

                if (!trk.StartRight && !trk.StartLeft)
                {
                    trk.Controller = selectedItems[0];
                    currentMap.updateTrack(TrackID, EditorMap.StringUpdateType.Controller, selectedItems[0].Name);
                    isSaved = false;
                }
            }

            if (control.Tag is SwitchTag)
            {
                SwitchTag sw = (SwitchTag)control.Tag;

                sw.Controllers.Add(selectedItems[0]);
                currentMap.updateSwitch(TrackID, EditorMap.SwitchStringUpdateType.Controller, selectedItems[0].Name);
                isSaved=false;
            }
        }

        //signal sigprop
        public void propUpdateSignal(string[] controls)
        {
            // Replaces the selected signal's controlled pieces with the named controls, in the
            // given order; a name that matches no control gives a null entry, since the name
            // indexer returns null then. The map receives the names themselves.
            List<Control> Controls = new List<Control>();

            foreach (string Name in controls)
                Controls.Add(pnlLayout.Controls[Name]);

            Signal s = (Signal)selectedItems[0].Tag;

            s.Controls = Controls.ToArray();

            currentMap.updateSignal(selectedItems[0].Name, controls);
            isSaved = false;
        }

        
        /// <summary>
        /// Sets one start or end flag on a track or switch, on its tag and in the map, using the
        /// same update type for both. A type other than the four listed leaves the tag as it is but
        /// is still passed to the map.
        /// </summary>
        public void propUpdateSignal_updateTrack(string TrackID, EditorMap.BoolUpdateType Type, bool Value)
        {
            Control control = pnlLayout.Controls[TrackID];

            if (control.Tag is Track)
            {
                Track trk = (Track)control.Tag;

                switch (Type)
                {
                    case EditorMap.BoolUpdateType.EndLeft:
                        trk.EndLeft = Value;
                        break;

                    case EditorMap.BoolUpdateType.EndRight:
                        trk.EndRight = Value;
                        break;

                    case EditorMap.BoolUpdateType.StartLeft:
                        trk.StartLeft = Value;
                        break;

                    case EditorMap.BoolUpdateType.StartRight:
                        trk.StartRight = Value;
                        break;
                }

                currentMap.updateTrack(TrackID, Type, Value);
            }

            if (control.Tag is SwitchTag)
            {
                SwitchTag sw = (SwitchTag)control.Tag;

                switch (Type)
                {
                    case EditorMap.BoolUpdateType.EndLeft:
                        sw.EndLeft = Value;
                        break;

                    case EditorMap.BoolUpdateType.EndRight:
                        sw.EndRight = Value;
                        break;

                    case EditorMap.BoolUpdateType.StartLeft:
                        sw.StartLeft = Value;
                        break;

                    case EditorMap.BoolUpdateType.StartRight:
                        sw.StartRight = Value;
                        break;
                }

                currentMap.updateSwitch(TrackID, Type, Value);
            }

            isSaved = false;
        }

        /// <summary>
        /// Passes the text unchanged to the map as a new switch option for the selected signal; the
        /// tags and the saved flag are not touched here.
        /// </summary>
        public void propUpdateSignal_switchOption(string NameBarSwitchOption)
        {
            currentMap.updateSignal(selectedItems[0].Name, EditorMap.SignalStringUpdateType.SwitchOptionAdd, NameBarSwitchOption);
        }

        /// <summary>
        /// Reverses propUpdateSignal_AddTrack for one piece. A track is released only when the
        /// selected signal is its controller, and its start flags are cleared with it. A switch
        /// drops the signal from Controllers, clears its start flags once no controller is left,
        /// and the signal loses its option for that switch.
        /// </summary>
        public void propUpdateSignal_RemoveTrack(string TrackID)
        {
            Control control = pnlLayout.Controls[TrackID];

            if (control.Tag is Track)
            {
                Track trk = (Track)control.Tag;

                if (trk.Controller == selectedItems[0])
                {
                    trk.Controller = null;
                    trk.StartRight = false;
                    trk.StartLeft = false;

                    currentMap.updateTrack(TrackID, EditorMap.StringUpdateType.Controller, null);
                }
            }

            if (control.Tag is SwitchTag)
            {
                SwitchTag sw = (SwitchTag)control.Tag;

                if (sw.Controllers.Contains(selectedItems[0]))
                {
                    sw.Controllers.Remove(selectedItems[0]);

                    if (sw.Controllers.Count == 0)
                    {
                        sw.StartLeft = false;
                        sw.StartRight = false;
                    }

                    currentMap.updateSwitch(TrackID, EditorMap.SwitchStringUpdateType.ControllerRemoval, selectedItems[0].Name);
                    propSignal_RemoveSwitchOption(TrackID);
                }
            }

            isSaved = false;
        }

        /// <summary>
        /// Renames the selected signal. Null or empty input is ignored, and a name already used by
        /// any control, labels included, is refused. The map may refuse as well, and its false
        /// result stops the rename before any control changes.
        /// </summary>
        private void mnuSignalName_Click(object sender, EventArgs e)
        {
            string result = InputDialog.ShowInputDialog("Enter new signal name:", "GARRENO | Signal Rename");

            if ((result != null) && (result != ""))
            {
                if (pnlLayout.Controls[result] == null)
                {
                    bool working = currentMap.updateSignal(selectedItems[0].Name, EditorMap.SignalStringUpdateType.NewID, result);

                    if (!working)
                    {
                        MessageBox.Show("ID already exists!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    // The label is reached through the signal's old name, so it is renamed before
                    // the signal control itself, whose Name is the key used to find it.
                    pnlLayout.Controls[selectedItems[0].Name + "_label"].Text = result;
                    pnlLayout.Controls[selectedItems[0].Name + "_label"].Name = result + "_label";

                    pnlLayout.Controls[selectedItems[0].Name].Name = result;

                    isSaved = false;
                }
                else
                {
                    MessageBox.Show("Name already exists!", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        //sigprop signal direction
        public Signal.Direction propSignal_GetDirection()
        {
            // Reads the direction from the selected signal's tag, not from the map.
            Signal sig = (Signal)selectedItems[0].Tag;

            return sig.SignalDirection;
        }

        public string propSignal_GetSwitchDirection(string ID)
        {
            // Returns the switch's direction text as currentMap holds it.
            return currentMap.getSwitch(ID).Direction;
        }

        public void propSignal_RemoveSwitchOption(string TrackName)
        {
            currentMap.updateSignal(selectedItems[0].Name, EditorMap.SignalStringUpdateType.SwitchOptionRemove, TrackName);
        }

        #endregion    
    
        #region HANDOFF
        /// <summary>
        /// Opens the handoff dialog for the selected handoff. The side shown is onRight when
        /// OnRight is set and onLeft otherwise, even when neither is set, in which case the linked
        /// name is empty. The side text is parsed into frmEditorHandoffProp.Direction, so that enum
        /// needs members with exactly these names.
        /// </summary>
        private void ctxHandoffProperties_Click(object sender, EventArgs e)
        {
            Handoff ho = (Handoff)selectedItems[0].Tag;            

            frmEditorHandoffProp p = new frmEditorHandoffProp();

            string direction = "";

            if (ho.OnRight != null)
                direction = "onRight";
            else
                direction = "onLeft";

            string Control = "";

            switch (direction)
            {
                case "onRight":

                    if (ho.OnRight != null)
                        Control = ho.OnRight.Name;

                    break;

                case "onLeft":

                    if (ho.OnLeft != null)
                        Control = ho.OnLeft.Name;

                    break;
            }

            p.setupForm(selectedItems[0].Name, (frmEditorHandoffProp.Direction)Enum.Parse(typeof(frmEditorHandoffProp.Direction), direction), Control);
            p.editor = this;
            p.HandoffName = selectedItems[0].Name;
            p.Show();

            this.Enabled = false;
        }

        /// <summary>
        /// Sets the single side a handoff links to. If the selected piece is a track, the handoff
        /// on its left, or else on its right, is edited instead and the selection is put back at
        /// the end; if neither neighbour is a handoff, the cast below throws. In the map, setting
        /// one side also clears the other.
        /// </summary>
        public void propUpdateHandoff_updateSide(EditorMap.Direction direction, string ControlID)
        {
            Control original = null;

            if (selectedItems[0].Tag is Track)
            {
                Track trk = (Track)selectedItems[0].Tag;
                original = selectedItems[0];

                if (trk.OnLeft != null && trk.OnLeft.Tag is Handoff)
                    selectedItems[0] = trk.OnLeft;
                else if (trk.OnRight != null && trk.OnRight.Tag is Handoff)
                    selectedItems[0] = trk.OnRight;
            }

            Handoff h = (Handoff)selectedItems[0].Tag;

            currentMap.updateHandoff(selectedItems[0].Name, direction, ControlID);

            switch (direction)
            {
                case EditorMap.Direction.Left:
                    // The tag takes the named control; a name with no control stores null.
                    h.OnLeft = pnlLayout.Controls[ControlID];
                    currentMap.updateHandoff(selectedItems[0].Name, EditorMap.Direction.Right, null);
                    break;

                case EditorMap.Direction.Right:
                    h.OnRight = pnlLayout.Controls[ControlID];
                    currentMap.updateHandoff(selectedItems[0].Name, EditorMap.Direction.Left, null);
                    break;
            }

            if (original != null)
                selectedItems[0] = original;
        }

        public bool propUpdateHandoff_updateID(string ID)
        {
            // The existence check is skipped when the ID is unchanged, so keeping the current name
            // never reports a clash. The result is false only when the ID is taken by a track,
            // signal, handoff or switch.
            if (ID != selectedItems[0].Text)
            {
                bool idexist = currentMap.trackIdExists(ID) || currentMap.signalIdExists(ID) || currentMap.handoffIdExists(ID) || currentMap.switchIdExists(ID);

                if (idexist)
                {
                    return !idexist;
                }
            }

            // The map is updated under the old name first, then the label's Name and Text, since a
            // handoff label shows its ID directly and has no separate name label.
            currentMap.updateHandoff(selectedItems[0].Name, ID);
            selectedItems[0].Name = ID;
            selectedItems[0].Text = ID;
            isSaved = false;

            return true;
        }
        #endregion
        
        #region SWITCH
        /// <summary>
        /// Opens the switch dialog for the selected switch and disables the editor while it is
        /// open.
        /// </summary>
        private void ctxSwitchProperties_Click(object sender, EventArgs e)
        {
            frmEditorSwitchProp prop = new frmEditorSwitchProp();
            prop.switchh = selectedItems[0];
            prop.editor = this;

            prop.Show();

            this.Enabled = false;
        }

        /// <summary>
        /// Side is Left, Right or Diverge; Diverge goes through a string update type while the
        /// other two use a direction, and any other side only marks the map unsaved.
        /// </summary>
        public void propUpdateSwitch_Adjacent(string Side, string ID, string Control)
        {
            switch (Side)
            {
                case "Left":
                    currentMap.updateSwitch(ID, EditorMap.Direction.Left, Control);
                    break;

                case "Right":
                    currentMap.updateSwitch(ID, EditorMap.Direction.Right, Control);
                    break;

                case "Diverge":
                    currentMap.updateSwitch(ID, EditorMap.SwitchStringUpdateType.OnDiverge, Control);
                    break;
            }

            isSaved = false;
        }

        /// <summary>
        /// Renames a switch without testing for a clash. The map is updated first, then the switch
        /// control; the label is found under the old ID, renamed, and found again under the new one
        /// to set its text.
        /// </summary>
        public void propUpdateSwitch_Name(string ID, string newID)
        {
            currentMap.updateSwitch(ID, EditorMap.SwitchStringUpdateType.NewID, newID);

            pnlLayout.Controls[ID].Name = newID;

            pnlLayout.Controls[ID + "_label"].Name = newID + "_label";
            pnlLayout.Controls[newID + "_label"].Text = newID;

            isSaved = false;
        }

        /// <summary>
        /// Changes a switch's direction or orientation in the map and the tag, then picks the
        /// picture from both: orientation Up with direction Right gives switch_normal_up_right. Any
        /// direction but Right counts as left and any orientation but Up as down, the same mapping
        /// addSwitch uses.
        /// </summary>
        public void propUpdateSwitch_DirectionOrientation(string ID, bool isDirection, string Value)
        {
            PictureBox switchh = (PictureBox)pnlLayout.Controls[ID];
            SwitchTag tag = (SwitchTag)switchh.Tag;

            if (isDirection)
            {
                currentMap.updateSwitch(ID, EditorMap.SwitchStringUpdateType.Direction, Value);
                tag.Direction = Value;

                if (tag.Orientation == "Up")
                {
                    if (Value == "Right")
                        switchh.Image = Properties.Resources.switch_normal_up_right;
                    else
                        switchh.Image = Properties.Resources.switch_normal_up_left;
                }
                else
                {
                    if (Value == "Right")
                        switchh.Image = Properties.Resources.switch_normal_down_right;
                    else
                        switchh.Image = Properties.Resources.switch_normal_down_left;
                }
            }
            else
            {
                currentMap.updateSwitch(ID, EditorMap.SwitchStringUpdateType.Orientation, Value);
                tag.Orientation = Value;

                if (tag.Direction == "Right")
                {
                    if (Value == "Up")
                        switchh.Image = Properties.Resources.switch_normal_up_right;
                    else
                        switchh.Image = Properties.Resources.switch_normal_down_right;
                }
                else
                {
                    if (Value == "Up")
                        switchh.Image = Properties.Resources.switch_normal_up_left;
                    else
                        switchh.Image = Properties.Resources.switch_normal_down_left;
                }
            }

            isSaved = false;
        }

        /// <summary>
        /// The map is updated first, so if it throws, the control keeps its height, the error is
        /// shown and false is returned. Otherwise the picture becomes 16 times the factor, rounded
        /// up: 1 gives 16 and 1.3 gives 21 pixels; the width stays 32.
        /// </summary>
        public bool propUpdateSwitch_HeightFactor(string ID, double HeightFactor)
        {
            try
            {
                currentMap.updateSwitch(ID, HeightFactor);

                PictureBox switchh = (PictureBox)pnlLayout.Controls[ID];

                switchh.Height = Convert.ToInt32(Math.Ceiling(16 * HeightFactor));
                isSaved = false;
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Could not set height factor on switch '" + ID + "'.\n\n" + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        #endregion

        #region panel

        /// <summary>
        /// Accepts only toolbox items, as a copy; anything else gets no drop effect, so no DragDrop
        /// follows.
        /// </summary>
        private void panel_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(IP.Components.Toolbox.Item)))
            {
                e.Effect = DragDropEffects.Copy;
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Adds a piece for the dropped toolbox item. Each kind gets its lowest free number: with
        /// track1 and track3 in the map, the next track is track2. The drop point arrives in screen
        /// coordinates and is converted to pnlLayout's, also when the drop lands on the form. New
        /// tracks are 60 wide with no links, signals face right with no options, and switches have
        /// height factor 1, direction Right and orientation Up.
        /// </summary>
        private void panel_DragDrop(object sender, DragEventArgs e)
        {
            IP.Components.Toolbox.Item item = ((IP.Components.Toolbox.Item)e.Data.GetData(typeof(IP.Components.Toolbox.Item)));

            if (item.Text == "Track")
            {
                int trackNum = 1;
                while (currentMap.trackIdExists("track" + trackNum.ToString()))
                {
                    trackNum++;
                }

                addTrack(true, pnlLayout.PointToClient(new Point(e.X, e.Y)), "track" + trackNum.ToString(), "", "");
            }

            if (item.Text == "Signal")
            {
                int sigNum = 1;
                while (currentMap.signalIdExists("signal" + sigNum.ToString()))
                {
                    sigNum++;
                }

                addSignal(true, pnlLayout.PointToClient(new Point(e.X, e.Y)), "signal" + sigNum.ToString(), Direction.Right, new Dictionary<string, string>());
            }

            if (item.Text == "Handoff")
            {
                int hoNum = 1;
                while (currentMap.handoffIdExists("handoff" + hoNum))
                {
                    hoNum++;
                }

                addHandoff(true, pnlLayout.PointToClient(new Point(e.X, e.Y)), "handoff" + hoNum.ToString());
            }

            if (item.Text == "Switch")
            {
                int switchNum = 1;
                while (currentMap.switchIdExists("switch" + switchNum))
                {
                    switchNum++;
                }

                addSwitch(true, pnlLayout.PointToClient(new Point(e.X, e.Y)), 1, "switch" + switchNum.ToString(), "", "", "", "Right", "Up", false, false, false, false, "");
            }

            isSaved = false;
        }

        #endregion

        #region pnlLayout controls
        //create handoff
        private void addHandoff(bool isNew, Point location, string ID)
        {
            // Builds a handoff as a label showing its ID, with no separate name label. isNew is
            // true only for a drop; when loading, the map already holds the piece, so only the
            // control is made. Its links stay null until parseObjects sets them.
            Label handof = new Label();

            handof.Location = location;
            handof.Name = ID;
            handof.MouseDown += new MouseEventHandler(item_MouseDown);
            handof.MouseUp += new MouseEventHandler(item_MouseUp);
            handof.MouseMove += new MouseEventHandler(item_MouseMove);
            handof.Tag = new Handoff();
            handof.AutoSize = true;
            handof.Click += new EventHandler(item_Click);

            if (isNew)
                currentMap.addHandoff(ID, location.X, location.Y, null, null);

            handof.Text = ID;
            handof.BackColor = Color.Transparent;
            handof.ForeColor = Color.RoyalBlue;
            handof.Font = new Font(FontFamily.GenericSansSerif, 8);

            pnlLayout.Controls.Add(handof);
            handof.BringToFront();          
        }

        //create signal
        private void addSignal(bool isNew, Point location, string ID, Direction direction, Dictionary<string, string> switchOptions, string[] Controls = null)
        {
            // Builds a signal picture 12 by 8 with a name label 10 pixels above it, centred using
            // the label's current width. The tag starts with no controlled pieces; on load
            // parseObjects fills them in.
            PictureBox sig = new PictureBox();
            sig.Location = location;
            sig.Name = ID;

            if (direction == Direction.Right)
                sig.Image = Properties.Resources.signal_red;
            else if (direction == Direction.Left)
                sig.Image = Properties.Resources.signal_red_left;

            sig.Size = new Size(12, 8);
            sig.SizeMode = PictureBoxSizeMode.StretchImage;

            sig.MouseDown += new MouseEventHandler(item_MouseDown);
            sig.MouseMove += new MouseEventHandler(item_MouseMove);
            sig.MouseUp += new MouseEventHandler(item_MouseUp);
            sig.Click += new EventHandler(item_Click);

            // The form's private Direction is converted to Signal.Direction by name, so both enums
            // must keep the same member names.
            Signal s = new Signal((Signal.Direction)Enum.Parse(typeof(Signal.Direction), direction.ToString()), null);
            // Hooked before the tag is stored, so every later direction change redraws the piece.
            s.SignalDirectionChanged += new EventHandler(setSignalDirectionImage);

            sig.Tag = s;

            if (isNew)
            {               
                currentMap.addSignal(ID, location.X, location.Y, (EditorMap.Pieces.Signal.Direction)Enum.Parse(typeof(EditorMap.Pieces.Signal.Direction), direction.ToString()), Controls, switchOptions);
            }

            pnlLayout.Controls.Add(sig);
            sig.BringToFront();
            
            Label sigName = new Label();
            sigName.Name = ID + "_label";
            sigName.Height = 9;
            sigName.Left = sig.Left + sig.Width / 2 - sigName.Width / 2;
            sigName.Top = sig.Top - 10;
            sigName.Text = ID;
            sigName.Font = new Font(FontFamily.GenericSansSerif, 6);
            sigName.BackColor = Color.Transparent;
            sigName.ForeColor = Color.RoyalBlue;
            sigName.TextAlign = ContentAlignment.MiddleCenter;

            pnlLayout.Controls.Add(sigName);
            // Name labels go behind the pieces, while each piece is brought to the front.
            sigName.SendToBack();
        }

        //create track
        private void addTrack(bool isNew, Point location, string ID, string onLeft, string onRight,
            int Width = 60, bool EndRight = false, bool EndLeft = false, bool StartRight = false, bool StartLeft = false, string Controller = null)
        {
            // Builds a track picture 4 pixels high with a label of the same width 10 pixels above
            // it. The picture is the map's track image when TrackImagePath is set and the built-in
            // one otherwise. Links and Controller reach only the map here; the tag gets the four
            // flags, and parseObjects fills its links and controller on load.
            PictureBox track = new PictureBox();
            track.Location = location;
            track.Name = ID;

            if (currentMap.TrackImagePath == null)
                track.Image = Properties.Resources.track;
            else
                track.Image = currentMap.getTrackImage();

            track.Size = new Size(Width, 4);
            track.SizeMode = PictureBoxSizeMode.StretchImage;

            if (isNew)
                currentMap.addTrack(location.X, location.Y, Width, ID, onLeft, onRight, EndRight, EndLeft, StartRight, StartLeft, Controller);

            track.MouseDown += new MouseEventHandler(item_MouseDown);
            track.MouseMove += new MouseEventHandler(item_MouseMove);
            track.MouseUp += new MouseEventHandler(item_MouseUp);
            track.Click += new EventHandler(item_Click);
            track.Tag = new Track(StartLeft, StartRight, EndLeft, EndRight);

            pnlLayout.Controls.Add(track);
            track.BringToFront();

            
            Label trackName = new Label();
            trackName.Name = ID + "_label";
            trackName.AutoSize = false;
            trackName.Height = 9;
            trackName.Left = track.Left;
            trackName.Width = track.Width;
            trackName.Top = track.Top - 10;
            trackName.Text = ID;
            trackName.Font = new Font(FontFamily.GenericSansSerif, 6);
            trackName.BackColor = Color.Transparent;
            trackName.ForeColor = Color.RoyalBlue;
            trackName.TextAlign = ContentAlignment.MiddleCenter;

            pnlLayout.Controls.Add(trackName);
            trackName.SendToBack();
        }

        //create switch
        private void addSwitch(bool isNew, Point location, double HeightFactor, string ID, string onLeft, string onRight, string onDiverge, string Direction, 
            string Orientation, bool StartLeft, bool StartRight, bool EndLeft, bool EndRight, string Controllers)
        {
            // Builds a switch picture 32 wide and 16 times HeightFactor high, rounded up, with a
            // label of the same width 10 pixels above. Direction and Orientation choose one of
            // four pictures, and the tag's Controllers list stays empty until parseObjects sets
            // it.
            PictureBox switchh = new PictureBox();
            switchh.Location = location;
            switchh.Name = ID;

            if (Direction == "Right")
            {
                if (Orientation == "Up")
                    switchh.Image = Properties.Resources.switch_normal_up_right;
                else
                    switchh.Image = Properties.Resources.switch_normal_down_right;
            }
            else
            {
                if (Orientation == "Up")
                    switchh.Image = Properties.Resources.switch_normal_up_left;
                else
                    switchh.Image = Properties.Resources.switch_normal_down_left;
            }

            switchh.Size = new Size(32, Convert.ToInt32(Math.Ceiling(16 * HeightFactor)));
            switchh.SizeMode = PictureBoxSizeMode.StretchImage;

            if (isNew)
                currentMap.addSwitch(location.X, location.Y, HeightFactor, ID, onLeft, onRight, onDiverge, Direction, Orientation, StartLeft, StartRight, EndLeft, EndRight, Controllers);

            switchh.MouseDown += new MouseEventHandler(item_MouseDown);
            switchh.MouseMove += new MouseEventHandler(item_MouseMove);
            switchh.MouseUp += new MouseEventHandler(item_MouseUp);
            switchh.Click += new EventHandler(item_Click);
            switchh.Tag = new SwitchTag(Direction, Orientation, HeightFactor, StartLeft, StartRight, EndLeft, EndRight);

            pnlLayout.Controls.Add(switchh);
            switchh.BringToFront();

            Label switchName = new Label();
            switchName.Name = ID + "_label";
            switchName.AutoSize = false;
            switchName.Height = 9;
            switchName.Left = switchh.Left;
            switchName.Width = switchh.Width;
            switchName.Top = switchh.Top - 10;
            switchName.Text = ID;
            switchName.Font = new Font(FontFamily.GenericSansSerif, 6);
            switchName.BackColor = Color.Transparent;
            switchName.ForeColor = Color.RoyalBlue;
            switchName.TextAlign = ContentAlignment.MiddleCenter;

            pnlLayout.Controls.Add(switchName);
            switchName.SendToBack();
        }

        //parse the objects
        private void parseObjects(List<string> tracks, List<string[]> signals, List<string> handoffs, List<string> switches, List<string> switchControllers)
        {
            // Second pass of setupMap: once every control exists, saved names become control
            // references on the tags. A track string "track2|track1||signal1" gives OnLeft track1,
            // OnRight null and Controller signal1, since an empty or unknown name looks up as
            // null. IDs containing "|" or "`" would shift these fields.
            foreach (string track in tracks)
            {
                string[] split = track.Split('|');

                Control control = pnlLayout.Controls[split[0]];

                Track trk = (Track)control.Tag;
                trk.OnLeft = pnlLayout.Controls[split[1]];
                trk.OnRight = pnlLayout.Controls[split[2]];
                trk.Controller = pnlLayout.Controls[split[3]];
            }

            // Each array holds the signal's ID followed by the names it controls, so Controls gets
            // one element fewer: signal1, track1, switch1 gives two controls.
            foreach (string[] signal in signals)
            {
                Signal sig = null;

                Control[] controls = new Control[signal.Length - 1];

                for (int i = 0; i < signal.Length; i++)
                {
                    if (i == 0)
                        sig = (Signal)pnlLayout.Controls[signal[i]].Tag;
                    else
                    {
                        controls[i - 1] = pnlLayout.Controls[signal[i]];
                    }
                }

                sig.Controls = controls;
            }

            foreach (string handoff in handoffs)
            {
                string[] split = handoff.Split('|');

                Control control = pnlLayout.Controls[split[0]];

                Handoff ho = (Handoff)control.Tag;
                ho.OnLeft = pnlLayout.Controls[split[1]];
                ho.OnRight = pnlLayout.Controls[split[2]];
            }

            // Switch strings hold the ID, then the left, right and diverge names.
            foreach (string switchh in switches)
            {
                string[] split = switchh.Split('|');

                Control control = pnlLayout.Controls[split[0]];

                SwitchTag sw = (SwitchTag)control.Tag;
                sw.OnLeft = pnlLayout.Controls[split[1]];
                sw.OnRight = pnlLayout.Controls[split[2]];
                sw.Diverge = pnlLayout.Controls[split[3]];
            }

            // Each entry is the switch ID, a backtick, then the controller names joined by "|", as
            // "switch1`signal1|signal2". Nothing after the backtick leaves the tag's empty
            // Controllers list in place.
            foreach (string switchhController in switchControllers)
            {
                string[] takeApart = switchhController.Split('`');

                if (takeApart[1] != "")
                {
                    string[] takeApart2 = takeApart[1].Split('|');
                    List<Control> cont = new List<Control>();

                    foreach (string give in takeApart2)
                    {
                        cont.Add(pnlLayout.Controls[give]);
                    }

                    Control control = pnlLayout.Controls[takeApart[0]];
                    SwitchTag sw = (SwitchTag)control.Tag;
                    sw.Controllers = cont;
                }                
            }
        }
        #endregion

        #region general methods
        /// <summary>
        /// Setting it rebuilds the title as the map name, or untitled, followed by "*" while
        /// unsaved, and enables Save only while unsaved. It reads currentMap.Name, so it must not
        /// be set before a map exists.
        /// </summary>
        private bool isSaved
        {
            get { return _isSaved; }
            set
            {
                string name = "";

                if (currentMap.Name == "")
                    name = "untitled";
                else
                    name = currentMap.Name;
                if (!value)
                {
                    name += "*";
                    mnuSave.Enabled = true;
                }
                else
                    mnuSave.Enabled = false;
                this.Text = name + " | GARRENO | Editor";
                _isSaved = value;
            }
        }

        /// <summary>
        /// Resizes the form to the map height plus the menu strip and stores the height in the map.
        /// </summary>
        public int setHeight
        {
            set
            {
                this.Height = value + menuStrip1.Height;
                currentMap.Height = value;
            }
        }

        /// <summary>
        /// Resizes the form to the map width plus the toolbox: with the toolbox 137 wide, a map 610
        /// wide makes the form 747 wide.
        /// </summary>
        public int setWidth
        {
            set
            {
                this.Width = value + toolbox1.Width;
                currentMap.Width = value;
            }
        }
        #endregion

        /// <summary>
        /// While true, piece drags and arrow-key nudges are ignored, and a click picks a piece for
        /// a dialog instead of selecting it.
        /// </summary>
        private bool _trackSelectMode = false;
        public bool TrackSelectMode
        {
            // Entering the mode disables the toolbox and menu; leaving it enables them again and
            // marks the map unsaved when ControlTag holds a value.
            set
            {                
                toolbox1.Enabled = menuStrip1.Enabled = !value;

                if (!value && _tag != null)
                    isSaved = false;

                _trackSelectMode = value;
            }
        }

        /// <summary>
        /// Holds the piece clicked while TrackSelectMode is on; item_Click stores it just before
        /// leaving that mode.
        /// </summary>
        private object _tag;
        public object ControlTag
        {
            get { return _tag; }
            set { _tag = value; }
        }

        /// <summary>
        /// Starts true, so closing before any map exists asks nothing.
        /// </summary>
        private bool _isSaved = true;

        /// <summary>
        /// Builds the panel from currentMap in two passes: first a control for every track,
        /// handoff, switch and signal, with their link names collected as strings, then
        /// parseObjects turns the names into references. The selection is cleared, the form resized
        /// to the map plus menu and toolbox, and the map marked saved. Each caller empties the
        /// panel beforehand.
        /// </summary>
        private void setupMap()
        {
            selectedItems.Clear();

            this.Height = currentMap.Height + menuStrip1.Height;
            this.Width = currentMap.Width + toolbox1.Width;

            setTitle();

            List<string> tracks = new List<string>();
            List<string[]> signals = new List<string[]>();
            List<string> handoffs = new List<string>();
            List<string> switches = new List<string>();
            List<string> switchControllers = new List<string>();

            #region setting object pieces
            for(int i = 0; i < currentMap.getTracks().Length; i++)
            {
                EditorMap.Pieces.Track trk = currentMap.getTracks()[i];

                addTrack(false, new Point(trk.X, trk.Y), trk.ID, trk.OnLeft, trk.OnRight, 
                    trk.Width, trk.EndRight, trk.EndLeft, trk.StartRight, trk.StartLeft, trk.Controller);

                tracks.Add(trk.ID + "|" + trk.OnLeft + "|" + trk.OnRight + "|" + trk.Controller);

                
            }

            for(int i = 0; i < currentMap.getHandoffs().Length; i++)
            {
                EditorMap.Pieces.Handoff h = currentMap.getHandoffs()[i];

                addHandoff(false, new Point(h.X, h.Y), h.ID);

                handoffs.Add(h.ID + "|" + h.OnLeft + "|" + h.OnRight);
            }

            for (int i = 0; i < currentMap.getSwitches().Length; i++)
            {
                EditorMap.Pieces.Switch s = currentMap.getSwitches()[i];

                addSwitch(false, new Point(s.X, s.Y), s.HeightFactor, s.ID, s.OnLeft, s.OnRight, s.OnDiverge, s.Direction, s.Orientation,
                    s.StartLeft, s.StartRight, s.EndLeft, s.EndRight, s.Controllers);

                switches.Add(s.ID + "|" + s.OnLeft + "|" + s.OnRight + "|" + s.OnDiverge);

                switchControllers.Add(s.ID + "`" + s.Controllers);
            }

            for (int i = 0; i < currentMap.getSignals().Length; i++)
            {
                EditorMap.Pieces.Signal s = currentMap.getSignals()[i];

                addSignal(false, new Point(s.X, s.Y), s.ID, (Direction)Enum.Parse(
                    typeof(Direction), s.SignalDirection.ToString()), s.SwitchOption, s.Controls);

                // Signals with no controlled pieces are skipped, so their tags keep null Controls.
                // The names are copied from index 1 so that index 0 can hold the signal ID.
                if (s.Controls.Length != 0)
                {
                    string[] split = new string[s.Controls.Length + 1];
                    
                    s.Controls.CopyTo(split, 1);

                    split[0] = s.ID;

                    signals.Add(split);
                }
            }
            #endregion

            parseObjects(tracks, signals, handoffs, switches, switchControllers);

            isSaved = true;

            // Enabled here as well, since Open does not go through startNew.
            toolbox1.Enabled = true;
        }

        /// <summary>
        /// The title is the map name, or untitled when the name is null or empty; unlike the
        /// isSaved setter it adds no "*".
        /// </summary>
        private void setTitle()
        {
            string str = "";

            if (currentMap.Name == null || currentMap.Name == "")
                str = "untitled";
            else
                str = currentMap.Name;

            this.Text = str + " | GARRENO | Editor";
        }
       
        /// <summary>
        /// Used for new and loaded signals and converted by name into the two signal direction
        /// enums.
        /// </summary>
        private enum Direction
        {
            Left,
            Right
        }
        #region handoff
        /// <summary>
        /// Tag object of a handoff label: the controls linked on its left and right, or null.
        /// </summary>
        public class Handoff
        {
            Control _onLeft;
            Control _onRight;

            public Handoff()
            {
                _onLeft = null;
                _onRight = null;
            }

            public Control OnLeft
            {
                get { return _onLeft; }
                set { _onLeft = value; }
            }

            public Control OnRight
            {
                get { return _onRight; }
                set { _onRight = value; }
            }
        }        
        #endregion

        #region signal
        /// <summary>
        /// Tag object of a signal picture: its direction and the controls it governs. Setting
        /// SignalDirection always raises SignalDirectionChanged, even for an unchanged value, while
        /// the constructor sets the field directly and raises nothing.
        /// </summary>
        public class Signal
        {
            public enum Direction
            {
                Left,
                Right
            }

            public event EventHandler SignalDirectionChanged;

            Direction _sigDirection;

            public Direction SignalDirection
            {
                get { return _sigDirection; }
                set { _sigDirection = value; OnDirChange(); }
            }

            Control[] _controls;

            public Control[] Controls
            {
                get { return _controls; }
                set { _controls = value; }
            }

            /// <summary>
            /// Raises the event with a null sender and null arguments, so handlers must find the
            /// signal some other way.
            /// </summary>
            private void OnDirChange()
            {
                if (SignalDirectionChanged != null)
                    SignalDirectionChanged(null, null);
            }

            public Signal(Direction SignalDirection, Control[] controls)
            {
                _sigDirection = SignalDirection;
                _controls = controls;
            }
        }
        #endregion

        #region track
        /// <summary>
        /// Tag object of a track picture: the controls linked on each side, the signal that
        /// controls it, and four start and end flags. The constructor sets only the flags; links
        /// and controller start null.
        /// </summary>
        public class Track
        {
            Control _onLeft;
            Control _onRight;
            bool _endRight, _endLeft, _startLeft, _startRight;
            Control _controller;

            public Track(bool startLeft, bool startRight, bool endLeft, bool endRight)
            {
                _startLeft = startLeft;
                _startRight = startRight;
                _endLeft = endLeft;
                _endRight = endRight;
                _controller = null;
            }

            public Control OnLeft
            {
                get { return _onLeft; }
                set { _onLeft = value; }
            }

            public Control OnRight
            {
                get { return _onRight; }
                set { _onRight = value; }
            }

            public bool StartLeft
            {
                get { return _startLeft; }
                set { _startLeft = value; }
            }

            public bool StartRight
            {
                get { return _startRight; }
                set { _startRight = value; }
            }

            public bool EndLeft
            {
                get { return _endLeft; }
                set { _endLeft = value; }
            }

            public bool EndRight
            {
                get { return _endRight; }
                set { _endRight = value; }
            }

            public Control Controller
            {
                get { return _controller; }
                set { _controller = value; }
            }
        }
        #endregion

        #region switch
        /// <summary>
        /// Tag object of a switch picture: its left, right and diverge links, its controlling
        /// signals, its picture settings and four start and end flags. Controllers starts as an
        /// empty list, not null.
        /// </summary>
        public class SwitchTag
        {
            Control _onLeft;
            Control _onRight;
            Control _diverge;
            List<Control> _controllers;

            double _heightFactor;
            string _direction, _orientation;
            bool _startLeft, _startRight, _endLeft, _endRight;

            public SwitchTag(string Direction, string Orientation, double HeightFactor,
                bool StartLeft, bool StartRight, bool EndLeft, bool EndRight)
            {
                _heightFactor = HeightFactor;
                _direction = Direction;
                _orientation = Orientation;
                
                _startLeft = StartLeft;
                _startRight = StartRight;
                _endLeft = EndLeft;
                _endRight = EndRight;

                _controllers = new List<Control>();
            }

            public Control OnLeft
            {
                get { return _onLeft; }
                set { _onLeft = value; }
            }

            public Control OnRight
            {
                get { return _onRight; }
                set { _onRight = value; }
            }            

            public Control Diverge
            {
                get { return _diverge; }
                set { _diverge = value; }
            }

            public string Direction
            {
                get { return _direction; }
                set { _direction = value; }
            }

            public string Orientation
            {
                get { return _orientation; }
                set { _orientation = value; }
            }

            public double HeightFactor
            {
                get { return _heightFactor; }
                set { _heightFactor = value; }
            }

            public bool StartLeft
            {
                get { return _startLeft; }
                set { _startLeft = value; }
            }

            public bool StartRight
            {
                get { return _startRight; }
                set { _startRight = value; }
            }

            public bool EndLeft
            {
                get { return _endLeft; }
                set { _endLeft = value; }
            }

            public bool EndRight
            {
                get { return _endRight; }
                set { _endRight = value; }
            }

            public List<Control> Controllers
            {
                get { return _controllers; }
                set { _controllers = value; }
            }
        }
        #endregion

        #region control actions
        /// <summary>
        /// Ignored while TrackSelectMode is on. The left button records the grab point and the
        /// pieces to move. The right button selects the piece if needed, then opens the menu for
        /// the kind of selectedItems[0], so with a mixed selection the menu follows the first
        /// selected piece, not the clicked one.
        /// </summary>
        private void item_MouseDown(object sender, MouseEventArgs e)
        {
            if (_trackSelectMode)
                return;

            if (e.Button == MouseButtons.Left)
            {                
                MouseDragOffset = e.Location;
                // The pieces a drag moves: the selection and the piece under the mouse. They are
                // kept for item_MouseUp, since the Click before it cuts the selection down.
                draggedItems = new List<Control>(selectedItems);
                draggedItems.Add((Control)sender);
            }
            else if (e.Button == MouseButtons.Right)
            {
                // item_Click receives null arguments here and treats them as a plain click.
                if (!selectedItems.Contains((Control)sender))
                    item_Click(sender, null);

                if (selectedItems[0].Tag is Track)
                    ctxTrack.Show(Cursor.Position);

                else if (selectedItems[0].Tag is Signal)
                    ctxSignal.Show(Cursor.Position);

                else if (selectedItems[0].Tag is Handoff)
                    ctxHandoff.Show(Cursor.Position);

                else if (selectedItems[0].Tag is SwitchTag)
                    ctxSwitch.Show(Cursor.Position);
            }
        }

        /// <summary>
        /// Moves the dragged piece by the mouse's distance from the grab point: grabbed at (5,2)
        /// and now at (9,2) in the piece's coordinates, it moves 4 right. The piece moves under the
        /// mouse, so the next event is measured from its new place and the offset stays valid.
        /// Other selected pieces and the name labels move the same distance; handoffs have no
        /// label, hence the null check. Positions reach the map in item_MouseUp.
        /// </summary>
        private void item_MouseMove(object sender, MouseEventArgs e)
        {
            if (_trackSelectMode)
                return;

            if (e.Button == MouseButtons.Left)
            {
                Control selectedControl, label;
                selectedControl = (Control)sender;
                selectedControl.Location = new Point(e.Location.X + selectedControl.Location.X - MouseDragOffset.X, e.Location.Y + selectedControl.Location.Y - MouseDragOffset.Y);

                label = pnlLayout.Controls[selectedControl.Name + "_label"];
                
                if(label!=null)
                    label.Location = new Point(e.Location.X + label.Location.X - MouseDragOffset.X, e.Location.Y + label.Location.Y - MouseDragOffset.Y);
                
                foreach (var c in selectedItems)
                {
                    if (c != selectedControl)
                    {
                        c.Location = new Point(e.Location.X + c.Location.X - MouseDragOffset.X, e.Location.Y + c.Location.Y - MouseDragOffset.Y);

                        label = pnlLayout.Controls[c.Name + "_label"];
                        
                        if (label != null)
                            label.Location = new Point(e.Location.X + label.Location.X - MouseDragOffset.X, e.Location.Y + label.Location.Y - MouseDragOffset.Y);
                    }
                }

                // Each move event with the left button marks the map unsaved, even one that moves
                // nothing.
                isSaved = false;
            }
        }

        private void item_MouseUp(object sender, MouseEventArgs e)
        {
            if (_trackSelectMode)
                return;

            if (e.Button == MouseButtons.Left)
            {
                // Every piece dragged with the group has its new position written to the map.
                foreach (Control c in draggedItems)
                {
                    if (c.Tag is Track)
                    {
                        currentMap.updateTrack(c.Name, EditorMap.IntUpdateType.X, c.Location.X);
                        currentMap.updateTrack(c.Name, EditorMap.IntUpdateType.Y, c.Location.Y);
                    }

                    if (c.Tag is Signal)
                    {
                        currentMap.updateSignal(c.Name, EditorMap.IntUpdateType.X, c.Location.X);
                        currentMap.updateSignal(c.Name, EditorMap.IntUpdateType.Y, c.Location.Y);
                    }

                    if (c.Tag is Handoff)
                    {
                        currentMap.updateHandoff(c.Name, EditorMap.IntUpdateType.X, c.Location.X);
                        currentMap.updateHandoff(c.Name, EditorMap.IntUpdateType.Y, c.Location.Y);
                    }

                    if (c.Tag is SwitchTag)
                    {
                        currentMap.updateSwitch(c.Name, EditorMap.IntUpdateType.X, c.Location.X);
                        currentMap.updateSwitch(c.Name, EditorMap.IntUpdateType.Y, c.Location.Y);
                    }
                }
            }
        }

        /// <summary>
        /// Delete removes every selected piece after a confirmation. Links to each piece held by
        /// other pieces are cleared on their tags, and for tracks, handoffs and switches in the map
        /// too; the piece then leaves the map and the panel with its name label. A failure in the
        /// map is shown, but the controls are still removed. KeyPreview lets the form see the key
        /// before the focused control does.
        /// </summary>
        private void item_KeyDown(object sender, KeyEventArgs e)
        {
            //delete items
            if (e.KeyCode == Keys.Delete)
            {
                if (selectedItems.Count > 0)
                {
                    if (MessageBox.Show("Are you sure you want to delete these map pieces?", "Alert", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                    {
                        foreach (Control c in selectedItems)
                        {
                            if (c.Tag is Track)
                            {
                                // Every track, handoff or switch that has this track as a
                                // neighbour, or as diverge for a switch, loses that link.
                                foreach (Control control in pnlLayout.Controls)
                                {
                                    if (control.Tag is Track)
                                    {
                                        Track trk = (Track)control.Tag;

                                        if (trk.OnLeft == c)
                                        {
                                            trk.OnLeft = null;
                                            currentMap.updateTrack(control.Name, EditorMap.Direction.Left, null);
                                        }

                                        if (trk.OnRight == c)
                                        {
                                            trk.OnRight = null;
                                            currentMap.updateTrack(control.Name, EditorMap.Direction.Right, null);
                                        }
                                    }

                                    if (control.Tag is Handoff)
                                    {
                                        Handoff d = (Handoff)control.Tag;

                                        if (d.OnLeft == c)
                                        {
                                            d.OnLeft = null;
                                            currentMap.updateHandoff(control.Name, EditorMap.Direction.Left, null);
                                        }

                                        if (d.OnRight == c)
                                        {
                                            d.OnRight = null;
                                            currentMap.updateHandoff(control.Name, EditorMap.Direction.Right, null);
                                        }
                                    }

                                    if (control.Tag is SwitchTag)
                                    {
                                        SwitchTag swt = (SwitchTag)control.Tag;

                                        if (swt.OnLeft == c)
                                        {
                                            swt.OnLeft = null;
                                            currentMap.updateSwitch(control.Name, EditorMap.Direction.Left, null);
                                        }

                                        if (swt.OnRight == c)
                                        {
                                            swt.OnRight = null;
                                            currentMap.updateSwitch(control.Name, EditorMap.Direction.Right, null);
                                        }

                                        if (swt.Diverge == c)
                                        {
                                            swt.Diverge = null;
                                            currentMap.updateSwitch(control.Name, EditorMap.SwitchStringUpdateType.OnDiverge, null);
                                        }
                                    }
                                }

                                try
                                {
                                    currentMap.removeTrack(c.Name);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message);
                                }

                                pnlLayout.Controls.Remove(pnlLayout.Controls[c.Name + "_label"]);
                                pnlLayout.Controls.Remove(c);
                            }

                            if (c.Tag is Signal)
                            {
                                // A track controlled by this signal loses its controller and start
                                // flags; a switch drops it from Controllers and clears its start
                                // flags. The map changes only through removeSignal.
                                foreach (Control control in pnlLayout.Controls)
                                {
                                    if (control.Tag is Track)
                                    {
                                        Track trk = (Track)control.Tag;

                                        if (trk.Controller == c)
                                        {
                                            trk.Controller = null;
                                            trk.StartRight = false;
                                            trk.StartLeft = false;
                                        }
                                    }
                                    if (control.Tag is SwitchTag)
                                    {
                                        SwitchTag sw = (SwitchTag)control.Tag;

                                        if (sw.Controllers.Contains(c))
                                        {
                                            sw.Controllers.Remove(c);
                                            sw.StartLeft = false;
                                            sw.StartRight = false;
                                        }
                                    }
                                }

                                try
                                {
                                    currentMap.removeSignal(c.Name);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message);
                                }

                                pnlLayout.Controls.Remove(pnlLayout.Controls[c.Name + "_label"]);
                                pnlLayout.Controls.Remove(c);                                
                            }

                            if (c.Tag is Handoff)
                            {
                                // Only tracks are checked for links to a handoff; the handoff
                                // label is its own name, so there is no name label to remove.
                                foreach (Control control in pnlLayout.Controls)
                                {
                                    if (control.Tag is Track)
                                    {
                                        Track trk = (Track)control.Tag;

                                        if (trk.OnLeft == c)
                                        {
                                            trk.OnLeft = null;
                                            currentMap.updateTrack(control.Name, EditorMap.Direction.Left, null);
                                        }

                                        if (trk.OnRight == c)
                                        {
                                            trk.OnRight = null;
                                            currentMap.updateTrack(control.Name, EditorMap.Direction.Right, null);
                                        }
                                    }                                    
                                }

                                try
                                {
                                    currentMap.removeHandoff(c.Name);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message);
                                }

                                pnlLayout.Controls.Remove(c);                                
                            }

                            if (c.Tag is SwitchTag)
                            {
                                // Tracks lose their links to the switch, and every signal drops
                                // its option for it.
                                foreach (Control control in pnlLayout.Controls)
                                {
                                    if (control.Tag is Track)
                                    {
                                        Track trk = (Track)control.Tag;

                                        if (trk.OnLeft == c)
                                        {
                                            trk.OnLeft = null;
                                            currentMap.updateTrack(control.Name, EditorMap.Direction.Left, null);
                                        }

                                        if (trk.OnRight == c)
                                        {
                                            trk.OnRight = null;
                                            currentMap.updateTrack(control.Name, EditorMap.Direction.Right, null);
                                        }
                                    }

                                    if (control.Tag is Signal)
                                    {
                                        currentMap.updateSignal(control.Name, EditorMap.SignalStringUpdateType.SwitchOptionRemove, c.Name);
                                    }
                                }

                                try
                                {
                                    currentMap.removeSwitch(c.Name);
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show(ex.Message);
                                }

                                pnlLayout.Controls.Remove(pnlLayout.Controls[c.Name + "_label"]);
                                pnlLayout.Controls.Remove(c);                                
                            }
                        }
                        // The selection is emptied because its controls are no longer on the
                        // panel.
                        isSaved = false;
                        selectedItems.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Gives each selected control a border and takes it off the rest: pictures get a single
        /// line, and labels, which includes handoffs, a 3D edge.
        /// </summary>
        private void showSelected()
        {
            bool isSelected;

            foreach (Control c in pnlLayout.Controls)
            {
                isSelected = false;

                if (selectedItems.Contains(c))
                    isSelected = true;

                

                if (c is PictureBox)
                {
                    PictureBox pic = (PictureBox)c;

                    if (isSelected)
                    {
                        pic.BorderStyle = BorderStyle.FixedSingle;
                    }
                    else
                        pic.BorderStyle = BorderStyle.None;
                }

                if (c is Label)
                {
                    Label lbl = (Label)c;

                    if (isSelected)
                        lbl.BorderStyle = BorderStyle.Fixed3D;
                    else
                        lbl.BorderStyle = BorderStyle.None;
                }

                
            }
            
        }

        /// <summary>
        /// In TrackSelectMode a click on a track, handoff or switch other than selectedItems[0] is
        /// stored in ControlTag, ends the mode and disables the editor; clicking the piece being
        /// edited or a signal does nothing. Otherwise a click replaces the selection, or adds to it
        /// while any modifier key is held.
        /// </summary>
        private void item_Click(object sender, EventArgs e)
        {
            if (_trackSelectMode)
            {
                if (((Control)sender).Name != selectedItems[0].Name)
                {
                    if (((Control)sender).Tag is Track || ((Control)sender).Tag is Handoff || ((Control)sender).Tag is SwitchTag)
                    {
                        ControlTag = (Control)sender;
                        TrackSelectMode = false;
                        this.Enabled = false;
                    }
                }
            }
            // A right-click's Click, raised on release under Mono, leaves the selection as it is;
            // item_MouseDown has already selected the piece.
            else if ((e as MouseEventArgs)?.Button != MouseButtons.Right)
            {
                // item_MouseDown passes null arguments, which the test above lets through, so a
                // right-click on an unselected piece selects it here.
                if (Control.ModifierKeys == Keys.None)
                {
                    selectedItems.Clear();
                }

                selectedItems.Add((Control)sender);
                showSelected();
            }
        }

        /// <summary>
        /// A left click on empty panel space clears the selection, and a right click opens the map
        /// menu once a map exists. Both are ignored in TrackSelectMode.
        /// </summary>
        private void pnlLayout_MouseDown(object sender, MouseEventArgs e)
        {
            if (_trackSelectMode)
                return;

            if (e.Button == MouseButtons.Left)
            {
                selectedItems.Clear();
                showSelected();
            }
            else if (e.Button == MouseButtons.Right)
            {
                if (currentMap != null)
                    ctxMap.Show(Cursor.Position);
            }
        }
        #endregion

        #region cmd
        /// <summary>
        /// Arrow keys nudge every selected piece one pixel, updating the map and the name label
        /// along with it. keyData includes modifiers, so Shift with an arrow matches no case. The
        /// base call still runs, so the key goes on to normal processing as well.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (!_trackSelectMode)
            {
                if (selectedItems.Count > 0)
                {
                    foreach (Control c in selectedItems)
                    {
                        switch (keyData)
                        {
                            case Keys.Down:
                                c.Top += 1;

                                if (c.Tag is Track)
                                    currentMap.updateTrack(c.Name, EditorMap.IntUpdateType.Y, c.Top);

                                if (c.Tag is Signal)
                                    currentMap.updateSignal(c.Name, EditorMap.IntUpdateType.Y, c.Top);

                                if (c.Tag is Handoff)
                                    currentMap.updateHandoff(c.Name, EditorMap.IntUpdateType.Y, c.Top);

                                if (c.Tag is SwitchTag)
                                    currentMap.updateSwitch(c.Name, EditorMap.IntUpdateType.Y, c.Top);

                                if (pnlLayout.Controls[c.Name + "_label"] != null)
                                    pnlLayout.Controls[c.Name + "_label"].Top += 1;
                                
                                isSaved = false;
                                break;

                            case Keys.Left:
                                c.Left -= 1;

                                if (c.Tag is Track)
                                    currentMap.updateTrack(c.Name, EditorMap.IntUpdateType.X, c.Left);

                                if (c.Tag is Signal)
                                    currentMap.updateSignal(c.Name, EditorMap.IntUpdateType.X, c.Left);

                                if (c.Tag is Handoff)
                                    currentMap.updateHandoff(c.Name, EditorMap.IntUpdateType.X, c.Left);

                                if (c.Tag is SwitchTag)
                                    currentMap.updateSwitch(c.Name, EditorMap.IntUpdateType.X, c.Left);

                                if (pnlLayout.Controls[c.Name + "_label"] != null)
                                    pnlLayout.Controls[c.Name + "_label"].Left -= 1;

                                isSaved = false;
                                break;

                            case Keys.Up:
                                c.Top -= 1;

                                if (c.Tag is Track)
                                    currentMap.updateTrack(c.Name, EditorMap.IntUpdateType.Y, c.Top);

                                if (c.Tag is Signal)
                                    currentMap.updateSignal(c.Name, EditorMap.IntUpdateType.Y, c.Top);

                                if (c.Tag is Handoff)
                                    currentMap.updateHandoff(c.Name, EditorMap.IntUpdateType.Y, c.Top);

                                if (c.Tag is SwitchTag)
                                    currentMap.updateSwitch(c.Name, EditorMap.IntUpdateType.Y, c.Top);

                                if (pnlLayout.Controls[c.Name + "_label"] != null)
                                    pnlLayout.Controls[c.Name + "_label"].Top -= 1;
                                
                                isSaved = false;
                                break;

                            case Keys.Right:
                                c.Left += 1;

                                if (c.Tag is Track)
                                    currentMap.updateTrack(c.Name, EditorMap.IntUpdateType.X, c.Left);

                                if (c.Tag is Signal)
                                    currentMap.updateSignal(c.Name, EditorMap.IntUpdateType.X, c.Left);

                                if (c.Tag is Handoff)
                                    currentMap.updateHandoff(c.Name, EditorMap.IntUpdateType.X, c.Left);

                                if (c.Tag is SwitchTag)
                                    currentMap.updateSwitch(c.Name, EditorMap.IntUpdateType.X, c.Left);

                                if (pnlLayout.Controls[c.Name + "_label"] != null)
                                    pnlLayout.Controls[c.Name + "_label"].Left += 1;
                                
                                isSaved = false;
                                break;
                        }
                    }
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
        #endregion

        /// <summary>
        /// Closing is stopped only when the unsaved-changes prompt ends in Cancel.
        /// </summary>
        private void frmEditor_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (checkSaved() == DialogResult.Cancel)
                e.Cancel = true;
        }

        private void frmEditor_Load(object sender, EventArgs e)
        {
            // Turned off at load; the form's size is set in code from the map dimensions.
            this.MaximizeBox = false;
        }

        private void ctxMap_Opening(object sender, CancelEventArgs e)
        {
            // Track Visual needs a file path, since it receives fileName and its closing handler
            // saves to it.
            mnuPiecesTrackVisual.Enabled = fileName != "";
        }
    }
}
