/*
 * Models a plain track section: fixed neighbour IDs to the left and right, start and end flags for
 * each side and one controller ID, plus changeable occupancy status and occupying train ID. Unlike
 * Switch, changing the status or train ID raises no event, so anything that displays a Track has
 * to reread it or be notified some other way.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DravaTix
{
    public class Track
    {

        private string _id;
        private string _onLeft;
        private string _onRight;
        private bool _endRight;
        private bool _endLeft;
        private bool _startLeft;
        private bool _startRight;
        private string _controller;
        private Status _status;
        private string _trainID;

        /// <summary>
        /// Has the same three states as Switch.Status but is a separate enum.
        /// </summary>
        public enum Status { Unoccupied, Occupied, Cleared }

        public class TrackNotFoundException : Exception
        {
            public TrackNotFoundException()
                : base() { }
            public TrackNotFoundException(string message)
                : base(message) { }
        }

        /// <summary>
        /// The flag parameters come in the order endRight, endLeft, startRight, startLeft, the
        /// reverse of Switch's. Each is mapped to its matching field, status starts Unoccupied and
        /// TrainID stays null.
        /// </summary>
        public Track(string ID, string onLeft, string onRight, bool endRight, bool endLeft, bool startRight, bool startLeft, string Controller)
        {
            _id = ID;
            _onLeft = onLeft;
            _onRight = onRight;
            _endLeft = endLeft;
            _endRight = endRight;
            _startLeft = startLeft;
            _startRight = startRight;
            _controller = Controller;
            _status = Status.Unoccupied;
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

        public string Controller
        {
            get { return _controller; }
        }

        public Status TrackStatus
        {
            get { return _status; }
            set { _status = value; }
        }

        public string TrainID
        {
            get { return _trainID; }
            set { _trainID = value; }
        }

    }
}
