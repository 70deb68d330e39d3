/*
 * Checks that an activity made in the editor survives a save and a reopen. The test runs the form
 * on its own GUI thread and calls its private menu handlers. It answers each file dialog in turn:
 * line.map for New, a temp file for Save, then line.map and that file for Open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GARRENO_ActivityEditor;
using Xunit;

namespace GARRENO.Tests
{
    public class ActivityEditorTests
    {
        [Fact]
        public void AnActivityMadeForAMapIsSavedAndOpensAgain()
        {
            Gui.OnOwnThread(() =>
            {
                string file = Data.TempFile(".act");
                frmActivity editor = new frmActivity();
                editor.Show();
                Gui.Answering(dialog => Gui.ChooseFile(dialog, Data.Path("line.map")), () => Gui.Call(editor, "mnuNew_Click", null, EventArgs.Empty));
                editor.Controls["txtName"].Text = "Rush hour";
                DataGridView grid = (DataGridView)editor.Controls["dtaTrains"];
                // One arrival time is a clock time and the other a bare number of minutes, so both
                // forms must come back as typed.
                grid.Rows.Add("100", "W", "E", "08:00:05", "Right");
                grid.Rows.Add("200", "E", "W", "15", "Left");
                Gui.Answering(dialog => Gui.ChooseFile(dialog, file), () => Gui.Call(editor, "mnuSave_Click", null, EventArgs.Empty));
                editor.Dispose();

                frmActivity again = new frmActivity();
                again.Show();
                // Open shows two file dialogs, the map first and the activity second, so the queue
                // hands them out in that order.
                Queue<string> files = new Queue<string>(new[] { Data.Path("line.map"), file });
                Gui.Answering(dialog => Gui.ChooseFile(dialog, files.Dequeue()), () => Gui.Call(again, "mnuOpen_Click", null, EventArgs.Empty));
                grid = (DataGridView)again.Controls["dtaTrains"];

                // Start time, end time and ratio were never edited, so the defaults that setMap
                // filled in must come back unchanged.
                Assert.Equal("Rush hour|08:00:00|infinite|1", again.Controls["txtName"].Text + "|" + again.Controls["txtStart"].Text + "|"
                    + again.Controls["cboEnd"].Text + "|" + again.Controls["numRatio"].Text);
                Assert.Equal(new[] { "100|W|E|08:00:05|Right", "200|E|W|15|Left" }, grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow)
                    .Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))));
                again.Dispose();
            });
        }
    }
}
