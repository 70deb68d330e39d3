/*
 * Tests the server that runs an activity on a map. It covers clearing and dropping S1's block and
 * throwing sw1. In timed runs a train enters at a handoff, meets or passes signals and is handed
 * off. NewServer loads line.map, optionally rewritten as text into a temp file, opens line.act on
 * it and appends every track, switch and signal update to a shared log as "ID status". StartTick
 * runs the clock apart from the test thread, so runs are awaited on a ManualResetEvent with a
 * timeout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using DravaTix;
using MapEngine;
using Xunit;

namespace GARRENO.Tests
{
    public class ServerTests
    {
        /// <summary>
        /// When editMap's replacements miss, the map loads unchanged and later assertions fail.
        /// </summary>
        private static Server NewServer(List<string> log, Func<string, string> editMap = null)
        {
            string file = Data.Path("line.map");
            if (editMap != null)
            {
                file = Data.TempFile(".map");
                File.WriteAllText(file, editMap(File.ReadAllText(Data.Path("line.map"))));
            }
            Map map = Map.LoadMap(file);
            Server server = new Server(ActivityEngine.ActivityEngine.Open(Data.Path("line.act"), map), map);
            server.GUITrackUpdate += (s, e) => log.Add(e.ID + " " + e.Status);
            server.GUISwitchUpdate += (s, e) => log.Add(e.ID + " " + e.Status + (e.IsDiverging ? " diverging" : ""));
            server.GUISignalUpdate += (s, e) => log.Add(e.ID + " " + e.State);
            return server;
        }

        [Fact]
        public void ClearingASignalClearsItsBlockAndASecondClickDropsIt()
        {
            List<string> log = new List<string>();
            Server server = NewServer(log);

            server.SignalClicked("S1");
            // Clearing walks the block in its Controls order, t2, sw1, t3, and reports the signal
            // last; t1 lies outside the block.
            Assert.Equal(new[] { "t2 Cleared", "sw1 Cleared", "t3 Cleared", "S1 Clear" }, log);
            Assert.Equal(Track.Status.Cleared, ((Track)server.EntityObjectForId("t3")).TrackStatus);
            Assert.Equal(Track.Status.Unoccupied, ((Track)server.EntityObjectForId("t1")).TrackStatus);

            log.Clear();
            server.SignalClicked("S1");
            // Dropping reverses the order: the signal goes to Stop first, then the same pieces are
            // released.
            Assert.Equal(new[] { "S1 Stop", "t2 Unoccupied", "sw1 Unoccupied", "t3 Unoccupied" }, log);
            Assert.Equal(Signal.State.Stop, ((Signal)server.EntityObjectForId("S1")).SignalState);

            // a block whose walk reaches a handoff before its end is refused
            server = NewServer(log, map => map.Replace("endRight=\"True\"", "endRight=\"False\""));
            // With t3 no longer ending the block, the walk runs on to handoff E; the task with a
            // five-second wait turns a click that never returns into a failure instead of a hang.
            Task<Exception> click = Task.Run(() => Record.Exception(() => server.SignalClicked("S1")));
            Assert.True(click.Wait(5000), "the click did not return");
            Assert.Contains("The signal block has no start or no end.", click.Result.Message);
        }

        [Fact]
        public void ASwitchIsThrownOnlyOutsideAClearedBlock()
        {
            List<string> log = new List<string>();
            Server server = NewServer(log);

            server.SwitchClicked("sw1");
            server.SwitchClicked("sw1");
            // Two clicks throw the switch to diverging and back; its status stays Unoccupied.
            Assert.Equal(new[] { "sw1 Unoccupied diverging", "sw1 Unoccupied" }, log);

            Switch sw1 = (Switch)server.EntityObjectForId("sw1");
            List<string> heard = new List<string>();
            sw1.Updated += (s, e) => heard.Add(sw1.TrackStatus.ToString());
            server.SignalClicked("S1");
            // The switch raises Updated once, after its status is already Cleared.
            Assert.Equal(new[] { "Cleared" }, heard);
            Exception refused = Assert.Throws<Exception>(() => server.SwitchClicked("sw1"));
            Assert.Contains("The switch has already been cleared.", refused.Message);
            // The refused click leaves the switch straight.
            Assert.False(((Switch)server.EntityObjectForId("sw1")).IsDiverging);
        }

        [Fact]
        public void ATrainArrivesWaitsAtTheSignalPassesTheClearedBlockAndIsHandedOff()
        {
            List<string> log = new List<string>();
            Server server = NewServer(log);
            List<string> moves = new List<string>();
            string infoOnT1 = null, refusal = null;
            // Only the Ticked handler writes now; the track and switch handlers read it.
            DateTime now = DateTime.MinValue;
            ManualResetEvent ended = new ManualResetEvent(false);

            server.Ticked += (s, e) =>
            {
                now = e.CurrentTime;
                // The exact times match only because the clock advances one whole second per tick.
                if (now.TimeOfDay == new TimeSpan(8, 0, 10))
                    infoOnT1 = server.BasicTrainInfo("t1");
                // the train has met the stop signal at 08:00:45; the player clears it
                if (now.TimeOfDay == new TimeSpan(8, 0, 50))
                    server.SignalClicked("S1");
            };
            // the trains hear each tick before the test does, so their moves belong to now + 1 s
            EventHandler<TrackUpdateEventArgs> onTrack = (s, e) =>
            {
                if (e.Status == Track.Status.Occupied && e.ID == "t2")
                {
                    // Dropping S1 while the train is entering its block is refused; the message is
                    // kept for the checks at the end.
                    try { server.SignalClicked("S1"); }
                    catch (Exception ex) { refusal = ex.Message; }
                }
                // Cleared updates come from the player's click, not from the train, so they are
                // left out of moves.
                if (e.Status != Track.Status.Cleared)
                    moves.Add(now.AddSeconds(1).ToString("HH:mm:ss") + " " + e.ID + " " + e.Status);
            };
            server.GUITrackUpdate += onTrack;
            server.GUISwitchUpdate += (s, e) =>
            {
                if (e.Status == Switch.Status.Occupied)
                    moves.Add(now.AddSeconds(1).ToString("HH:mm:ss") + " " + e.ID + " " + e.Status);
            };
            server.ActivityEnded += (s, e) => ended.Set();

            server.StartTick();
            Assert.True(ended.WaitOne(60000), "the activity did not end");

            Assert.Equal("Train ID: 100  Speed: 30  Destination: E", infoOnT1);
            // Worked trace: the train arrives on t1 at 08:00:05, stops at S1 and moves on at
            // 08:01:25 after the clear at 08:00:50. It reaches sw1 40 seconds later and t3 20
            // seconds after that, and is handed off at 08:02:45.
            Assert.Equal(new[] {
                "08:00:05 t1 Occupied",
                "08:01:25 t1 Unoccupied", "08:01:25 t3 Unoccupied", "08:01:25 t2 Occupied",
                "08:02:05 t2 Unoccupied", "08:02:05 sw1 Occupied",
                "08:02:25 t3 Occupied",
                "08:02:45 t3 Unoccupied" }, moves);
            Assert.Contains("There is a train already in the signal block.", refusal);
            // S1 is back at Stop once the train has passed.
            Assert.Contains("S1 Stop", log);
        }

        [Fact]
        public void ATrainEnteringABlockClearedBeforeItCameDropsTheSignalAndRunsOn()
        {
            List<string> log = new List<string>();
            // S1's block starts at t1, the track the train enters from W
            Server server = NewServer(log, map => map
                .Replace("startRight=\"False\" startLeft=\"False\" onLeft=\"W\"", "startRight=\"True\" startLeft=\"False\" controller=\"S1\" onLeft=\"W\"")
                .Replace("startRight=\"True\" startLeft=\"False\" controller=\"S1\" onLeft=\"t1\"", "startRight=\"False\" startLeft=\"False\" controller=\"S1\" onLeft=\"t1\"")
                .Replace("controls=\"t2,", "controls=\"t1,t2,"));
            // After the rewrite t1 starts S1's block instead of t2, and Controls gains t1, so
            // clearing S1 also clears t1.
            server.SignalClicked("S1");
            Assert.Contains("t1 Cleared", log);
            log.Clear();
            ManualResetEvent ended = new ManualResetEvent(false);
            server.ActivityEnded += (s, e) => ended.Set();

            server.StartTick();
            Assert.True(ended.WaitOne(20000), "the clock stopped");

            // The train entering cleared t1 drops S1 to Stop but still runs through t2, sw1 and t3
            // in that order.
            Assert.Contains("S1 Stop", log);
            Assert.Equal(new[] { "t1 Occupied", "t2 Occupied", "sw1 Occupied", "t3 Occupied" }, log.Where(l => l.EndsWith(" Occupied")));
            // The last update is t3 released as the train is handed off at E.
            Assert.Equal("t3 Unoccupied", log.Last());
        }

        [Fact]
        public void ALeftMovingTrainEnteringAClearedBlockDropsThatBlocksSignal()
        {
            // t2 starts S2's block to the left; it does not name the handoff E on its right
            string file = Data.TempFile(".map");
            // A two-track line: S1 guards t1 to the right, S2 guards t2 to the left, with handoff
            // W on the left and E on the right.
            File.WriteAllText(file, "<map id=\"Line\" width=\"200\" height=\"100\"><pieces>"
                + "<track id=\"t1\" x=\"40\" y=\"50\" width=\"60\" endLeft=\"False\" endRight=\"True\" startRight=\"True\" startLeft=\"False\" controller=\"S1\" onLeft=\"W\" onRight=\"t2\" />"
                + "<track id=\"t2\" x=\"100\" y=\"50\" width=\"60\" endLeft=\"True\" endRight=\"False\" startRight=\"False\" startLeft=\"True\" controller=\"S2\" onLeft=\"t1\" />"
                + "<signal id=\"S1\" x=\"40\" y=\"36\" direction=\"Right\" controls=\"t1,\" switchOptions=\"\" />"
                + "<signal id=\"S2\" x=\"150\" y=\"36\" direction=\"Left\" controls=\"t2,\" switchOptions=\"\" />"
                + "<handoff id=\"W\" x=\"10\" y=\"44\" onRight=\"t1\" /><handoff id=\"E\" x=\"170\" y=\"44\" onLeft=\"t2\" /></pieces></map>");
            Map map = Map.LoadMap(file);
            ActivityEngine.ActivityEngine activity = ActivityEngine.ActivityEngine.Create("Evening", map, "08:00:00", "infinite", "1");
            // Train 200 enters at E moving left at 08:00:05.
            activity.addTrain("200", "E", "W", "08:00:05", "Left");
            List<string> log = new List<string>();
            Server server = new Server(activity, map);
            server.GUITrackUpdate += (s, e) => log.Add(e.ID + " " + e.Status);
            server.GUISignalUpdate += (s, e) => log.Add(e.ID + " " + e.State);
            server.SignalClicked("S1");
            server.SignalClicked("S2");
            log.Clear();

            // the tick that brings the train, raised on this thread
            EventHandler<TickEventArgs> tick = (EventHandler<TickEventArgs>)typeof(Server).GetField("Ticked", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
            tick(server, new TickEventArgs { CurrentTime = server.ActivityStartTime.AddSeconds(5) });

            // S2 drops before t2 changes; t2 then goes from Cleared to Unoccupied and to Occupied
            // as the train enters.
            Assert.Equal(new[] { "S2 Stop", "t2 Unoccupied", "t2 Occupied" }, log);
            // nothing lies right of t2, so a train there facing right waits
            Assert.False(server.IsAdjacentPassable("t2", "Right"));
        }
    }
}
