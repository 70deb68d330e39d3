/*
 * Opens the game window on its own thread with line.map and line.act, and checks that track t1 is
 * drawn grey. It then presses play and waits until the server's report of the train on t1 turns
 * t1's top-left pixel red.
 */
using System.Drawing;
using System.Windows.Forms;
using DravaTix;
using MapEngine;
using Xunit;

namespace GARRENO.Tests
{
    public class GameTests
    {
        [Fact]
        public void TheWindowShowsATrackOccupiedWhenTheServerReportsIt()
        {
            Gui.OnOwnThread(() =>
            {
                Map map = Map.LoadMap(Data.Path("line.map"));
                frmGame game = new frmGame();
                game.Show();
                Gui.Call(game, "openGame", map, ActivityEngine.ActivityEngine.Open(Data.Path("line.act"), map));
                PictureBox t1 = (PictureBox)game.Controls.Find("t1", true)[0];
                Assert.Equal(Color.FromArgb(128, 128, 128).ToArgb(), ((Bitmap)t1.Image).GetPixel(0, 0).ToArgb());

                Gui.Click(game, "cmdPlay");
                bool occupied = Gui.WaitFor(() => ((Bitmap)t1.Image).GetPixel(0, 0).ToArgb() == Color.Red.ToArgb());
                Gui.Click(game, "cmdPause");
                game.Close();
                // The result is asserted only after pause and close, so the window is shut even
                // when the wait ran out.
                Assert.True(occupied);
            });
        }
    }
}
