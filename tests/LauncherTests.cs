/*
 * Tests the launcher against the servers it contacts. The table adapter must read a component's
 * version row. The splash must hand over to the selection window and the list of components whose
 * versions differ. Each selection button must start its program. The update window must fetch
 * update.exe and start it with the ticked components. Tests that start programs point
 * Environment.CurrentDirectory at a fresh folder, so the update.log and update.exe they check are
 * found by relative path there.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GARRENO_Launcher;
using GARRENO_Launcher.VersionsDSTableAdapters;
using Xunit;

namespace GARRENO.Tests
{
    // These need the stand-in servers of stubs/servers.sh.
    public class LauncherTests
    {
        /// <summary>
        /// Two levels above the test binaries' directory.
        /// </summary>
        static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", ".."));
        static readonly string Updater = Path.Combine(Root, "updates", "support", "GARRENO", "update.exe");

        private static string NewFolder()
        {
            string folder = Data.TempFile("");
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void TheAdapterFindsAComponentsRowAndNoneForAnUnknownName()
        {
            MainTableAdapter ta = new MainTableAdapter();
            ta.Connection.ConnectionString += ";Password=YOUR_PASSWORD";
            VersionsDS.MainDataTable tbl = new VersionsDS.MainDataTable();
            // Fill returns the number of rows loaded: one for a known component name.
            Assert.Equal(1, ta.Fill(tbl, "DravaTix"));
            Assert.Equal("0.2.1", ((VersionsDS.MainRow)tbl.Rows[0])["Version"]);

            tbl = new VersionsDS.MainDataTable();
            // A name carrying quotes and an always-true clause matches no row, so the name is
            // compared as one whole value.
            Assert.Equal(0, ta.Fill(tbl, "DravaTix' OR 'a'='a"));
        }

        [Fact]
        public void TheSplashLeadsToTheSelectionWindowAndTheComponentsWhoseVersionsDiffer()
        {
            Environment.CurrentDirectory = Path.Combine(Root, "bin");
            Gui.OnOwnThread(() =>
            {
                DateTime start = DateTime.Now;
                frmSplash splash = new frmSplash();
                // The selection window is created together with the splash, so the test holds it
                // before the splash disposes itself.
                frmSelect select = Gui.Field<frmSelect>(splash, "sel");
                splash.Show();
                Assert.True(Gui.WaitFor(() => select.Visible && splash.IsDisposed));
                // The splash stays up at least 1.5 seconds before handing over.
                Assert.True(DateTime.Now - start >= TimeSpan.FromSeconds(1.5));

                Assert.True(Gui.WaitFor(() => Application.OpenForms.OfType<frmUpdates>().Any()));
                DataGridView grid = (DataGridView)Gui.Open<frmUpdates>().Controls["dtaUpdates"];
                // Each row holds the component name, two differing versions and an update box that
                // starts ticked.
                Assert.Equal(new[] { "GARRENO_Launcher|0.2.2|0.2.3|True", "MapEngine|0.1.0|0.1.1|True", "Game|0.2.0|0.2.1|True" },
                    grid.Rows.Cast<DataGridViewRow>().Select(r => string.Join("|", r.Cells.Cast<DataGridViewCell>().Select(c => c.Value))));
                select.Close();
            });
        }

        [Fact]
        public void EachButtonStartsItsProgramAndClosesTheLauncher()
        {
            foreach (string[] choice in new[] { new[] { "cmdGame", "DravaTix.exe" }, new[] { "cmdMapEditor", "BelraNix.exe" },
                new[] { "cmdActivityEditor", "GARRENO_ActivityEditor.exe" } })
            {
                // the stand-in updater records that it was started
                Environment.CurrentDirectory = NewFolder();
                // The copied updater takes the name of the program the button starts, so that
                // start writes update.log in the fresh folder.
                File.Copy(Updater, choice[1]);
                Gui.OnOwnThread(() =>
                {
                    frmSelect select = new frmSelect();
                    select.Show();
                    Gui.Click(select, choice[0]);
                    // The click closes the selection window before PerformClick returns.
                    Assert.True(select.IsDisposed);
                });
                // The started process may write its log after the window thread ends, so the file
                // is awaited here.
                Assert.True(Gui.WaitFor(() => File.Exists("update.log")), choice[1] + " was not started");
            }
        }

        [Fact]
        public void UpdateDownloadsTheUpdaterAndStartsItWithTheTickedComponents()
        {
            string folder = NewFolder();
            Environment.CurrentDirectory = folder;
            Gui.OnOwnThread(() =>
            {
                // Each entry reads "name|from|to".
                frmUpdates updates = new frmUpdates(new[] { "Game|0.2.0|0.2.1", "MapEngine|0.1.0|0.1.1" });
                updates.Show();
                ((DataGridView)updates.Controls["dtaUpdates"]).Rows[1].Cells["colUpdate"].Value = false;
                // The warning shown before updating is accepted with OK.
                Gui.Answering(warning => warning.DialogResult = DialogResult.OK, () =>
                {
                    Gui.Click(updates, "cmdUpdate");
                    Gui.WaitFor(() => File.Exists(Path.Combine(folder, "update.log")));
                });
            });

            Assert.True(File.Exists(Path.Combine(folder, "update.exe")));
            Assert.True(Gui.WaitFor(() => File.ReadAllText(Path.Combine(folder, "update.log")).Trim() == "Game"));
        }
    }
}
