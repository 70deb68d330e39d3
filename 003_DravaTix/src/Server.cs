/*
 * Runs a railway dispatching simulation: it builds lookup tables of trains, tracks, handoffs,
 * switches and signals from an activity and a map, keeps a simulated clock on a background thread,
 * and answers switch clicks, signal clicks and trains' questions about what lies ahead. Entities
 * are found by ID through EntityObjectForId and their neighbors through EntityIdForAdjacent. A
 * signal block is walked one entity at a time, from a Start flag to the End flag on one side.
 * Clicking a signal at Stop checks its block and marks it Cleared. A train entering a Cleared
 * entity sets the signal back to Stop and frees the block, and train events keep occupancy current
 * and report each change through the GUI update events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MapEngine;
using ActivityEngine;

namespace DravaTix
{
    /// <summary>
    /// Owns the entity tables for one activity run; the statuses it changes on tracks, switches and
    /// signals are reported through the GUI update events so a display can mirror them.
    /// </summary>
    public class Server
    {

        /// <summary>
        /// Keyed by the activity's train ID; the info methods look trains up here by the TrainID
        /// stored on a track or switch.
        /// </summary>
        private Dictionary<string, Train> _trains;
        /// <summary>
        /// Map entities keyed by map ID, filled once in the constructor; the entity objects inside
        /// have their status changed in place afterwards.
        /// </summary>
        private Dictionary<string, Track> _tracks;
        private Dictionary<string, Handoff> _handoffs;
        private Dictionary<string, Switch> _switches;
        private Dictionary<string, Signal> _signals;

        /// <summary>
        /// Simulated clock: starts at the activity's StartTime and is advanced one second per pass
        /// by the game thread.
        /// </summary>
        private DateTime _currentTime;

        private Map _map;
        private ActivityEngine.ActivityEngine _activity;

        /// <summary>
        /// Real milliseconds slept per simulated second, worked out from the activity's ratio in
        /// the constructor.
        /// </summary>
        private int SLEEP_TIME;
        /// <summary>
        /// Set by StopTick or when the end time is reached; the game thread reads it once per pass,
        /// after its sleep, so a stop takes effect within one SLEEP_TIME.
        /// </summary>
        private bool _stopTicking = false;
        /// <summary>
        /// Created in the constructor but started only by StartTick; replaced by a new thread on
        /// restart, because a finished Thread cannot be started again.
        /// </summary>
        private Thread _gameThread;

        private bool _serverRunning = false;

        /// <summary>
        /// Copies activity trains and map entities into the tables, wires each train's events to
        /// the occupancy handlers and sets the clock; ticking does not begin until StartTick. A
        /// repeated ID within one kind makes Dictionary.Add throw and stops construction.
        /// </summary>
        public Server(ActivityEngine.ActivityEngine Activity, Map Map)
        {
            _activity = Activity;
            _map = Map;

            _trains = new Dictionary<string, Train>();
            _tracks = new Dictionary<string, Track>();
            _handoffs = new Dictionary<string, Handoff>();
            _switches = new Dictionary<string, Switch>();
            _signals = new Dictionary<string, Signal>();

            foreach (ActivityEngine.ActivityEngine.Train ActivityTrain in _activity.getTrains())
            {
                // Each train is handed this server as its last argument, so it holds a reference
                // back to it.
                Train newTrain = new Train(ActivityTrain.ID, ActivityTrain.Arrival, ActivityTrain.Departure, ActivityTrain.ArrivalTime, ActivityTrain.Direction, this);
                // These three subscriptions are how train movement reaches EntitySetOccupied and
                // EntitySetUnoccupied.
                newTrain.TrainArrived += new EventHandler<TrainEventArgs>(newTrain_TrainArrived);
                newTrain.TrainMoved += new EventHandler<TrainEventArgs>(newTrain_TrainMoved);
                newTrain.TrainHandedOff += new EventHandler<TrainEventArgs>(newTrain_TrainHandedOff);
                _trains.Add(ActivityTrain.ID, newTrain);				
            }

            foreach (Map.Track MapTrack in Map.getTracks())
            {
                // StartLeft/StartRight and EndLeft/EndRight are the flags the block walks below
                // use to find where a block begins and ends for travel toward each side;
                // Controller is the signal ID read when a train enters the track.
                Track track = new Track(MapTrack.ID, MapTrack.OnLeft, MapTrack.OnRight,
                    MapTrack.EndRight, MapTrack.EndLeft, MapTrack.StartRight, MapTrack.StartLeft, 
                    MapTrack.Controller);
                _tracks.Add(MapTrack.ID, track);
            }

            // Handoffs carry only neighbors and no status; IsAdjacentPassable always lets a train
            // move into one.
            foreach (Map.Handoff MapHandoff in Map.getHandoffs())
            {
                Handoff handoff = new Handoff(MapHandoff.ID, MapHandoff.OnLeft, MapHandoff.OnRight);
                _handoffs.Add(MapHandoff.ID, handoff);
            }

            foreach (Map.Switch MapSwitch in Map.getSwitch())
            {
                // Controllers is a '|'-separated list of signal IDs, split wherever a switch's
                // signals are searched.
                Switch aSwitch = new Switch(MapSwitch.ID, MapSwitch.OnLeft, MapSwitch.OnRight, MapSwitch.OnDiverge, MapSwitch.Direction, 
                    MapSwitch.Orientation, MapSwitch.StartLeft, MapSwitch.StartRight, MapSwitch.EndLeft, MapSwitch.EndRight, 
                    MapSwitch.Controllers);
                _switches.Add(MapSwitch.ID, aSwitch);
            }

            foreach (Map.Signal MapSignal in Map.getSignals())
            {
                // The map's signal direction is turned into this program's Signal.Direction; any
                // value other than Right becomes Left.
                Signal aSignal = new Signal(MapSignal.ID,
                    MapSignal.SignalDirection == Map.Signal.Direction.Right ? Signal.Direction.Right : Signal.Direction.Left, 
                    MapSignal.Controls, MapSignal.SwitchOptions);
                _signals.Add(MapSignal.ID, aSignal);
            }

            _currentTime = DateTime.Parse(_activity.StartTime);

            // Ratio is simulated seconds per real second: a ratio of 4 gives 1000 / 4 = 250 ms per
            // tick. Integer division truncates, so 3 gives 333 ms, a ratio above 1000 gives 0, and
            // 0 throws DivideByZeroException.
            SLEEP_TIME = 1000 / int.Parse(_activity.Ratio);
            _gameThread = new Thread(PerformTick);

            _serverRunning = true;
        }

        /// <summary>
        /// Raised on the game thread once per simulated second, so handlers run on that thread, not
        /// on the thread that called StartTick.
        /// </summary>
        public event EventHandler<TickEventArgs> Ticked;
        /// <summary>
        /// Apart from the check in SwitchClicked, these events are raised directly, so each needs a
        /// subscriber before the code that raises it runs.
        /// </summary>
        public event EventHandler<TrackUpdateEventArgs> GUITrackUpdate;
        public event EventHandler<SwitchUpdateEventArgs> GUISwitchUpdate;
        public event EventHandler<SignalUpdateEventArgs> GUISignalUpdate;
        /// <summary>
        /// Raised on the game thread when the clock reaches the activity's end time.
        /// </summary>
        public event EventHandler ActivityEnded;

        /// <summary>
        /// Runs on the game thread. Each pass of the loop sleeps one tick, advances the clock by one
        /// simulated second, and repeats until the session stops or ends.
        /// </summary>
        private void PerformTick()
        {
            while (true)
            {
                // The sleep comes before the flag check, so a StopTick issued during the sleep
                // prevents any further tick.
                Thread.Sleep(SLEEP_TIME);
                if (_stopTicking)
                {
                    _serverRunning = false;
                    return;
                }
                _currentTime = _currentTime.AddSeconds(1);
                // The clock is advanced before Ticked is raised, so handlers see the new time.
                Ticked(this, new TickEventArgs { CurrentTime = _currentTime });

                // An EndTime of "infinite" keeps ticking until StopTick.
                if (_activity.EndTime != "infinite")
                {
                    // Re-parsed on every tick. Exact equality is used, so the end is only caught
                    // when EndTime lies a whole, positive number of seconds after the current
                    // time; otherwise ticking goes on until stopped.
                    DateTime activityEndTime = DateTime.Parse(_activity.EndTime);
                    if (_currentTime == activityEndTime)
                    {
                        // end
                        ActivityEnded(this, new EventArgs());
                        // Setting the flag makes ServerTicking report false, and the thread then
                        // ends, so a later StartTick creates a fresh one.
                        _stopTicking = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the stop flag and makes sure a game thread is running.
        /// </summary>
        public void StartTick()
        {
            // If StopTick was called but the old thread is still sleeping (neither Unstarted nor
            // Stopped), clearing the flag lets that same thread carry on, and no second thread is
            // started.
            _stopTicking = false;
            if (_gameThread.ThreadState == ThreadState.Unstarted) _gameThread.Start();
            // A thread that has returned cannot be restarted, so a new one runs the same
            // PerformTick loop over the same clock.
            if (_gameThread.ThreadState == ThreadState.Stopped)
            {
                _gameThread = new Thread(PerformTick);
                _gameThread.Start();
            }
        }

        /// <summary>
        /// Only requests the stop; the game thread sees it after its current sleep, up to
        /// SLEEP_TIME later.
        /// </summary>
        public void StopTick()
        {
            _stopTicking = true;
        }

        /// <summary>
        /// Toggles a switch between straight and diverging; ID must name a switch.
        /// </summary>
        public void SwitchClicked(string ID)
        {
            Switch sw = (Switch)EntityObjectForId(ID);

            // A switch inside a cleared route or under a train cannot be thrown; each exception
            // message carries a bulleted reason.
            if (sw.TrackStatus == Switch.Status.Cleared) throw new Exception("Could not throw switch:\n\n*  The switch has already been cleared.");
            if (sw.TrackStatus == Switch.Status.Occupied) throw new Exception("Could not throw switch:\n\n* The switch has a train on it.");
            sw.IsDiverging = !sw.IsDiverging;

            if (GUISwitchUpdate != null)
                GUISwitchUpdate(this, new SwitchUpdateEventArgs { Direction = sw.Direction, ID = sw.ID, IsDiverging = sw.IsDiverging, Orientation = sw.Orientation, Status = sw.TrackStatus });
        }

        /// <summary>
        /// Toggles a signal: at Stop it checks its block and clears it, otherwise it drops the
        /// block back to Unoccupied. Throws with every reason collected when the block cannot be
        /// cleared.
        /// </summary>
        public void SignalClicked(string ID)
        {
            Signal SC = (Signal)EntityObjectForId(ID);

            // The direction is turned into the "Left"/"Right" strings that EntityIdForAdjacent and
            // Switch.Direction use.
            String SCDirecString = "";
            if (SC.SignalDirection == Signal.Direction.Left)   SCDirecString = "Left";
            else                                               SCDirecString = "Right";

            String CurEntString = "";
            String[] signalControlled = SC.Controls;
            // Finds the block's first entity: the first Track or Switch in Controls flagged as a
            // start on the signal's side, StartRight for a right signal. Entries of other kinds
            // are skipped.
            foreach (String control in signalControlled)
            {
                Object GP = EntityObjectForId(control);
                if (GP is Track)
                {
                    Track trackEntry = (Track)GP;
                    if (SCDirecString == "Right" && trackEntry.StartRight)
                    {
                        CurEntString = trackEntry.ID;
                        break;
                    }
                    if (SCDirecString == "Left" && trackEntry.StartLeft)
                    {
                        CurEntString = trackEntry.ID;
                        break;
                    }
                }
                else if (GP is Switch)
                {
                    Switch SwitchCastFromEntity = (Switch)GP;
                    if (SCDirecString == "Right" && SwitchCastFromEntity.StartRight)
                    {
                        CurEntString = SwitchCastFromEntity.ID;
                        break;
                    }
                    else if (SCDirecString == "Left" && SwitchCastFromEntity.StartLeft)
                    {
                        CurEntString = SwitchCastFromEntity.ID;
                        break;
                    }
                    else continue;
                }
                else continue;
            } // CurEntString should be defined now

            // SC.State must be stop, otherwise we need to drop the signal
            if (SC.SignalState == Signal.State.Stop)
            {

                // Failures are collected rather than stopping at the first, so ErrorMsg can list
                // several lines, repeated once per offending entity: two occupied tracks give the
                // occupied line twice.
                Boolean ClearVerify = true;
                Boolean stopLoop = false;
                // True only while the block's first entity is checked, so a switch there is judged
                // by the signal's SwitchOptions, and later switches by the entity the walk came
                // from.
                Boolean switchEntityCheck = true;
                String ErrorMsg = "";
                String Iterator = CurEntString;    // Start track
                String Prev = "";
                // Walks the block in the signal's direction; reaching an entity with the End flag
                // on that side is the normal way out of the loop.
                while (!stopLoop)
                {
                    Object StateT = EntityObjectForId(Iterator);
                    if (StateT is Track)
                    {
                        Track CurTrack = (Track)StateT;
                        if (CurTrack.TrackStatus == Track.Status.Occupied)
                        {
                            ErrorMsg += "* There is a train already in the signal block.\n";
                            ClearVerify = false;
                        }
                        if (CurTrack.TrackStatus == Track.Status.Cleared)
                        {
                            ErrorMsg += "* Part or all of the requested signal block has already been cleared.\n";
                            ClearVerify = false;
                        }

                        // Prev remembers the entity just checked so that a following switch can be
                        // tested against it.
                        Prev = Iterator;
                        if (SCDirecString == "Right")
                        {
                            if (CurTrack.EndRight)
                                break;
                            else Iterator = EntityIdForAdjacent(CurTrack.ID, SCDirecString);
                        }
                        else
                        {
                            if (CurTrack.EndLeft)
                                break;
                            else Iterator = EntityIdForAdjacent(CurTrack.ID, SCDirecString);
                        }

                        switchEntityCheck = false;
                        continue;
                    }
                    if (StateT is Switch)
                    {
                        Switch CurSwitch = (Switch)StateT;
                        // Only a switch that splits on the side opposite the signal's direction is
                        // checked for line: the walk enters it from its split side, where the
                        // entity it meets depends on IsDiverging. A switch split toward the
                        // signal's direction is checked here only for status.
                        if (CurSwitch.Direction != SCDirecString)
                        {
                            if (switchEntityCheck)
                            {
                                // The first entity has no previous one, so the wanted setting
                                // comes from the signal's SwitchOptions: "diverge" needs
                                // IsDiverging true and "straight" needs it false.
                                string switchSetting = SC.SwitchOptions[CurSwitch.ID];
                                if (switchSetting == "diverge" && CurSwitch.IsDiverging == false)
                                {
                                    ErrorMsg += "* A switch is not properly lined.\n";
                                    ClearVerify = false;
                                }
                                if (switchSetting == "straight" && CurSwitch.IsDiverging == true)
                                {
                                    ErrorMsg += "* A switch is not properly lined.\n";
                                    ClearVerify = false;
                                }
                            }
                            else
                            {
                                // Later switches must lead back to Prev: the switch's neighbor on
                                // the side the walk came from must be the entity just left.
                                if (IsSwitchProperlyLined(Prev, Iterator, SCDirecString) == false)
                                {
                                    ErrorMsg += "* A switch is not properly lined.\n";
                                    ClearVerify = false;
                                }
                            }
                        }
                        if (CurSwitch.TrackStatus == Switch.Status.Occupied)
                        {
                            ErrorMsg += "* There is a train already in the signal block.\n";
                            ClearVerify = false;
                        }
                        if (CurSwitch.TrackStatus == Switch.Status.Cleared)
                        {
                            ErrorMsg += "* Part or all of the requested signal block has already been cleared.\n";
                            ClearVerify = false;
                        }
                        Prev = Iterator;
                        if (SCDirecString == "Right")
                        {
                            if (CurSwitch.EndRight)
                                break;
                            else Iterator = EntityIdForAdjacent(CurSwitch.ID, SCDirecString);
                        }
                        else
                        {
                            if (CurSwitch.EndLeft)
                                break;
                            else Iterator = EntityIdForAdjacent(CurSwitch.ID, SCDirecString);
                        }

                        switchEntityCheck = false;
                        continue;
                    }

                    // Reached only if the entity is neither a track nor a switch, for example an
                    // empty or handoff ID: the block has no start or no end, so it is refused.
                    switchEntityCheck = false;
                    ErrorMsg += "* The signal block has no start or no end.\n";
                    ClearVerify = false;
                    stopLoop = true;
                }

                // Statuses change only when every check passed, so a refused request leaves all of
                // them as they were.
                if (ClearVerify)
                {
                    Boolean stopClear = false;
                    String CurIterClear = CurEntString;
                    // Repeats the checked walk; nothing on the path has changed since the check,
                    // so it follows the same neighbors and stops at the same End flag.
                    while (!stopClear)
                    {
                        Object CurEntityClear = EntityObjectForId(CurIterClear);
                        if (CurEntityClear is Track)
                        {
                            Track CurTrackClear = (Track)CurEntityClear;
                            CurTrackClear.TrackStatus = Track.Status.Cleared;
                            // Each entity is reported to the GUI as soon as it is marked Cleared.
                            GUITrackUpdate(this, new TrackUpdateEventArgs { ID = CurTrackClear.ID, Status = Track.Status.Cleared });

                            if (SCDirecString == "Right")
                            {
                                if (CurTrackClear.EndRight)
                                    stopClear = true;
                                else CurIterClear = EntityIdForAdjacent(CurTrackClear.ID, SCDirecString);
                            }
                            else
                            {
                                if (CurTrackClear.EndLeft)
                                    stopClear = true;
                                else CurIterClear = EntityIdForAdjacent(CurTrackClear.ID, SCDirecString);
                            }
                        }
                        if (CurEntityClear is Switch)
                        {
                            Switch SwitchClear = (Switch)CurEntityClear;
                            SwitchClear.TrackStatus = Switch.Status.Cleared;
                            GUISwitchUpdate(this, new SwitchUpdateEventArgs { Direction = SwitchClear.Direction, ID = SwitchClear.ID, IsDiverging = SwitchClear.IsDiverging, Orientation = SwitchClear.Orientation, Status = Switch.Status.Cleared });

                            if (SCDirecString == "Right")
                            {
                                if (SwitchClear.EndRight)
                                    stopClear = true;
                                else CurIterClear = EntityIdForAdjacent(SwitchClear.ID, SCDirecString);
                            }
                            else
                            {
                                if (SwitchClear.EndLeft)
                                    stopClear = true;
                                else CurIterClear = EntityIdForAdjacent(SwitchClear.ID, SCDirecString);
                            }
                        }

                    }
                    // The signal turns Clear only after its whole block has been marked.
                    SC.SignalState = Signal.State.Clear;
                    GUISignalUpdate(this, new SignalUpdateEventArgs { Direction = SC.SignalDirection, ID = SC.ID, State = SC.SignalState });
                }
                else
                {
                    // The exception carries every reason found, and no status has been changed at
                    // this point.
                    throw new Exception("Could not clear signal block:\n\n" + ErrorMsg);
                }
            }
            else
            {
                // A signal that is already Clear is dropped: it is set to Stop, and its block from
                // the first entity onward is set back to Unoccupied.
                DropClearSignalUsingSignal(SC.ID, CurEntString);
            }
        }

        /// <summary>
        /// Returns a one-line summary of the train on a track or switch, or null when the entity
        /// holds no train, is of another kind, or is unknown. Example: train "T1" at speed 40 bound
        /// for "East" gives "Train ID: T1  Speed: 40  Destination: East".
        /// </summary>
        public string BasicTrainInfo(string EntityID)
        {
            // query information base
            String TrainID = "";
            Object obj_caster = EntityObjectForId(EntityID);
            if (obj_caster is Track)
            {
                Track TrackQuery = (Track)obj_caster;
                TrainID = TrackQuery.TrainID;
            }
            if (obj_caster is Switch)
            {
                Switch SwitchQuery = (Switch)obj_caster;
                TrainID = SwitchQuery.TrainID;
            }
            // TrainID is null after EntitySetUnoccupied and stays empty when the entity is neither
            // a track nor a switch; both cases mean no train.
            if (TrainID != null && TrainID != "")
            {
                Train TrainQuery = _trains[TrainID];
                return "Train ID: " + TrainQuery.ID + "  Speed: " + TrainQuery.Speed
                                  + "  Destination: " + TrainQuery.Departure;
            }
            else return null;
        }

        /// <summary>
        /// Builds a TrainInformationTether for the train on a track or switch. The entity must
        /// currently hold a train whose ID is in _trains, and Location is reported as the queried
        /// entity ID.
        /// </summary>
        public TrainInformationTether DetailedTrainInfo(string EntityID)
        {
            String TrainID = "";
            Object obj_caster = EntityObjectForId(EntityID);
            if (obj_caster is Track)
            {
                Track TrackQuery = (Track)obj_caster;
                TrainID = TrackQuery.TrainID;
            }
            if (obj_caster is Switch)
            {
                Switch SwitchQuery = (Switch)obj_caster;
                TrainID = SwitchQuery.TrainID;
            }
            Train TrainQuery = _trains[TrainID];
            TrainInformationTether Info = new TrainInformationTether(TrainQuery);
            Info.TrainID = TrainQuery.ID;
            Info.ArrivedFrom = TrainQuery.Arrival;
            Info.Destination = TrainQuery.Departure;
            Info.Location = EntityID;
            Info.Speed = TrainQuery.Speed;
            return Info;
        }

        public DateTime ActivityStartTime
        {
            // Re-read from the activity on every get, so it gives the start time, not the current
            // simulated time.
            get { return Convert.ToDateTime(_activity.StartTime); }
        }

        public bool ServerTicking
        {
            // Reflects only the stop flag: true before StartTick has ever run, and false right
            // after StopTick even while the thread finishes its last sleep.
            get { return !(_stopTicking); }
        }

        /// <summary>
        /// Returns the ID of the neighbor on the "Right" or "Left" side. It returns null for an
        /// unknown ID or a signal, and for any other direction on a track or handoff. A switch's
        /// neighbor depends on its current line.
        /// </summary>
        public string EntityIdForAdjacent(String EntityName, String Direction)
        {
            Object GP = EntityObjectForId(EntityName);
            Object Entity = null;
            if (GP == null) return null;

            if (GP is Track)
            {
                Entity = _tracks[EntityName];
            }
            if (GP is Handoff)
            {
                Entity = _handoffs[EntityName];
            }
            if (GP is Switch)
            {
                Entity = _switches[EntityName];
            }

            if (Entity is Track)
            {
                Track CastedEntity = (Track)Entity;
                if (Direction == "Right")
                    return CastedEntity.OnRight;
                if (Direction == "Left")
                    return CastedEntity.OnLeft;
            }
            if (Entity is Handoff)
            {
                Handoff CastedEntity = (Handoff)Entity;
                if (Direction == "Right")
                    return CastedEntity.OnRight;
                if (Direction == "Left")
                    return CastedEntity.OnLeft;
            }
            if (Entity is Switch)
            {
                Switch CastedEntity = (Switch)Entity;
                return EntityIdForAdjacentSwitch(CastedEntity, Direction);
            }
            return null;
        }

        /// <summary>
        /// Picks a switch's neighbor from its line. Moving toward the side the switch splits on
        /// (its Direction) gives OnDiverge when diverging and otherwise the straight neighbor on
        /// that side; moving the other way always gives the single neighbor there. Example:
        /// Direction "Right" and IsDiverging true give OnDiverge for "Right" and OnLeft for "Left".
        /// </summary>
        private string EntityIdForAdjacentSwitch(Switch Switch, string Direction)
        {
            // Any direction other than "Right" is handled as "Left".
            if (Direction == "Right")
            {
                if (Switch.Direction == "Right")
                {
                    if (Switch.IsDiverging == true)
                        return Switch.OnDiverge;
                    else
                        return Switch.OnRight;
                }
                else
                {
                    return Switch.OnRight;
                }
            }
            else
            {
                if (Switch.Direction == "Left")
                {
                    if (Switch.IsDiverging == true)
                        return Switch.OnDiverge;
                    else
                        return Switch.OnLeft;
                }
                else
                {
                    return Switch.OnLeft;
                }
            }
        }

        /// <summary>
        /// Searches tracks, then handoffs, then switches, then signals, and returns the first
        /// match. Returns null when the ID is unknown or null, as the side of a track that ends
        /// the line gives.
        /// </summary>
        public object EntityObjectForId(String ID)
        {
            Object RetObject = null;
            if (ID == null) return RetObject;

            if (_tracks.Keys.Contains(ID)) RetObject = _tracks[ID];
            if (RetObject == null)
            {
                if (_handoffs.Keys.Contains(ID)) RetObject = _handoffs[ID];
            }
            if (RetObject == null)
            {
                if (_switches.Keys.Contains(ID)) RetObject = _switches[ID];

            }
            if (RetObject == null)
            {
                if (_signals.Keys.Contains(ID)) RetObject = _signals[ID];
            }

            return RetObject;
        }

        /// <summary>
        /// Decides whether a train on CurrentEntity may move into the next entity in Direction. A
        /// block start can be entered only once cleared, and a cleared entity only at its start;
        /// occupied entities, unknown IDs and signals are never passable, and handoffs always are.
        /// </summary>
        public Boolean IsAdjacentPassable(String CurrentEntity, String Direction)
        {
            String EntityIdAdjRequested = EntityIdForAdjacent(CurrentEntity, Direction);
            Object EntityIdOBJ_Req = EntityObjectForId(EntityIdAdjRequested);
            if (EntityIdOBJ_Req is Track)
            {
                Track EntTrack = (Track)EntityIdOBJ_Req;
                // An unoccupied track that starts a block in the travel direction still needs its
                // signal cleared, so it blocks; any other unoccupied track is open. Moving Right
                // into a track with StartRight set returns false.
                if (EntTrack.TrackStatus == Track.Status.Unoccupied)
                {
                    if (Direction == "Right")
                    {
                        if (EntTrack.StartRight == true)
                            return false;
                        return true;
                    }
                    else
                    {
                        if (EntTrack.StartLeft == true)
                            return false;
                        return true;
                    }
                }
                // A cleared track may be entered only where its block starts on the travel side.
                if (EntTrack.TrackStatus == Track.Status.Cleared)
                {
                    if (Direction == "Right" && EntTrack.StartRight == true) return true;
                    if (Direction == "Left" && EntTrack.StartLeft == true) return true;
                    return false;
                }
                if (EntTrack.TrackStatus == Track.Status.Occupied) return false;
            }
            if (EntityIdOBJ_Req is Switch)
            {
                Switch EntSwitch = (Switch)EntityIdOBJ_Req;
                if (EntSwitch.TrackStatus == Switch.Status.Unoccupied)
                {
                    // The switch must be lined so that its neighbor on the side the train comes
                    // from is CurrentEntity; otherwise the move is refused.
                    if (IsSwitchProperlyLined(CurrentEntity, EntSwitch.ID, Direction) == true)
                    {
                        if (Direction == "Right")
                        {
                            // At a block start, entry from the switch's single-neighbor side is
                            // refused. Entry from its split side is refused when a Right signal
                            // governs that route, meaning its SwitchOptions value for this switch
                            // names the side the train is on.
                            if (EntSwitch.StartRight == true)
                            {
                                if (IsEntityOnTrailingSideOfSwitch(CurrentEntity, EntSwitch.ID) == false) return false;
                                // Each part must name a signal; "S1|S2" checks S1, then S2.
                                string[] SignalIds = EntSwitch.Controllers.Split('|');
                                foreach (string ID in SignalIds)
                                {
                                    Signal SignalControllerQuery = (Signal)EntityObjectForId(ID);
                                    if (SignalControllerQuery.SignalDirection == Signal.Direction.Right &&
                                        SignalControllerQuery.SwitchOptions.Keys.Contains(EntSwitch.ID) &&
                                        SignalControllerQuery.SwitchOptions[EntSwitch.ID] == SideOfSwitchForEntityID(CurrentEntity, EntSwitch.ID))
                                    {
                                        return false;
                                    }
                                }
                                // No signal facing this way governs this entry, so the train may
                                // pass without a clearance.
                                return true;
                            }
                            else return true;
                        }
                        else
                        {
                            if (EntSwitch.StartLeft == true)
                            {
                                if (IsEntityOnTrailingSideOfSwitch(CurrentEntity, EntSwitch.ID) == false) return false;
                                string[] SignalIds = EntSwitch.Controllers.Split('|');
                                foreach (string ID in SignalIds)
                                {
                                    Signal SignalControllerQuery = (Signal)EntityObjectForId(ID);
                                    if (SignalControllerQuery.SignalDirection == Signal.Direction.Left &&
                                        SignalControllerQuery.SwitchOptions.Keys.Contains(EntSwitch.ID) &&
                                        SignalControllerQuery.SwitchOptions[EntSwitch.ID] == SideOfSwitchForEntityID(CurrentEntity, EntSwitch.ID))
                                    {
                                        return false;
                                    }
                                }
                                return true;
                            }
                            else return true;
                        }
                    }
                    else return false;
                }
                // A cleared switch lined toward CurrentEntity may be entered only at its block
                // start in the travel direction; if it is not lined, control falls through to the
                // final return false.
                if (EntSwitch.TrackStatus == Switch.Status.Cleared)
                {
                    if (IsSwitchProperlyLined(CurrentEntity, EntSwitch.ID, Direction) == true)
                    {
                        if (Direction == "Right" && EntSwitch.StartRight == true) return true;
                        if (Direction == "Left" && EntSwitch.StartLeft == true) return true;
                        return false;
                    }
                }
                if (EntSwitch.TrackStatus == Switch.Status.Occupied) return false;
            }
            // A handoff is always passable, which lets a train leave the map.
            if (EntityIdOBJ_Req is Handoff) return true;
            return false;
        }

        /// <summary>
        /// Names the side of a switch an entity is on, in the words SwitchOptions uses: "diverge"
        /// for the diverge neighbor, and "straight" for any other entity, including IDs not
        /// attached to the switch.
        /// </summary>
        private string SideOfSwitchForEntityID(string CurrentEntity, string SwitchID)
        {
            Switch SelectedSw = (Switch)EntityObjectForId(SwitchID);
            if (SelectedSw.OnDiverge == CurrentEntity) return "diverge";
            return "straight";
        }

        /// <summary>
        /// True when the entity is on the switch's split side, as its diverge neighbor or as the
        /// straight neighbor on the side named by Direction. For Direction "Left", OnLeft and
        /// OnDiverge give true and OnRight gives false.
        /// </summary>
        private Boolean IsEntityOnTrailingSideOfSwitch(String CurrentEntity, String SwitchID)
        {
            Switch SelectedSw = (Switch)EntityObjectForId(SwitchID);
            if (SelectedSw.OnDiverge == CurrentEntity) return true;
            if (SelectedSw.Direction == "Right" && SelectedSw.OnRight == CurrentEntity) return true;
            if (SelectedSw.Direction == "Left" && SelectedSw.OnLeft == CurrentEntity) return true;
            return false;
        }

        /// <summary>
        /// Runs when a train enters a Cleared entity: sets the controlling signal back to Stop and
        /// frees the block beyond that entity in the signal's direction. The entered entity itself
        /// is left for the caller to mark Occupied.
        /// </summary>
        private void DropClearSignalUsingStartTrack(String EntityIdDroppingSignal)
        {
            Boolean EI_DroppingSignalHasEnd_Left = false;
            Boolean EI_DroppingSignalHasEnd_Right = false;
            String EI_ControllerID = "";
            String ChosenDir = "";

            Object DroppingEntity = EntityObjectForId(EntityIdDroppingSignal);
            if (DroppingEntity is Track)
            {
                Track TrackToDo = (Track)DroppingEntity;
                // A track names one controlling signal; a switch may list several, and the first
                // one that is currently Clear is taken.
                EI_ControllerID = TrackToDo.Controller;
                EI_DroppingSignalHasEnd_Left = TrackToDo.EndLeft;
                EI_DroppingSignalHasEnd_Right = TrackToDo.EndRight;
            }
            if (DroppingEntity is Switch)
            {
                Switch SwitchToDo = (Switch)DroppingEntity;
                String[] SignalIds = SwitchToDo.Controllers.Split('|');
                foreach (String ID in SignalIds)
                {
                    Signal SignalControllerQuery = (Signal)EntityObjectForId(ID);
                    if (SignalControllerQuery.SignalState == Signal.State.Clear)
                    {
                        EI_ControllerID = ID;
                        break;
                    }
                }
                EI_DroppingSignalHasEnd_Left = SwitchToDo.EndLeft;
                EI_DroppingSignalHasEnd_Right = SwitchToDo.EndRight;
            }

            Signal SignalCtrlAssert = (Signal)EntityObjectForId(EI_ControllerID);
            SignalCtrlAssert.SignalState = Signal.State.Stop;
            GUISignalUpdate(this, new SignalUpdateEventArgs { Direction = SignalCtrlAssert.SignalDirection, ID = SignalCtrlAssert.ID, State = Signal.State.Stop });

            if (SignalCtrlAssert.SignalDirection == Signal.Direction.Left)
                ChosenDir = "Left";
            else
                ChosenDir = "Right";

            // If the entered entity already ends the block, there is nothing ahead to free.
            // Example: for block A, B, C under a Right signal, entering A stops the signal and
            // frees B and C.
            if (ChosenDir == "Left" && EI_DroppingSignalHasEnd_Left == true) return;
            if (ChosenDir == "Right" && EI_DroppingSignalHasEnd_Right == true) return;

            Boolean exitLoopForward = false;
            // Starts at the next entity, not the entered one, and walks to the block's End flag on
            // the chosen side, setting each track and switch to Unoccupied whatever its status.
            String EIIteratorForward = EntityIdForAdjacent(EntityIdDroppingSignal, ChosenDir);
            while (!exitLoopForward)
            {
                Object EIIteratorForward_OBJ = EntityObjectForId(EIIteratorForward);
                if (EIIteratorForward_OBJ is Track)
                {
                    Track TrackToDo = (Track)EIIteratorForward_OBJ;
                    TrackToDo.TrackStatus = Track.Status.Unoccupied;
                    GUITrackUpdate(this, new TrackUpdateEventArgs { ID = TrackToDo.ID, Status = Track.Status.Unoccupied });

                    if (ChosenDir == "Right")
                    {
                        if (TrackToDo.EndRight)
                            exitLoopForward = true;
                        else
                            EIIteratorForward = EntityIdForAdjacent(TrackToDo.ID, ChosenDir);
                    }
                    else
                    {
                        if (TrackToDo.EndLeft)
                            exitLoopForward = true;
                        else
                            EIIteratorForward = EntityIdForAdjacent(TrackToDo.ID, ChosenDir);
                    }
                }
                if (EIIteratorForward_OBJ is Switch)
                {
                    Switch SwitchToDo = (Switch)EIIteratorForward_OBJ;
                    SwitchToDo.TrackStatus = Switch.Status.Unoccupied;
                    GUISwitchUpdate(this, new SwitchUpdateEventArgs { Direction = SwitchToDo.Direction, ID = SwitchToDo.ID, IsDiverging = SwitchToDo.IsDiverging, Orientation = SwitchToDo.Orientation, Status = Switch.Status.Unoccupied });
                    if (ChosenDir == "Right")
                    {
                        if (SwitchToDo.EndRight)
                            exitLoopForward = true;
                        else
                            EIIteratorForward = EntityIdForAdjacent(SwitchToDo.ID, ChosenDir);
                    }
                    else
                    {
                        if (SwitchToDo.EndLeft) exitLoopForward = true;
                        else EIIteratorForward = EntityIdForAdjacent(SwitchToDo.ID, ChosenDir);
                    }
                }
            }

        }

        /// <summary>
        /// Sets the signal to Stop and resets each track and switch from StartEntity, which is
        /// included, through the block's End flag in the signal's direction to Unoccupied.
        /// StartEntity must lie on a path of tracks and switches that reaches such a flag, since
        /// the walk ends only there.
        /// </summary>
        private void DropClearSignalUsingSignal(String SignalId, String StartEntity)
        {
            String ChosenDir = "";

            Signal SignalCtrlAssert = (Signal)EntityObjectForId(SignalId);
            SignalCtrlAssert.SignalState = Signal.State.Stop;
            GUISignalUpdate(this, new SignalUpdateEventArgs { Direction = SignalCtrlAssert.SignalDirection, ID = SignalCtrlAssert.ID, State = Signal.State.Stop });

            if (SignalCtrlAssert.SignalDirection == Signal.Direction.Left)
                ChosenDir = "Left";
            else
                ChosenDir = "Right";

            Boolean exitLoopForward = false;
            String EIIteratorForward = StartEntity;
            while (!exitLoopForward)
            {
                Object EIIteratorForward_OBJ = EntityObjectForId(EIIteratorForward);
                if (EIIteratorForward_OBJ is Track)
                {
                    Track TrackToDo = (Track)EIIteratorForward_OBJ;
                    TrackToDo.TrackStatus = Track.Status.Unoccupied;
                    GUITrackUpdate(this, new TrackUpdateEventArgs { ID = TrackToDo.ID, Status = Track.Status.Unoccupied });

                    if (ChosenDir == "Right")
                    {
                        if (TrackToDo.EndRight)
                            exitLoopForward = true;
                        else
                            EIIteratorForward = EntityIdForAdjacent(TrackToDo.ID, ChosenDir);
                    }
                    else
                    {
                        if (TrackToDo.EndLeft)
                            exitLoopForward = true;
                        else
                            EIIteratorForward = EntityIdForAdjacent(TrackToDo.ID, ChosenDir);
                    }
                }
                if (EIIteratorForward_OBJ is Switch)
                {
                    Switch SwitchToDo = (Switch)EIIteratorForward_OBJ;
                    SwitchToDo.TrackStatus = Switch.Status.Unoccupied;
                    GUISwitchUpdate(this, new SwitchUpdateEventArgs { Direction = SwitchToDo.Direction, ID = SwitchToDo.ID, IsDiverging = SwitchToDo.IsDiverging, Orientation = SwitchToDo.Orientation, Status = Switch.Status.Unoccupied });
                    if (ChosenDir == "Right")
                    {
                        if (SwitchToDo.EndRight)
                            exitLoopForward = true;
                        else
                            EIIteratorForward = EntityIdForAdjacent(SwitchToDo.ID, ChosenDir);
                    }
                    else
                    {
                        if (SwitchToDo.EndLeft) exitLoopForward = true;
                        else EIIteratorForward = EntityIdForAdjacent(SwitchToDo.ID, ChosenDir);
                    }
                }
            }
        }

        /// <summary>
        /// Tells whether a switch's current line leads back to CurrentEntity on the side a train
        /// moving in Direction comes from. Example: moving "Right" from T1 into a switch with
        /// Direction "Left" and IsDiverging true asks for its left neighbor, OnDiverge, so it is
        /// lined only if OnDiverge is T1.
        /// </summary>
        private Boolean IsSwitchProperlyLined(string CurrentEntity, string SwitchId, string Direction)
        {
            Switch SwitchToDo = (Switch)EntityObjectForId(SwitchId);
            if (Direction == "Right")
            {
                if (EntityIdForAdjacentSwitch(SwitchToDo, "Left") == CurrentEntity) return true;
                return false;
            }
            else
            {
                if (EntityIdForAdjacentSwitch(SwitchToDo, "Right") == CurrentEntity) return true;
                return false;
            }
        }

        /// <summary>
        /// True only when the next entity in Direction is a handoff; a null or unknown neighbor
        /// gives false.
        /// </summary>
        public bool IsAdjacentEntityHandoff(string CurrentEntity, string Direction)
        {
            Object EntityIdOBJ_Req = EntityObjectForId(EntityIdForAdjacent(CurrentEntity, Direction));
            if (EntityIdOBJ_Req is Handoff) return true;
            return false;
        }

        /// <summary>
        /// Tells a train about to enter an entity whether it must wait (the entity is occupied).
        /// Arriving at a Cleared entity drops that route's signal first. Direction is the train's.
        /// </summary>
        public TrainArrivalAction TrainWillArriveAtEntity(string ArrivalEntityId, string Direction)
        {
            Object ArrivalEntity = EntityObjectForId(ArrivalEntityId);
            TrainArrivalAction ArrivalAction = new TrainArrivalAction();
            // Delay stays false for an unoccupied entity, a handoff or an unknown ID.
            ArrivalAction.Delay = false;

            if (ArrivalEntity is Track)
            {
                Track TrackCaster = (Track)ArrivalEntity;
                if (TrackCaster.TrackStatus == Track.Status.Occupied)
                    ArrivalAction.Delay = true;
                // A Cleared entity means the train is entering a cleared route, and its signal is
                // dropped before the action is returned.
                if (TrackCaster.TrackStatus == Track.Status.Cleared)
                    DropClearSignalForTrainArrival(ArrivalEntityId, Direction);
            }
            if (ArrivalEntity is Switch)
            {
                Switch SwitchCaster = (Switch)ArrivalEntity;
                if (SwitchCaster.TrackStatus == Switch.Status.Occupied)
                    ArrivalAction.Delay = true;
                if (SwitchCaster.TrackStatus == Switch.Status.Cleared)
                    DropClearSignalForTrainArrival(ArrivalEntityId, Direction);
            }
            return ArrivalAction;
        }

        /// <summary>
        /// Walks back from the entered entity to the start of the block and drops the signal that
        /// cleared it. TrainDirection is the way back, against the train's Direction.
        /// A walk that leaves the tracks and switches, or a start that gives no signal, drops
        /// nothing here; EntitySetOccupied then drops the entered entity's signal.
        /// </summary>
        private void DropClearSignalForTrainArrival(String RequestingEntity, String Direction)
        {
            String TrainDirection = "";
            String BlockStartSearch = "";
            String OccupiedEntity = "";
            // The walk runs against the train: a train moving Left searches Right and stops at an
            // entity with StartLeft, the flag that begins a block for travel toward the left.
            if (Direction == "Left")
                TrainDirection = "Right";
            else TrainDirection = "Left";

            BlockStartSearch = RequestingEntity;

            Boolean LoopControlBlockStartSearch = true;
            // This loop ends through the breaks at a block start, or when the walk leaves the
            // tracks and switches.
            while (LoopControlBlockStartSearch)
            {
                Object BlockStartSearchOBJ = EntityObjectForId(BlockStartSearch);
                if (BlockStartSearchOBJ is Track)
                {
                    Track TrackCaster = (Track)BlockStartSearchOBJ;
                    if (TrainDirection == "Right")
                    {
                        if (TrackCaster.StartLeft)
                            break;
                        BlockStartSearch = EntityIdForAdjacent(TrackCaster.ID, TrainDirection);
                    }
                    else
                    {
                        if (TrackCaster.StartRight)
                            break;
                        BlockStartSearch = EntityIdForAdjacent(TrackCaster.ID, TrainDirection);
                    }
                }
                if (BlockStartSearchOBJ is Switch)
                {
                    Switch SwitchCaster = (Switch)BlockStartSearchOBJ;
                    if (TrainDirection == "Right")
                    {
                        if (SwitchCaster.StartLeft)
                            break;
                        BlockStartSearch = EntityIdForAdjacent(SwitchCaster.ID, TrainDirection);
                    }
                    else
                    {
                        if (SwitchCaster.StartRight)
                            break;
                        BlockStartSearch = EntityIdForAdjacent(SwitchCaster.ID, TrainDirection);
                    }
                }
                // A break at a block start skips this line; otherwise the walk continues only
                // while the next ID is a track or switch, so a null neighbor or a handoff ends it.
                LoopControlBlockStartSearch = EntityObjectForId(BlockStartSearch) is Track || EntityObjectForId(BlockStartSearch) is Switch;
            }

            // If the walk left the tracks and switches, OccupiedEntity is neither, no signal ID is
            // found, and nothing is dropped.
            OccupiedEntity = BlockStartSearch;
            Object CheckObjStartEntity = EntityObjectForId(OccupiedEntity);
            String DroppingSignalId = "";
            if (CheckObjStartEntity is Track)
            {
                Track TrackCasting = (Track)CheckObjStartEntity;
                DroppingSignalId = TrackCasting.Controller;
            }
            if (CheckObjStartEntity is Switch)
            {
                Switch SwitchCasting = (Switch)CheckObjStartEntity;
                // As in DropClearSignalUsingStartTrack, the first Clear signal among a switch's
                // controllers is the one dropped.
                String[] SignalIds = SwitchCasting.Controllers.Split('|');
                foreach (String ID in SignalIds)
                {
                    Signal SignalControllerQuery = (Signal)EntityObjectForId(ID);
                    if (SignalControllerQuery.SignalState == Signal.State.Clear)
                    {
                        DroppingSignalId = SignalControllerQuery.ID;
                        break;
                    }
                }
            }
            // The drop resets the block from its start onward, so entities the train has not yet
            // reached are freed as well.
            if (!String.IsNullOrEmpty(DroppingSignalId))
                DropClearSignalUsingSignal(DroppingSignalId, OccupiedEntity);
        }

        /// <summary>
        /// The three train handlers keep occupancy in line with train positions; each change goes
        /// through EntitySetOccupied or EntitySetUnoccupied and is reported to the GUI.
        /// </summary>
        private void newTrain_TrainArrived(object sender, TrainEventArgs e)
        {
            EntitySetOccupied(e.CurrentLocation, e.ID);
        }

        private void newTrain_TrainMoved(object sender, TrainEventArgs e)
        {
            // The previous entity is freed before the new one is taken, and each change gets its
            // own GUI update.
            EntitySetUnoccupied(e.PreviousLocation);
            EntitySetOccupied(e.CurrentLocation, e.ID);
        }

        private void newTrain_TrainHandedOff(object sender, TrainEventArgs e)
        {
            // A handed-off train leaves the map, so only the entity it last held is freed.
            EntitySetUnoccupied(e.PreviousLocation);
        }

        /// <summary>
        /// Marks an entity as held by a train. Entering a Cleared entity first drops its signal and
        /// frees the block ahead; that drop leaves this entity alone, so the Occupied status set
        /// next stands. Handoffs and unknown IDs are ignored.
        /// </summary>
        private void EntitySetOccupied(String EntityId, String TrainId)
        {
            Object CurrEnt = EntityObjectForId(EntityId);
            if (CurrEnt is Track)
            {
                Track TrackCaster = (Track)CurrEnt;
                if (TrackCaster.TrackStatus == Track.Status.Cleared)
                    DropClearSignalUsingStartTrack(EntityId);
                TrackCaster.TrackStatus = Track.Status.Occupied;
                // Storing the train ID lets BasicTrainInfo and DetailedTrainInfo find the train
                // from the entity.
                TrackCaster.TrainID = TrainId;
                GUITrackUpdate(this, new TrackUpdateEventArgs { ID = EntityId, Status = Track.Status.Occupied });
            }
            if (CurrEnt is Switch)
            {
                Switch SwitchCaster = (Switch)CurrEnt;
                if (SwitchCaster.TrackStatus == Switch.Status.Cleared)
                    DropClearSignalUsingStartTrack(EntityId);
                SwitchCaster.TrainID = TrainId;
                SwitchCaster.TrackStatus = Switch.Status.Occupied;
                GUISwitchUpdate(this, new SwitchUpdateEventArgs { Direction = SwitchCaster.Direction, ID = EntityId, Orientation = SwitchCaster.Orientation, Status = SwitchCaster.TrackStatus, IsDiverging = SwitchCaster.IsDiverging });
            }
        }

        /// <summary>
        /// Frees an entity; clearing TrainID makes BasicTrainInfo report no train there. Handoffs
        /// and unknown IDs are ignored.
        /// </summary>
        private void EntitySetUnoccupied(String EntityId)
        {
            Object CurrEnt = EntityObjectForId(EntityId);
            if (CurrEnt is Track)
            {
                Track TrackCaster = (Track)CurrEnt;
                TrackCaster.TrainID = null;
                TrackCaster.TrackStatus = Track.Status.Unoccupied;
                GUITrackUpdate(this, new TrackUpdateEventArgs { ID = EntityId, Status = Track.Status.Unoccupied });
            }
            if (CurrEnt is Switch)
            {
                Switch SwitchCaster = (Switch)CurrEnt;
                SwitchCaster.TrainID = null;
                SwitchCaster.TrackStatus = Switch.Status.Unoccupied;
                GUISwitchUpdate(this, new SwitchUpdateEventArgs { Direction = SwitchCaster.Direction, ID = EntityId, Orientation = SwitchCaster.Orientation, Status = SwitchCaster.TrackStatus, IsDiverging = SwitchCaster.IsDiverging });
            }
        }
    }
}
