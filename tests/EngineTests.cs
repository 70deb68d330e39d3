/*
 * Exercises the map and activity engines against the fixture map line.map. The map tests load the
 * map's tracks, signals, handoffs and switch, then place one control per piece in a panel and
 * raise click and update events. The activity tests save, reopen and reject activities. Data
 * resolves fixture paths and makes unique temporary names. With parallelization off for the whole
 * assembly, tests that change the process's current directory or open windows run one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using MapEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GARRENO.Tests
{
    static class Data
    {
        /// <summary>
        /// Fixtures resolve against the app domain's base directory, not the current directory, so
        /// they stay reachable after a test changes Environment.CurrentDirectory.
        /// </summary>
        public static string Path(string name)
        {
            return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
        }

        public static string TempFile(string extension)
        {
            // The "N" format gives 32 hex digits without dashes; nothing is created, and an empty
            // extension leaves a name usable for a folder.
            return System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
        }
    }

    public class ActivityEngineTests
    {
        [Fact]
        public void ActivitySavedForAMapOpensAgainWithItsTrains()
        {
            Map map = Map.LoadMap(Data.Path("line.map"));
            ActivityEngine.ActivityEngine activity = ActivityEngine.ActivityEngine.Create("Morning", map, "08:00:00", "infinite", "4");
            activity.addTrain("100", "W", "E", "08:00:05", "Right");
            // A bare number such as "15" is accepted as an arrival time beside a full "08:00:05",
            // and each comes back exactly as written.
            activity.addTrain("200", "E", "W", "15", "Left");
            string file = Data.TempFile(".act");
            activity.saveMap(file);
            // a second save replaces the file and leaves no backup behind
            activity.ActivityName = "Evening";
            activity.saveMap(file);

            ActivityEngine.ActivityEngine back = ActivityEngine.ActivityEngine.Open(file, map);

            // The second save overwrote the same path, and no file with a trailing underscore may
            // remain beside it.
            Assert.False(File.Exists(file + "_"));
            // MapName is never set here; it comes back as "Line", taken from the map the activity
            // was created with.
            Assert.Equal(new[] { "Evening", "Line", "08:00:00", "infinite", "4" },
                new[] { back.ActivityName, back.MapName, back.StartTime, back.EndTime, back.Ratio });
            Assert.Equal(new[] { "100|W|E|08:00:05|Right", "200|E|W|15|Left" },
                back.getTrains().Select(t => t.ID + "|" + t.Arrival + "|" + t.Departure + "|" + t.ArrivalTime + "|" + t.Direction));
        }

        [Fact]
        public void RepeatedTrainsOtherMapsAndObjectsWithoutANameAreRefused()
        {
            Map map = Map.LoadMap(Data.Path("line.map"));
            ActivityEngine.ActivityEngine activity = ActivityEngine.ActivityEngine.Create("Morning", map, "08:00:00", "infinite", "4");
            activity.addTrain("100", "W", "E", "08:00:05", "Right");

            // A duplicate ID throws a plain Exception, and the train list keeps only the first
            // train.
            Assert.Equal("Train ID already exists.", Assert.Throws<Exception>(() => activity.addTrain("100", "E", "W", "5", "Left")).Message);
            Assert.Single(activity.getTrains());
            // Create takes the map as an object, so a string compiles but is refused when it runs.
            Assert.Equal("Invalid map object.", Assert.Throws<Exception>(() => ActivityEngine.ActivityEngine.Create("x", "no map", "08:00", "infinite", "1")).Message);
            // line.act names the map Line, and Open refuses any map with another name.
            Assert.Equal("Activity only supports map Line.",
                Assert.Throws<Exception>(() => ActivityEngine.ActivityEngine.Open(Data.Path("line.act"), new Map("Other", 100, 100))).Message);
        }
    }

    public class MapEngineTests
    {
        [Fact]
        public void LoadMapReadsTheMapEditorsFormat()
        {
            Map map = Map.LoadMap(Data.Path("line.map"));

            Assert.Equal(new object[] { "Line", 400, 120 }, new object[] { map.Name, map.Width, map.Height });
            Assert.Equal(new[] { "t1", "t2", "t3", "t4" }, map.getTracks().Select(t => t.ID));
            Map.Track t2 = map.getTrack("t2");
            // t2 starts S1's block to the right and names sw1 as its right neighbour.
            Assert.Equal(new object[] { 100, 50, 60, "t1", "sw1", "S1", true, false, false, false },
                new object[] { t2.X, t2.Y, t2.Width, t2.OnLeft, t2.OnRight, t2.Controller, t2.StartRight, t2.StartLeft, t2.EndRight, t2.EndLeft });
            Assert.True(map.getTrack("t3").EndRight);
            Map.Signal s1 = map.getSignal("S1");
            Assert.Equal(Map.Signal.Direction.Right, s1.SignalDirection);
            // The last entry of Controls is an empty string and is kept as read.
            Assert.Equal(new[] { "t2", "sw1", "t3", "" }, s1.Controls);
            Assert.Equal("straight", s1.SwitchOptions["sw1"]);
            // A handoff has a neighbour on one side only; the missing side reads as an empty
            // string, not null.
            Assert.Equal(new[] { "W||t1", "E|t3|" }, map.getHandoffs().Select(h => h.ID + "|" + h.OnLeft + "|" + h.OnRight));
            Map.Switch sw = map.getSwitch("sw1");
            // HeightFactor is a double, so 1.0 is written as a double for the boxed comparison to
            // succeed.
            Assert.Equal(new object[] { "t2", "t3", "t4", "Right", "Down", 1.0, "S1" },
                new object[] { sw.OnLeft, sw.OnRight, sw.OnDiverge, sw.Direction, sw.Orientation, sw.HeightFactor, sw.Controllers });
            Assert.Null(map.getTrack("nope"));

            // a signal written without switchOptions has none
            string file = Data.TempFile(".map");
            // The attribute is removed by exact text; if line.map spelled it otherwise, Replace
            // would change nothing and the next assertion would fail.
            File.WriteAllText(file, File.ReadAllText(Data.Path("line.map")).Replace(" switchOptions=\"sw1,straight\"", ""));
            Assert.Empty(Map.LoadMap(file).getSignal("S1").SwitchOptions);
        }

        [Fact]
        public void PlaceControlsPutsOneControlPerPieceAndReportsSignalClicks()
        {
            Map map = Map.LoadMap(Data.Path("line.map"));
            Panel holder = new Panel();
            // The Label is absent from the names checked below, so placeControls leaves only the
            // map's pieces in the panel.
            holder.Controls.Add(new Label());
            map.placeControls(holder, new Map.MapImages());
            Map.Signal clicked = null;
            map.SignalClicked += (s, e) => clicked = e.SignalClicked;

            // Controls are added as tracks, then signals, then handoffs, then switches.
            Assert.Equal(new[] { "t1", "t2", "t3", "t4", "S1", "W", "E", "sw1" }, holder.Controls.Cast<Control>().Select(c => c.Name));
            Assert.Equal(new System.Drawing.Size(32, 16), holder.Controls["sw1"].Size);
            // A track's control takes the track's width from the file, 60 here, and a height of 4.
            Assert.Equal(new System.Drawing.Size(60, 4), holder.Controls["t1"].Size);
            // OnClick is protected, so it is raised by reflection as a user's click would raise
            // it; the event hands over the same Signal instance that getSignal returns.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(holder.Controls["S1"], new object[] { EventArgs.Empty });
            Assert.Same(map.getSignal("S1"), clicked);

            // the update events come after the new status is stored
            string seen = "";
            map.TrackUpdated += (s, e) => seen += e.Track.ID + " " + e.Track.TrackStatus + " " + e.Track.TrainID + ";";
            map.SwitchUpdated += (s, e) => seen += e.Switch.ID + " " + e.Switch.TrackStatus + " " + e.Switch.TrainID + ";";
            map.getTrack("t1").TrackStatus = Map.Track.Status.Occupied;
            map.getTrack("t1").TrainID = "100";
            map.getSwitch("sw1").TrackStatus = Map.Switch.Status.Cleared;
            map.getSwitch("sw1").TrainID = "200";
            // Each setter raises its own event: four assignments give four entries, and the empty
            // TrainID shows as a double space before the first semicolon.
            Assert.Equal("t1 Occupied ;t1 Occupied 100;sw1 Cleared ;sw1 Cleared 200;", seen);
        }
    }
}
