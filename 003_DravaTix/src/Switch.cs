/*
 * Models a track switch: fixed layout data (neighbour IDs on the left, right and diverging sides,
 * direction and orientation strings, start and end flags, a controller string) plus changeable
 * occupancy status, occupying train ID and a diverging flag. Setting the status or the train ID
 * raises Updated so that observers can react. Setting IsDiverging raises nothing.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DravaTix
{
    public class Switch
    {

        private string _id;
        private string _onLeft;
        private string _onRight;
        private string _onDiverge;
        private string _direction;
        private string _orientation;
        private bool _endRight;
        private bool _endLeft;
        private bool _startLeft;
        private bool _startRight;
        private string _controllers;
        /// <summary>
        /// The constructor never sets this, so a new switch reports Unoccupied, the enum's first
        /// value.
        /// </summary>
        private Status _status;
        private string _trainID;
        private bool _isDiverging;
        /// <summary>
        /// Only the TrackStatus and TrainID setters raise this. A handler cannot tell which of the
        /// two changed, so it has to read both.
        /// </summary>
        public event EventHandler Updated;

        /// <summary>
        /// Has the same member names as Track.Status but is a separate type, so a value cannot be
        /// assigned from one to the other without a cast.
        /// </summary>
        public enum Status { Unoccupied, Occupied, Cleared }

        public class SwitchNotFoundException : Exception
        {
            public SwitchNotFoundException()
                : base() { }
            public SwitchNotFoundException(string message)
                : base(message) { }
        }

        /// <summary>
        /// The flag parameters come in the order StartLeft, StartRight, EndLeft, EndRight, unlike
        /// Track's constructor, so positional calls must follow this order. _isDiverging starts
        /// false.
        /// </summary>
        public Switch(string ID, string onLeft, string onRight, string onDiverge, string Direction, string Orientation, bool StartLeft, bool StartRight, bool EndLeft, bool EndRight, string Controllers)
        {
            _id = ID;
            _onLeft = onLeft;
            _onRight = onRight;
            _onDiverge = onDiverge;
            _direction = Direction;
            _orientation = Orientation;
            _startLeft = StartLeft;
            _startRight = StartRight;
            _endLeft = EndLeft;
            _endRight = EndRight;
            _controllers = Controllers;
            _isDiverging = false;
        }

        public string ID
        {
            get { return _id; }
        }

        public string OnLeft
        {
            get { return _onLeft; }
        }

        public string OnRight
        {
            get { return _onRight; }
        }

        public string OnDiverge
        {
            get { return _onDiverge; }
        }

        public string Direction
        {
            get { return _direction; }
        }

        public string Orientation
        {
            get { return _orientation; }
        }

        public bool StartLeft
        {
            get { return _startLeft; }
        }

        public bool StartRight
        {
            get { return _startRight; }
        }

        public bool EndLeft
        {
            get { return _endLeft; }
        }

        public bool EndRight
        {
            get { return _endRight; }
        }

        public string Controllers
        {
            get { return _controllers; }
        }

        /// <summary>
        /// Changing this raises no Updated event, so code that shows the switch's route must reread
        /// it or be told separately.
        /// </summary>
        public bool IsDiverging
        {
            get { return _isDiverging; }
            set { _isDiverging = value; }
        }

        public Status TrackStatus
        {
            get { return _status; }
            // Updated fires after the value is stored, so a handler that reads TrackStatus sees
            // the new status. It also fires when the value is unchanged, and its args are null.
            set { _status = value; if (Updated != null) { Updated(this, null); } }
        }

        public string TrainID
        {
            get { return _trainID; }
            // The same ordering applies here: handlers see the new TrainID.
            set { _trainID = value; if (Updated != null) { Updated(this, null); } }
        }

    }
}
