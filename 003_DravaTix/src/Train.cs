/*
 * Drives one train from the server's clock. The constructor subscribes to the Server's Ticked
 * event and computes the first arrival. Each tick then either tries to place the train on the
 * entity next to its arrival point or, once it is placed, steps it one entity in its direction and
 * sets its speed and next movement time. Reaching a handoff removes the train from the map and,
 * for minute-based schedules, sets the next arrival. Events report each arrival, move and handoff
 * and every speed assignment.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;


namespace DravaTix
{
    public class TrainEventArgs : EventArgs
    {
        public string ID { get; set; }
        public string CurrentLocation { get; set; }
        public string PreviousLocation { get; set; }
    }
    public class Train
    {
        public event EventHandler<TrainEventArgs> TrainArrived;
        public event EventHandler<TrainEventArgs> TrainMoved;
        public event EventHandler<TrainEventArgs> TrainHandedOff;
        public event EventHandler SpeedUpdated;

        string _id;
        string _arrival;
        string _departure;
        string _arrivalTime;
        string _direction;

        Server _server;

        DateTime _nextArrival;
        DateTime _nextMovement;

        string _speed;
        string _currentLocation;

        bool _onMap;
        bool _recurring;

        public Train(string ID, string Arrival, string Departure, string ArrivalTime, string Direction, Server Parent)
        {
            _id = ID;
            _arrival = Arrival;
            _departure = Departure;
            _arrivalTime = ArrivalTime;

            _direction = Direction;

            _server = Parent;
            Parent.Ticked += new EventHandler<TickEventArgs>(TickReceived);

            // An integer ArrivalTime counts minutes after the server's ActivityStartTime and marks
            // the train recurring, so "15" gives start plus 15 minutes. Any other text goes to
            // DateTime.Parse, which throws on text it cannot parse, and the train is not
            // recurring.
            int minutesToArrival = 0;
            if (int.TryParse(_arrivalTime, out minutesToArrival))
            {
                _nextArrival = _server.ActivityStartTime.AddMinutes(minutesToArrival);
                _recurring = true;
            }
            else
            {
                _nextArrival = DateTime.Parse(_arrivalTime);
            }
            _onMap = false;
        }

        public string ID { get { return _id; } set { _id = value; } }

        public string Arrival { get { return _arrival; } set { _arrival = value; } }
        public string Departure { get { return _departure; } set { _departure = value; } }
        public string ArrivalTime { get { return _arrivalTime; } set { _arrivalTime = value; } }

        public string Direction { get { return _direction; } set { _direction = value; } }

        public DateTime NextArrival { get { return _nextArrival; } set { _nextArrival = value; } }
        public DateTime NextMovement { get { return _nextMovement; } set { _nextMovement = value; } }

        public string Speed { get { return _speed; } set { _speed = value; if (SpeedUpdated != null) { SpeedUpdated(this, new EventArgs()); } } }
        public string CurrentLocation { get { return _currentLocation; } }

        private void TickReceived(object sender, TickEventArgs e)
        {
            string previousLocation = _currentLocation;
            // Both branches act only on a tick whose CurrentTime equals the scheduled time
            // exactly, and ticks at any other time do nothing.
            if (!_onMap)
            {
                // Waiting to spawn onto map
                if (e.CurrentTime == _nextArrival)
                {
                    // Try to spawn
                    TrainArrivalAction arrive = _server.TrainWillArriveAtEntity(_server.EntityIdForAdjacent(_arrival, _direction), _direction);
                    // A delayed entry is retried by moving _nextArrival to one second after the
                    // current tick.
                    if (arrive.Delay == false)
                    {
                        // Land on map
                        _nextMovement = e.CurrentTime.AddSeconds(40);
                        _currentLocation = _server.EntityIdForAdjacent(_arrival, _direction);
                        Speed = "30";
                        _onMap = true;
                        // TrainArrived, TrainMoved and TrainHandedOff are raised without a null
                        // check, unlike SpeedUpdated, so each needs a subscriber before the train
                        // reaches that step.
                        TrainArrived(this, new TrainEventArgs { CurrentLocation = _currentLocation, ID = _id, PreviousLocation = null });
                    }
                    else
                    {
                        _nextArrival = e.CurrentTime.AddSeconds(1);
                    }
                }
            }
            else
            {
                // On map
                if (e.CurrentTime == _nextMovement)
                {
                    // Move
                    if (_server.IsAdjacentPassable(_currentLocation, _direction))
                    {
                        // Entity ahead
                        if (_server.IsAdjacentEntityHandoff(_currentLocation, _direction))
                        {
                            // handoff
                            DoHandoffProcedures(e.CurrentTime);
                            // The return skips the rescheduling below, because DoHandoffProcedures
                            // has already reset _nextMovement.
                            return;
                        }
                        else
                        {
                            // Move onto entity
                            _currentLocation = _server.EntityIdForAdjacent(_currentLocation, _direction);
                            TrainMoved(this, new TrainEventArgs { CurrentLocation = _currentLocation, ID = _id, PreviousLocation = previousLocation });
                            // The speed after a move depends on what lies ahead. A passable entity
                            // gives 60, or 30 if the train had been stopped, and a blocked one
                            // gives 30. For example, a train held at "0" moves, finds clear track,
                            // runs at 30 for 40 s and then at 60, moving every 20 s.
                            if (_server.IsAdjacentPassable(_currentLocation, _direction))
                            {
                                // Entity ahead
                                if (Speed == "0")
                                {
                                    Speed = "30";
                                }
                                else
                                    Speed = "60";
                            }
                            else
                            {
                                Speed = "30";
                            }
                        }
                    }
                    else
                    {
                        // Track closed ahead
                        Speed = "0";
                    }

                    // Any speed other than "60" waits 40 s, so a blocked train checks its path
                    // again every 40 s.
                    if (Speed == "60")
                        _nextMovement = e.CurrentTime.AddSeconds(20);
                    else
                        _nextMovement = e.CurrentTime.AddSeconds(40);
                }
            }
        }

        private void DoHandoffProcedures(DateTime CurrentTime)
        {

            TrainHandedOff(this, new TrainEventArgs { ID = _id, PreviousLocation = _currentLocation });
            // ArrivalTime is converted again here, so Convert.ToInt32 throws if it was set to a
            // non-integer after construction. For example, "15" with a handoff at 08:40 sets the
            // next arrival to 08:55.
            if (_recurring)
            {
                _nextArrival = CurrentTime.AddMinutes(Convert.ToInt32(_arrivalTime));
            }
            // Clearing the position and _onMap sends later ticks back to the spawn branch, and
            // setting Speed to "0" also raises SpeedUpdated.
            _nextMovement = default(DateTime);
            Speed = "0";
            _currentLocation = null;
            _onMap = false;
        }
    }
}
