using System;

namespace DravaTix
{
    /// <summary>
    /// Carries a track section's change: its identifier and the new status. Every property is a
    /// plain read/write field with no checks, so null or empty IDs pass through unchanged.
    /// </summary>
    public class TrackUpdateEventArgs : EventArgs
    {
        string id;
        Track.Status status;
        public string ID
        {
            //Get and set ID for event args
            get { return id; }
            set { id = value; }
        }
        public Track.Status Status
        {
            //Get and set status for event args
            get { return status; }
            set { status = value; }
        }
    }

    /// <summary>
    /// Carries a switch change. Direction and Orientation are free strings rather than enums, so
    /// subscribers must agree on the exact text values.
    /// </summary>
    public class SwitchUpdateEventArgs : EventArgs
    {
        string id;
        Switch.Status status;
        string direction;
        string orientation;
        /// <summary>
        /// Defaults to false, so a switch event reports straight unless the sender sets it.
        /// </summary>
        bool isDiverging;
        public string ID
        {
            //Get and set ID for event args
            get { return id; }
            set { id = value; }
        }
        public Switch.Status Status
        {
            //Get and set status for event args
            get { return status; }
            set { status = value; }
        }
        public string Direction
        {
            //Get and set direction for event args
            get { return direction; }
            set { direction = value; }
        }
        public string Orientation
        {
            //Get and set orientation
            get { return orientation; }
            set { orientation = value; }
        }
        public bool IsDiverging
        {
            //Get and set divergence for event args
            get { return isDiverging; }
            set { isDiverging = value; }
        }
    }

    /// <summary>
    /// Carries a signal change, where direction is a typed enum rather than the string used for
    /// switches.
    /// </summary>
    public class SignalUpdateEventArgs : EventArgs
    {
        string id;
        Signal.State state;
        Signal.Direction direction;

        public string ID
        {
            //Get and set ID of event args
            get { return id; }
            set { id = value; }
        }
        public Signal.State State
        {
            //Get and set state of event args
            get { return state; }
            set { state = value; }
        }
        public Signal.Direction Direction
        {
            //Get and set direction of event args
            get { return direction; }
            set { direction = value; }
        }
    }
}
