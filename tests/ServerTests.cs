using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DravaTix;
using MapEngine;
using Xunit;

namespace GARRENO.Tests
{
    public class ServerTests
    {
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
            Assert.Equal(new[] { "t2 Cleared", "sw1 Cleared", "t3 Cleared", "S1 Clear" }, log);
            Assert.Equal(Track.Status.Cleared, ((Track)server.EntityObjectForId("t3")).TrackStatus);
            Assert.Equal(Track.Status.Unoccupied, ((Track)server.EntityObjectForId("t1")).TrackStatus);

            log.Clear();
            server.SignalClicked("S1");
            Assert.Equal(new[] { "S1 Stop", "t2 Unoccupied", "sw1 Unoccupied", "t3 Unoccupied" }, log);
            Assert.Equal(Signal.State.Stop, ((Signal)server.EntityObjectForId("S1")).SignalState);
        }

        [Fact]
        public void ASwitchIsThrownOnlyOutsideAClearedBlock()
        {
            List<string> log = new List<string>();
            Server server = NewServer(log);

            server.SwitchClicked("sw1");
            server.SwitchClicked("sw1");
            Assert.Equal(new[] { "sw1 Unoccupied diverging", "sw1 Unoccupied" }, log);

            server.SignalClicked("S1");
            Exception refused = Assert.Throws<Exception>(() => server.SwitchClicked("sw1"));
            Assert.Contains("The switch has already been cleared.", refused.Message);
            Assert.False(((Switch)server.EntityObjectForId("sw1")).IsDiverging);
        }

        [Fact]
        public void ATrainArrivesWaitsAtTheSignalPassesTheClearedBlockAndIsHandedOff()
        {
            List<string> log = new List<string>();
            Server server = NewServer(log);
            List<string> moves = new List<string>();
            string infoOnT1 = null, refusal = null;
            DateTime now = DateTime.MinValue;
            ManualResetEvent ended = new ManualResetEvent(false);

            server.Ticked += (s, e) =>
            {
                now = e.CurrentTime;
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
                    try { server.SignalClicked("S1"); }
                    catch (Exception ex) { refusal = ex.Message; }
                }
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
            Assert.Equal(new[] {
                "08:00:05 t1 Occupied",
                "08:01:25 t1 Unoccupied", "08:01:25 t3 Unoccupied", "08:01:25 t2 Occupied",
                "08:02:05 t2 Unoccupied", "08:02:05 sw1 Occupied",
                "08:02:25 t3 Occupied",
                "08:02:45 t3 Unoccupied" }, moves);
            Assert.Contains("There is a train already in the signal block.", refusal);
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
            server.SignalClicked("S1");
            Assert.Contains("t1 Cleared", log);
            log.Clear();
            ManualResetEvent ended = new ManualResetEvent(false);
            server.ActivityEnded += (s, e) => ended.Set();

            server.StartTick();
            Assert.True(ended.WaitOne(20000), "the clock stopped");

            Assert.Contains("S1 Stop", log);
            Assert.Equal(new[] { "t1 Occupied", "t2 Occupied", "sw1 Occupied", "t3 Occupied" }, log.Where(l => l.EndsWith(" Occupied")));
            Assert.Equal("t3 Unoccupied", log.Last());
        }
    }
}
