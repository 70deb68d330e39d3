/*
 * Exercises the map editor end to end through its private handlers and dialogs, and checks its map
 * model directly. The first test builds a line of handoff, track, switch, track and handoff plus a
 * signal, then links and configures the pieces through the property dialogs and saves through the
 * track-visual dialog. It then loads the file both with the game's MapEngine and in a fresh
 * editor, and checks links, signal blocks, switch settings, dragging and the handoff dialog. The
 * second test works on EditorMap alone, checking signal renames and removals.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BelraNix;
using Xunit;

namespace GARRENO.Tests
{
    public class EditorTests
    {
        /// <summary>
        /// Drops a toolbox item named by piece at a point given in panel coordinates, converted to
        /// the screen coordinates a real drag event carries. The new piece is the panel control
        /// that was not there before and whose name does not end in _label, so a label added with
        /// the piece is passed over.
        /// </summary>
        private static Control Drop(frmEditor editor, string piece, int x, int y)
        {
            Panel pnl = (Panel)editor.Controls["pnlLayout"];
            Point screen = pnl.PointToScreen(new Point(x, y));
            IP.Components.Toolbox.Item item = new IP.Components.Toolbox.Item { Text = piece };
            Control[] before = pnl.Controls.Cast<Control>().ToArray();
            Gui.Call(editor, "panel_DragDrop", pnl, new DragEventArgs(new DataObject(item), 0, screen.X, screen.Y, DragDropEffects.Copy, DragDropEffects.Copy));
            return pnl.Controls.Cast<Control>().Except(before).First(c => !c.Name.EndsWith("_label"));
        }

        private static void Select(frmEditor editor, Control piece)
        {
            Gui.Call(editor, "item_Click", piece, EventArgs.Empty);
        }

        // a neighbour is picked the way the player picks it: the dialog's button, then a click on the map
        private static void Link(frmEditor editor, Form dialog, string button, Control piece)
        {
            Gui.Click(dialog, button);
            Select(editor, piece);
        }

        [Fact]
        public void AMapBuiltInTheEditorIsSavedAndOpensAgainInTheEditorAndTheGame()
        {
            Gui.OnOwnThread(() =>
            {
                frmEditor editor = new frmEditor();
                editor.Show();
                Gui.Call(editor, "mnuNew_Click", null, EventArgs.Empty);
                // The x positions put the pieces left to right as handoff, track, switch, track,
                // handoff, with the signal higher up near the second track. Each kind is numbered
                // in drop order, as the next assert shows.
                Control w = Drop(editor, "Handoff", 10, 50), t1 = Drop(editor, "Track", 40, 60), sw = Drop(editor, "Switch", 100, 52),
                    t2 = Drop(editor, "Track", 132, 60), e = Drop(editor, "Handoff", 200, 50), sig = Drop(editor, "Signal", 130, 40);
                Assert.Equal(new[] { "handoff1", "track1", "switch1", "track2", "handoff2", "signal1" }, new[] { w, t1, sw, t2, e, sig }.Select(c => c.Name));

                // Each array holds a track followed by its left and right neighbours: t1 sits
                // between w and sw, and t2 between sw and e.
                foreach (Control[] links in new[] { new[] { t1, w, sw }, new[] { t2, sw, e } })
                {
                    Select(editor, links[0]);
                    Gui.Call(editor, "ctxTrackID_Click", null, EventArgs.Empty);
                    frmEditorSingleTrackProp track = Gui.Open<frmEditorSingleTrackProp>();
                    // the right first: track2's handoff is joined while its left is still empty
                    Link(editor, track, "cmdRight", links[2]);
                    Link(editor, track, "cmdLeft", links[1]);
                    Gui.Click(track, "cmdOK");
                    // After OK, control must be back with the editor window, since the next step
                    // clicks on the map again.
                    Assert.True(editor.Enabled);
                }

                Select(editor, sw);
                Gui.Call(editor, "ctxSwitchProperties_Click", null, EventArgs.Empty);
                frmEditorSwitchProp props = Gui.Open<frmEditorSwitchProp>();
                // The switch's left is t1 and its right is t2, with orientation Down, matching the
                // saved "west|track2|Right|Down" asserted below.
                Link(editor, props, "cmdLeft", t1);
                Link(editor, props, "cmdRight", t2);
                props.Controls["cboOrientation"].Text = "Down";
                Gui.Click(props, "cmdOK");

                // a track renamed after a switch is linked to it is renamed in the switch's links too
                Select(editor, t1);
                Gui.Call(editor, "ctxTrackID_Click", null, EventArgs.Empty);
                frmEditorSingleTrackProp rename = Gui.Open<frmEditorSingleTrackProp>();
                // The name west replaces track1, and the later asserts expect it everywhere track1
                // was linked: the handoff, the switch and the signal's block.
                rename.Controls["txtID"].Text = "west";
                Gui.Click(rename, "cmdOK");

                // with a track and a signal selected, the tracks dialog's width goes to the track only
                Select(editor, t2);
                // Adding straight to the private selectedItems list makes a mixed track-and-signal
                // selection without a second click.
                Gui.Field<List<Control>>(editor, "selectedItems").Add(sig);
                Gui.Call(editor, "ctxTrackID_Click", null, EventArgs.Empty);
                Gui.Click(Gui.Open<frmEditorMultiTrackProp>(), "cmdOK");
                Assert.True(editor.Enabled);

                // a left signal whose block starts on a right-facing switch asks how the route takes it
                Select(editor, sig);
                // A menu item with the text Left is passed as the sender, and the saved signal is
                // later asserted to face Left.
                Gui.Call(editor, "ctxSigDirect_Click", new ToolStripMenuItem("Left"), EventArgs.Empty);
                Gui.Call(editor, "mnuSigControls_Click", null, EventArgs.Empty);
                frmEditorSignalControls block = Gui.Open<frmEditorSignalControls>();
                // The block is built as sw then t1. The saved block reads back in that order as
                // switch1, west and a trailing empty entry.
                Link(editor, block, "cmdAddTrack", sw);
                Link(editor, block, "cmdAddTrack", t1);
                DataGridView grid = (DataGridView)block.Controls["dtaTracks"];
                // Ticking the switch row's start-left box opens a question box, answered with the
                // diverge button. The saved map then holds "diverge" for switch1 in SwitchOptions.
                Gui.Answering(dialog => Gui.Click(dialog, "cmdDiverge"), () => grid["colStartLeft", 0].Value = true);
                grid["colEndLeft", 1].Value = true;
                Gui.Click(block, "cmdSave");

                // the track image is copied beside the map, and closing the dialog saves the map
                string folder = Data.TempFile("");
                System.IO.Directory.CreateDirectory(folder);
                string file = System.IO.Path.Combine(folder, "built.map"), image = Data.TempFile(".png");
                // An 8 by 2 PNG is enough to give the dialog a loadable image.
                new Bitmap(8, 2).Save(image, System.Drawing.Imaging.ImageFormat.Png);
                // Setting the private fileName gives the map a save location, and the visual
                // dialog copies the image into that folder.
                Gui.SetField(editor, "fileName", file);
                Gui.Call(editor, "mnuPiecesTrackVisual_Click", null, EventArgs.Empty);
                frmPiecesTrackVisual visual = Gui.Open<frmPiecesTrackVisual>();
                Gui.Answering(dialog => Gui.ChooseFile(dialog, image), () => Gui.Click(visual, "cmdBrowse"));
                Gui.Click(visual, "cmdClose");
                editor.Dispose();

                // Read back with the game's loader: west's Controller is signal1 with EndLeft true
                // from the block's last row. Each handoff's link shows on the side facing its
                // track.
                MapEngine.Map map = MapEngine.Map.LoadMap(file);
                Assert.Equal(new[] { "west|handoff1|switch1|signal1|False|True", "track2|switch1|handoff2||False|False" },
                    map.getTracks().Select(t => t.ID + "|" + t.OnLeft + "|" + t.OnRight + "|" + t.Controller + "|" + t.StartLeft + "|" + t.EndLeft));
                Assert.Equal(new[] { "handoff1||west", "handoff2|track2|" }, map.getHandoffs().Select(h => h.ID + "|" + h.OnLeft + "|" + h.OnRight));
                MapEngine.Map.Switch s = map.getSwitch("switch1");
                Assert.Equal("west|track2|Right|Down|signal1|True", s.OnLeft + "|" + s.OnRight + "|" + s.Direction + "|" + s.Orientation + "|" + s.Controllers + "|" + s.StartLeft);
                MapEngine.Map.Signal signal = map.getSignal("signal1");
                Assert.Equal(MapEngine.Map.Signal.Direction.Left, signal.SignalDirection);
                Assert.Equal(new[] { "switch1", "west", "" }, signal.Controls);
                Assert.Equal("diverge", signal.SwitchOptions["switch1"]);

                // opened after No to saving a new map, the map counts as saved
                frmEditor again = new frmEditor();
                again.Show();
                Gui.Call(again, "mnuNew_Click", null, EventArgs.Empty);
                // Only the Alert box is answered No; every other dialog is taken to be the file
                // dialog and gets the saved map.
                Gui.Answering(dialog => { if (dialog.Text == "Alert") dialog.DialogResult = DialogResult.No; else Gui.ChooseFile(dialog, file); },
                    () => Gui.Call(again, "mnuOpen_Click", null, EventArgs.Empty));
                Assert.True(Gui.Field<bool>(again, "_isSaved"));
                EditorMap opened = Gui.Field<EditorMap>(again, "currentMap");
                Assert.Equal(new[] { "west", "track2" }, opened.getTracks().Select(t => t.ID));
                // The path must be the copy beside the map, made of the map's folder and the temp
                // image's file name.
                Assert.Equal(System.IO.Path.Combine(folder, System.IO.Path.GetFileName(image)), opened.TrackImagePath);
                // The reopened editor's block lists two entries, where MapEngine read three with
                // the last one empty.
                Assert.Equal(new[] { "switch1", "west" }, opened.getSignal("signal1").Controls);
                Assert.True(opened.getTracks()[0].EndLeft);
                Assert.Equal("signal1", opened.getTracks()[0].Controller);
                Panel pnl = (Panel)again.Controls["pnlLayout"];
                // Links are restored as control references: west's Tag holds the switch1 panel
                // control itself as its right neighbour.
                Assert.Same(pnl.Controls["switch1"], ((frmEditor.Track)pnl.Controls["west"].Tag).OnRight);

                // a switch's height marks the map unsaved, and its settings reach its tag
                Assert.True(again.propUpdateSwitch_HeightFactor("switch1", 1.5));
                Assert.False(Gui.Field<bool>(again, "_isSaved"));
                again.propUpdateSwitch_DirectionOrientation("switch1", true, "Left");
                again.propUpdateSwitch_DirectionOrientation("switch1", false, "Up");
                // The final tag shows that the call with true set the direction and the call with
                // false set the orientation.
                frmEditor.SwitchTag tag = (frmEditor.SwitchTag)pnl.Controls["switch1"].Tag;
                Assert.Equal("Left|Up", tag.Direction + "|" + tag.Orientation);

                // pieces dragged together are all written at their new places
                int x = opened.getTracks().First(t => t.ID == "track2").X;
                Select(again, pnl.Controls["west"]);
                Gui.Field<List<Control>>(again, "selectedItems").Add(pnl.Controls["track2"]);
                Gui.Call(again, "item_MouseDown", pnl.Controls["west"], new MouseEventArgs(MouseButtons.Left, 1, 5, 2, 0));
                Gui.Call(again, "item_MouseMove", pnl.Controls["west"], new MouseEventArgs(MouseButtons.Left, 0, 15, 2, 0));
                Gui.Call(again, "item_MouseUp", pnl.Controls["west"], new MouseEventArgs(MouseButtons.Left, 1, 15, 2, 0));
                Assert.Equal(x + 10, opened.getTracks().First(t => t.ID == "track2").X);

                // a handoff takes no name of a switch
                Select(again, pnl.Controls["handoff1"]);
                // The rename is refused with false because switch1 is already a switch's name.
                Assert.False(again.propUpdateHandoff_updateID("switch1"));

                // the handoff dialog: a declined side change asks once and goes back to the linked
                // side, known also after a pick; a switch can't be picked
                Select(again, pnl.Controls["handoff2"]);
                Gui.Call(again, "ctxHandoffProperties_Click", null, EventArgs.Empty);
                frmEditorHandoffProp side = Gui.Open<frmEditorHandoffProp>();
                ComboBox cboSide = (ComboBox)side.Controls["cboSide"];
                // warnings counts the Warning boxes, and clear is the answer each one gets; every
                // other box is answered Yes.
                int warnings = 0;
                DialogResult clear = DialogResult.No;
                Gui.Answering(dialog => { if (dialog.Text == "Warning") warnings++; dialog.DialogResult = dialog.Text == "Warning" ? clear : DialogResult.Yes; }, () =>
                {
                    cboSide.Text = "OnRight";
                    // The declined change warns once and puts the side back to OnLeft.
                    Assert.Equal("1 OnLeft", warnings + " " + cboSide.Text);
                    clear = DialogResult.Yes;
                    cboSide.Text = "OnRight";
                    cboSide.Text = "OnLeft";
                    // The switch picked through cmdSide is refused, and the track clicked next is
                    // taken instead, so lblSide ends up showing track2.
                    Link(again, side, "cmdSide", pnl.Controls["switch1"]);
                    Select(again, pnl.Controls["track2"]);
                    clear = DialogResult.No;
                    cboSide.Text = "OnRight";
                });
                // Three warnings cover every side change in the block, and the last one, declined,
                // leaves OnLeft with track2 still linked.
                Assert.Equal("3 OnLeft track2", warnings + " " + cboSide.Text + " " + side.Controls["lblSide"].Text);
                Gui.Click(side, "cmdCancel");

                // Yes to saving a new map, then Cancel in the file dialog, keeps that map
                Gui.Answering(dialog => dialog.DialogResult = DialogResult.No, () => Gui.Call(again, "mnuNew_Click", null, EventArgs.Empty));
                EditorMap untitled = Gui.Field<EditorMap>(again, "currentMap");
                // Yes to saving, followed by Cancel in the file dialog, must leave that same map
                // object in place.
                Gui.Answering(dialog => dialog.DialogResult = dialog.Text == "Alert" ? DialogResult.Yes : DialogResult.Cancel,
                    () => Gui.Call(again, "mnuNew_Click", null, EventArgs.Empty));
                Assert.Same(untitled, Gui.Field<EditorMap>(again, "currentMap"));
                again.Dispose();
            });
        }

        [Fact]
        public void SignalRenamesThatClashAreRefusedAndRemovingSignalsFreesTheirBlocks()
        {
            // t1 belongs to S1's block, and sw1 is controlled by both S1 and S2, as its
            // pipe-joined controllers show.
            EditorMap map = new EditorMap();
            map.addTrack(0, 0, 60, "t1", null, "sw1", false, false, true, false, "S1");
            map.addSwitch(60, 0, 1, "sw1", "t1", null, null, "Right", "Up", false, true, false, false, "S1|S2");
            map.addSignal("S1", 0, 0, EditorMap.Pieces.Signal.Direction.Right, new[] { "t1", "sw1" }, new Dictionary<string, string>());
            map.addSignal("S2", 0, 0, EditorMap.Pieces.Signal.Direction.Right, new[] { "sw1" }, new Dictionary<string, string>());
            EditorMap.Pieces.Track t1 = map.getTracks()[0];
            EditorMap.Pieces.Switch sw1 = map.getSwitch("sw1");

            // A rename that clashes with a track ID or another signal is refused. A free name is
            // accepted and reaches every piece the signal controls, including its entry in sw1's
            // list.
            Assert.False(map.updateSignal("S1", EditorMap.SignalStringUpdateType.NewID, "t1"));
            Assert.False(map.updateSignal("S1", EditorMap.SignalStringUpdateType.NewID, "S2"));
            Assert.True(map.updateSignal("S1", EditorMap.SignalStringUpdateType.NewID, "Home"));
            Assert.Equal("Home|S2|Home", t1.Controller + "|" + sw1.Controllers);

            // Removing a signal clears the controller of a piece only it controls and drops it
            // from shared lists. sw1 keeps StartRight while S2 still controls it and loses it once
            // S2 is removed.
            map.removeSignal("Home");
            Assert.Equal("|False|S2|True", t1.Controller + "|" + t1.StartRight + "|" + sw1.Controllers + "|" + sw1.StartRight);
            map.removeSignal("S2");
            Assert.Equal("|False", sw1.Controllers + "|" + sw1.StartRight);
            // Removing a signal that no longer exists throws SignalNotFoundException.
            Assert.Throws<EditorMap.Pieces.Signal.SignalNotFoundException>(() => map.removeSignal("S2"));
        }
    }
}
