using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace BelraNix
{
    /// <summary>
    /// This class handles the editor session.  It holds all the pieces of a track map.
    /// </summary>
    public class EditorMap
    {
        /// <summary>
        /// Contains classes for all the editable map components
        /// </summary>
        public class Pieces
        {
            /// <summary>
            /// Publically accessible track class to hold track information
            /// </summary>
            public class Track
            {
                /// <summary>
                /// Thrown when GetTrack() cannot find a track with the specified id.
                /// </summary>
                public class TrackNotFoundException : Exception
                {
                    public TrackNotFoundException()
                    {

                    }

                    public TrackNotFoundException(string message)
                        : base(message)
                    {

                    }
                }

                private int _x;
                private int _y;
                private int _width;
                private string _id;
                private string _onLeft;
                private string _onRight;
                private bool _endRight;
                private bool _endLeft;
                private bool _startLeft;
                private bool _startRight;
                private string _controller;

                public Track(int X, int Y, int Width, string ID, string onLeft, string onRight)
                {
                    _x = X;
                    _y = Y;
                    _width = Width;
                    _id = ID;
                    _onLeft = onLeft;
                    _onRight = onRight;
                    _startRight = _startLeft = _endRight = _endLeft = false;
                    _controller = null;
                }

                public Track(int X, int Y, int Width, string ID, string onLeft, string onRight, bool endRight, bool endLeft, bool startRight, bool startLeft, string Controller)
                {
                    _x = X;
                    _y = Y;
                    _width = Width;
                    _id = ID;
                    _onLeft = onLeft;
                    _onRight = onRight;
                    _endLeft = endLeft;
                    _endRight = endRight;
                    _startLeft = startLeft;
                    _startRight = startRight;
                    _controller = Controller;
                }

                /// <summary>
                /// Gets and sets the X position associated with the right end of the track on the PictureBox
                /// </summary>
                public int X { get { return _x; } set { _x = value; } }
                /// <summary>
                /// Gets and sets the Y position associated with the right end of the track on the PictureBox
                /// </summary>
                public int Y { get { return _y; } set { _y = value; } }
                /// <summary>
                /// Gets and sets the width in pixels of the track
                /// </summary>
                public int Width { get { return _width; } set { _width = value; } }
                /// <summary>
                /// Gets and sets the unique String identifier for the track
                /// </summary>
                public string ID { get { return _id; } set { _id = value; } }
                /// <summary>
                /// Gets and sets the String id of the track connected on the left
                /// </summary>
                public String OnLeft { get { return _onLeft; } set { _onLeft = value; } }
                /// <summary>
                /// Gets and sets the String id of the track connected on the right
                /// </summary>
                public String OnRight { get { return _onRight; } set { _onRight = value; } }
                /// <summary>
                /// Gets and sets the Boolean whether an incoming train can begin at the left end of the track
                /// </summary>
                public bool StartLeft { get { return _startLeft; } set { _startLeft = value; } }
                /// <summary>
                /// Gets and sets the Boolean whether an incoming train can begin at the right end of the track
                /// </summary>
                public bool StartRight { get { return _startRight; } set { _startRight = value; } }
                /// <summary>
                /// Gets and sets the Boolean whether trains exiting at the left end of this track are removed from the simulation
                /// </summary>
                public bool EndLeft { get { return _endLeft; } set { _endLeft = value; } }
                /// <summary>
                /// Gets and sets the Boolean whether trains exiting at the right end of this track are removed from the simulation
                /// </summary>
                public bool EndRight { get { return _endRight; } set { _endRight = value; } }
                /// <summary>
                /// Gets and sets a string ID to the signal that controls this track
                /// </summary>
                public string Controller { get { return _controller; } set { _controller = value; } }
            }

            /// <summary>
            /// Publically accessible signal class to hold signal information
            /// </summary>
            public class Signal
            {
                /// <summary>
                /// Thrown when someone requests info on a signal who doesn't exist
                /// </summary>
                public class SignalNotFoundException : Exception
                {
                    public SignalNotFoundException()
                    {

                    }

                    public SignalNotFoundException(string message)
                        : base(message)
                    {

                    }
                }

                /// <summary>
                /// Enumeration listing all the different signal directions
                /// </summary>
                public enum Direction { Left, Right };

                private string _id;
                private int _x;
                private int _y;
                private Direction _sigDirection;
                private string[] _controls;
                private Dictionary<string, string> _switchOption;

                public Signal(string ID, int X, int Y, Direction SignalDirection, string[] controls, Dictionary<string, string> switchOptions)
                {
                    _id = ID;
                    _x = X;
                    _y = Y;
                    _sigDirection = SignalDirection;
                    if (controls == null) _controls = new string[0];
                    else _controls = controls;
                    _switchOption = switchOptions;
                }

                /// <summary>
                /// Gets and sets a string ID for the signal
                /// </summary>
                public string ID { get { return _id; } set { _id = value; } }
                /// <summary>
                /// Gets and sets the left position of the image on the map
                /// </summary>
                public int X { get { return _x; } set { _x = value; } }
                /// <summary>
                /// Gets and sets the top position of the image on the map
                /// </summary>
                public int Y { get { return _y; } set { _y = value; } }
                /// <summary>
                /// Gets and sets whether the signal is left or right facing (determines image)
                /// </summary>
                public Direction SignalDirection { get { return _sigDirection; } set { _sigDirection = value; } }
                /// <summary>
                /// Gets and sets a list of IDing strings of controllable pieces
                /// </summary>
                public string[] Controls { get { return _controls; } set { _controls = value; } }
                /// <summary>
                /// Gets and sets switchOptions for the signal
                /// </summary>
                public Dictionary<string, string> SwitchOption { get { return _switchOption; } set { _switchOption = value; } }
            }

            /// <summary>
            /// Publically accessible handoff class to hold handoff information
            /// </summary>
            public class Handoff
            {
                private string _id;
                private int _x;
                private int _y;
                private string _onLeft;
                private string _onRight;

                public Handoff(string ID, int X, int Y)
                {
                    _id = ID;
                    _x = X;
                    _y = Y;
                    _onLeft = null;
                    _onRight = null;
                }
                public Handoff(string ID, int X, int Y, string onLeft, string onRight)
                {
                    _id = ID;
                    _x = X;
                    _y = Y;
                    _onLeft = onLeft;
                    _onRight = onRight;
                }

                /// <summary>
                /// Gets and sets a string ID for the handoff
                /// </summary>
                public string ID { get { return _id; } set { _id = value; } }
                /// <summary>
                /// Gets and sets where the left edge of the
                /// handoff should be on the track map.
                /// </summary>
                public int X { get { return _x; } set { _x = value; } }
                /// <summary>
                /// Gets and sets where the top of the image on
                /// the track map should be located.
                /// </summary>
                public int Y { get { return _y; } set { _y = value; } }
                /// <summary>
                /// Gets and sets the String id of the track connected on the left
                /// </summary>
                public string OnLeft { get { return _onLeft; } set { _onLeft = value; } }
                /// <summary>
                /// Gets and sets the String id of the track connected on the right
                /// </summary>
                public string OnRight { get { return _onRight; } set { _onRight = value; } }
            }

            /// <summary>
            /// Publically accessible Switch class to hold Switch information
            /// </summary>
            public class Switch
            {
                /// <summary>
                /// Thrown when GetSwitch() cannot find a switch with the specified id.
                /// </summary>
                public class SwitchNotFoundException : Exception
                {
                    public SwitchNotFoundException()
                    {

                    }

                    public SwitchNotFoundException(string message)
                        : base(message)
                    {

                    }
                }

                private int _x;
                private int _y;
                private double _height;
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
                private string _controllers; //String must contain all IDs that control the switch, delimited by '|'

                public Switch(int X, int Y, double HeightFactor, string ID, string onLeft, string onRight, string onDiverge, string Direction, string Orientation, bool StartLeft, bool StartRight, bool EndLeft, bool EndRight, string Controllers)
                {
                    _x = X;
                    _y = Y;
                    _height = HeightFactor;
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
                }

                /// <summary>
                /// Gets and sets the X point that represents the left edge of the switch and the right edge of the converging tracks
                /// </summary>
                public int X { get { return _x; } set { _x = value; } }
                /// <summary>
                /// Gets and sets the point that represents the middle of the switch and the separation between the converging tracks and the diverging tracks
                /// </summary>
                public int Y { get { return _y; } set { _y = value; } }
                /// <summary>
                /// Gets and sets the Height of the PictureBox that the image should appear in
                /// </summary>
                public double HeightFactor { get { return _height; } set { _height = value; } }
                /// <summary>
                /// Gets and sets the unique String identifier for the switch
                /// </summary>
                public string ID { get { return _id; } set { _id = value; } }
                /// <summary>
                /// Gets and sets the String id of the track connected on the left
                /// </summary>
                public String OnLeft { get { return _onLeft; } set { _onLeft = value; } }
                /// <summary>
                /// Gets and sets the String id of the track connected on the right
                /// </summary>
                public String OnRight { get { return _onRight; } set { _onRight = value; } }
                /// <summary>
                /// Gets and sets the String id of the track connected on the diverging side
                /// </summary>
                public String OnDiverge { get { return _onDiverge; } set { _onDiverge = value; } }
                /// <summary>
                /// Gets and sets the String direction of the switch, either up or down
                /// </summary>
                public String Direction { get { return _direction; } set { _direction = value; } }
                /// <summary>
                /// Gets and sets the String orientation of the switch, either forward or back
                /// </summary>
                public String Orientation { get { return _orientation; } set { _orientation = value; } }
                /// <summary>
                /// Gets and sets the Boolean whether an incoming train can begin at the left end of the converging track
                /// </summary>
                public bool StartLeft { get { return _startLeft; } set { _startLeft = value; } }
                /// <summary>
                /// Gets and sets the Boolean whether an incoming train can begin at the right end of the diverging track
                /// </summary>
                public bool StartRight { get { return _startRight; } set { _startRight = value; } }
                /// <summary>
                /// Gets and sets the Boolean whether trains exiting at the left end of this track are removed from the simulation
                /// </summary>
                public bool EndLeft { get { return _endLeft; } set { _endLeft = value; } }
                /// <summary>
                /// Gets and sets the Boolean whether trains exiting at the right end of this track are removed from the simulation
                /// </summary>
                public bool EndRight { get { return _endRight; } set { _endRight = value; } }
                /// <summary>
                /// Gets and sets the string containing ids of controlling signals delimited with '|'
                /// </summary>
                public string Controllers { get { return _controllers; } set { _controllers = value; } }
            }
        }

        /// <summary>
        /// Enumeration listing the different track directions
        /// </summary>
        public enum Direction { Left, Right };
        /// <summary>
        /// Enumeration listing the different type of track parameter that may be an integer
        /// </summary>
        public enum IntUpdateType { X, Y, Width, HeightFactor };
        /// <summary>
        /// Enumeration listing the different type of track parameter that may be a boolean
        /// </summary>
        public enum BoolUpdateType { StartLeft, StartRight, EndLeft, EndRight };
        /// <summary>
        /// Enumeration listing the different type of track parameter string changes
        /// </summary>
        public enum StringUpdateType { NewID, Controller };
        /// <summary>
        /// Enumeration listing the different signal parameter strings changes
        /// </summary>
        public enum SignalStringUpdateType { NewID, SwitchOptionAdd, SwitchOptionRemove };
        /// <summary>
        /// Enumeration listing the different switch parameter strings changes
        /// </summary>
        public enum SwitchStringUpdateType { NewID, OnDiverge, Orientation, Direction, Controller, ControllerRemoval };

        private string _name;
        private string _trackImage;
        private int _height;
        private int _width;
        private List<Pieces.Track> _tracks;
        private List<Pieces.Signal> _signals;
        private List<Pieces.Handoff> _handoffs;
        private List<Pieces.Switch> _switches;

        /// <summary>
        /// Default constructor.  Initializes a default Track Map
        /// </summary>
        public EditorMap()
        {
            _name = "untitled";
            _height = 500;
            _width = 500;
            _tracks = new List<Pieces.Track>();
            _signals = new List<Pieces.Signal>();
            _handoffs = new List<Pieces.Handoff>();
            _switches = new List<Pieces.Switch>();
        }

        /// <summary>
        /// Gets and sets the name of the map
        /// </summary>
        public string Name { get { return _name; } set { _name = value; } }
        /// <summary>
        /// Gets and sets the file path for the track display image
        /// </summary>
        public string TrackImagePath { get { return _trackImage; } set { _trackImage = value; } }
        /// <summary>
        /// Gets and sets the TrackTool PictureBox height of the track map
        /// </summary>
        public int Height { get { return _height; } set { _height = value; } }
        /// <summary>
        /// Gets and sets the TrackTool PictureBox width of the track map
        /// </summary>
        public int Width { get { return _width; } set { _width = value; } }

        #region Track Methods

        /// <summary>
        /// Adds a track to the list of all the track objects on a particular TrackMap 
        /// </summary>
        /// <param name="X">Gets and sets the X position associated with the right end of the track on the PictureBox</param>
        /// <param name="Y">Gets and sets the Y position associated with the right end of the track on the PictureBox</param>
        /// <param name="Width">Gets and sets the width in pixels of the track</param>
        /// <param name="ID">Gets and sets the unique String identifier for the track</param>
        /// <param name="onLeft">Gets and sets the String id of the track connected on the left</param>
        /// <param name="onRight">Gets and sets the String id of the track connected on the right</param>
        public void addTrack(int X, int Y, int Width, string ID, string onLeft, string onRight)
        {
            _tracks.Add(new Pieces.Track(X, Y, Width, ID, onLeft, onRight));
        }

        /// <summary>
        /// Adds a track to the list of all the track objects on a particular TrackMap 
        /// </summary>
        /// <param name="X">Gets and sets the X position associated with the right end of the track on the PictureBox</param>
        /// <param name="Y">Gets and sets the Y position associated with the right end of the track on the PictureBox</param>
        /// <param name="Width">Gets and sets the width in pixels of the track</param>
        /// <param name="ID">Gets and sets the unique String identifier for the track</param>
        /// <param name="onLeft">Gets and sets the String id of the track connected on the left</param>
        /// <param name="onRight">Gets and sets the String id of the track connected on the right</param>
        /// <param name="endRight">Gets and sets the Boolean whether trains exiting at the right end of this track are removed from the simulation</param>
        /// <param name="endLeft">Gets and sets the Boolean whether trains exiting at the left end of this track are removed from the simulation</param>
        /// <param name="startRight">Gets and sets the Boolean whether an incoming train can begin at the right end of the track</param>
        /// <param name="startLeft">Gets and sets the Boolean whether an incoming train can begin at the left end of the track</param>
        /// <param name="Controller">Gets and sets a string ID of the signal that controls the track</param>
        public void addTrack(int X, int Y, int Width, string ID, string onLeft, string onRight,
            bool endRight, bool endLeft, bool startRight, bool startLeft, string Controller)
        {
            _tracks.Add(new Pieces.Track(X, Y, Width, ID, onLeft, onRight, endRight, endLeft, startRight, startLeft, Controller));
        }

        /// <summary>
        /// Returns an Array of all the Tracks in the TrackMap
        /// </summary>
        /// <returns>An Array of Track objects</returns>
        public Pieces.Track[] getTracks()
        {
            return _tracks.ToArray();
        }

        /// <summary>
        /// This method should find a track with a given ID on a given TrackMap
        /// It will throw a TrackNotFoundException if no Track with specified ID is found.
        /// </summary>
        /// <param name="ID">Unique string identifier for the desired track</param>
        /// <returns>A Track corresponding to the indicated ID</returns>
        Pieces.Track getTrack(string ID)
        {
            foreach (Pieces.Track T in _tracks)
            {
                if (T.ID == ID)
                    return T;
            }
            throw new Pieces.Track.TrackNotFoundException();
        }

        /// <summary>
        /// Removes the track with the specified ID from the TrackMap.
        /// </summary>
        /// <param name="ID">Unique string identifier for the track to remove</param>
        public void removeTrack(string ID)
        {
            int i = 0;
            foreach (Pieces.Track T in _tracks)
            {
                if (T.ID == ID)
                    break;
                i++;
            }
            if (i < _tracks.Count && _tracks[i].ID == ID)
                _tracks.RemoveAt(i);
            else
                throw new Pieces.Track.TrackNotFoundException("Track with ID '" + ID + "' was not found.  Reloading the map may help solve this problem.");
        }

        /// <summary>
        /// Returns an indication of whether any track on the TrackMap has the specified id.
        /// </summary>
        /// <param name="ID">The id for which to search</param>
        /// <returns>Boolean true if a belonging to the TrackMap has the specified id, false if not</returns>
        public bool trackIdExists(string ID)
        {
            foreach (Pieces.Track T in _tracks)
            {
                if (T.ID == ID)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Updates a particular string value.
        /// This method should update track properties of Type ID and Controller.
        /// Note, a track id has other features dependent on which should be updated.
        /// </summary>
        /// <param name="Type">The type of string property being updated</param>
        /// <param name="ID">The id of the track to update</param>
        /// <param name="Value">The value to which to update the property</param>
        public void updateTrack(string ID, StringUpdateType Type, string Value)
        {
            switch (Type)
            {
                case StringUpdateType.NewID:
                    try
                    {
                        foreach (Pieces.Track T in getTracks())
                        {
                            if (T.OnLeft == ID)
                                T.OnLeft = Value;
                            if (T.OnRight == ID)
                                T.OnRight = Value;
                        }
                        foreach (Pieces.Signal S in getSignals())
                        {
                            if (S.Controls != null)
                                for (int i = 0; i < S.Controls.Length; i++)
                                {
                                    if (S.Controls[i] == ID)
                                        S.Controls[i] = Value;
                                }
                        }
                        foreach (Pieces.Handoff H in getHandoffs())
                        {
                            if (H.OnLeft == ID)
                                H.OnLeft = Value;
                            if (H.OnRight == ID)
                                H.OnRight = Value;
                        }
                        renameSwitchLinks(ID, Value);

                        Pieces.Track track = getTrack(ID);
                        track.ID = Value;
                    }
                    catch (Pieces.Track.TrackNotFoundException e)
                    {
                        throw e;
                    }
                    break;
                case StringUpdateType.Controller:
                    Pieces.Track tr = getTrack(ID);
                    tr.Controller = Value;
                    break;
            }
        }

        /// <summary>
        /// Updates a particular int value.
        /// This method should update track properties X, Y and Width.
        /// </summary>
        /// <param name="IntUpdateType">The type of int property being updated</param>
        /// <param name="newInt">The int value to update to</param>
        public void updateTrack(string ID, IntUpdateType IntUpdateType, int newInt)
        {
            try
            {
                Pieces.Track track = getTrack(ID);
                if (IntUpdateType == IntUpdateType.Width)
                    track.Width = newInt;
                else if (IntUpdateType == IntUpdateType.X)
                    track.X = newInt;
                else if (IntUpdateType == IntUpdateType.Y)
                    track.Y = newInt;
            }
            catch (Pieces.Track.TrackNotFoundException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Updates a track's onLeft or onRight variable
        /// </summary>
        /// <param name="Direction">The direction of the track we wish to update</param>
        /// <param name="ControlName">The value of the track being pointed to by the Direction</param>
        public void updateTrack(string ID, Direction Direction, string ControlName)
        {
            try
            {
                Pieces.Track track = getTrack(ID);
                switch (Direction)
                {
                    case Direction.Left:
                        track.OnLeft = ControlName;
                        break;
                    case Direction.Right:
                        track.OnRight = ControlName;
                        break;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Updates a boolean value.
        /// This method should update track properties of Type StartRight, StartLeft, EndRight and EndLeft.
        /// </summary>
        /// <param name="Type">The type of bool property being updated</param>
        /// <param name="Value">The boolean value to set the property to.</param>
        public void updateTrack(string ID, BoolUpdateType Type, bool Value)
        {
            Pieces.Track track = getTrack(ID);
            switch (Type)
            {
                case BoolUpdateType.EndLeft:
                    track.EndLeft = Value;
                    break;
                case BoolUpdateType.EndRight:
                    track.EndRight = Value;
                    break;
                case BoolUpdateType.StartLeft:
                    track.StartLeft = Value;
                    break;
                case BoolUpdateType.StartRight:
                    track.StartRight = Value;
                    break;
            }
        }

        #endregion

        #region Background Methods


        /// <summary>
        /// Returns an Image for a the path to the track image held by a particular TrackMap.
        /// This method opens the image in path.
        /// </summary>
        /// <returns>Image used as a background for the track display PictureBox</returns>
        public Image getTrackImage()
        {
            if (_trackImage != null && File.Exists(_trackImage))
            {
                return Image.FromFile(_trackImage);
            }
            else
                throw new Exception("Track image not found: " + _trackImage);
        }

        #endregion

        #region Signal Methods

        /// <summary>
        /// Adds a new signal to the Track Map's collection of signals
        /// </summary>
        /// <param name="ID">Gets and sets a string ID for the signal</param>
        /// <param name="X">Gets and sets the left position of the image on the map</param>
        /// <param name="Y">Gets and sets the top position of the image on the map</param>
        /// <param name="Direction">Gets and sets whether the signal is left or right facing (determines image)</param>
        /// <param name="Controls">Gets and sets a list of IDing strings of controllable pieces.</param>
        /// <param name="switchOptions">A dictionary with the id of the controlling switch as the
        /// key and the option as the value</param>
        public void addSignal(string ID, int X, int Y, Pieces.Signal.Direction Direction, string[] Controls, Dictionary<string, string> switchOptions)
        {
            _signals.Add(new Pieces.Signal(ID, X, Y, Direction, Controls, switchOptions));
        }

        /// <summary>
        /// Returns an Array of all the Signals in the TrackMap
        /// </summary>
        /// <returns>An Array of Signal objects</returns>
        public Pieces.Signal[] getSignals()
        {
            return _signals.ToArray();
        }

        /// <summary>
        /// Returns an indication of whether any signal in TrackMap's _signals 
        /// list has a given ID
        /// </summary>
        /// <param name="ID">string ID to look for</param>
        /// <returns>Boolean true if a signal in _signals has the given ID and false otherwise</returns>
        public bool signalIdExists(string ID)
        {
            try
            {
                getSignal(ID);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns a Signal object with a given ID.
        /// Throws a SignalNotFoundException if no signal is found with the given ID.
        /// </summary>
        /// <param name="ID">Unique string identifier of the signal to return</param>
        /// <returns>Signal with the identified ID.</returns>
        public Pieces.Signal getSignal(string ID)
        {
            foreach (Pieces.Signal s in getSignals())
            {
                if (s.ID == ID)
                {
                    return s;
                }
            }
            throw new Pieces.Signal.SignalNotFoundException("Signal " + ID + " not found!");
        }

        /// <summary>
        /// Removes the signal indicated by the given ID from the Map's _signals list.
        /// </summary>
        /// <param name="ID">String id of the signal to remove</param>
        public void removeSignal(string ID)
        {
            foreach (Pieces.Track t in getTracks())
            {
                if (t.Controller == ID)
                {
                    t.Controller = null;
                    t.StartLeft = false;
                    t.StartRight = false;
                }
            }
            foreach (Pieces.Switch s in getSwitches())
            {
                updateSwitch(s.ID, SwitchStringUpdateType.ControllerRemoval, ID);
            }
            _signals.Remove(getSignal(ID));
        }

        /// <summary>
        /// Updates a particular int value.
        /// This method should update signal properties X and Y.
        /// </summary>
        /// <param name="ID">String id of the signal to update</param>
        /// <param name="Type">The type of int being updated</param>
        /// <param name="Value">The new value</param>
        public void updateSignal(string ID, IntUpdateType Type, int Value)
        {
            Pieces.Signal signal = getSignal(ID);
            if (Type == IntUpdateType.X)
                signal.X = Value;
            if (Type == IntUpdateType.Y)
                signal.Y = Value;
        }

        /// <summary>
        /// Updates a particular Direction value
        /// </summary>
        /// <param name="ID">String id of the signal to update</param>
        /// <param name="Direction">Direction value to update to</param>
        public void updateSignal(string ID, Direction Direction)
        {
            Pieces.Signal signal = getSignal(ID);
            if (Direction == Direction.Left)
                signal.SignalDirection = Pieces.Signal.Direction.Left;
            else if (Direction == Direction.Right)
                signal.SignalDirection = Pieces.Signal.Direction.Right;
        }

        /// <summary>
        /// This method permits updates of the Controls array through this method.
        /// </summary>
        /// <param name="ID">String id of the signal to update</param>
        /// <param name="Controls">The new value to update the Controls property to.</param>
        public void updateSignal(string ID, string[] Controls)
        {
            Pieces.Signal signal = getSignal(ID);
            signal.Controls = Controls;
        }

        /// <summary>
        /// Updates a particular String value.
        /// This method should update signal properties of Type ID and SwitchOption.
        /// </summary>
        /// <param name="ID">String id of the signal to update</param>
        /// <param name="StringType">The type of the string being updated</param>
        /// <param name="Value">The value to update the string to.</param>
        /// <returns></returns>
        public bool updateSignal(string ID, SignalStringUpdateType StringType, string Value)
        {
            switch (StringType)
            {
                case SignalStringUpdateType.NewID:
                    if (trackIdExists(Value) || signalIdExists(Value) || handoffIdExists(Value) || switchIdExists(Value))
                        return false;
                    foreach (Pieces.Track t in getTracks())
                    {
                        if (t.Controller == ID)
                            t.Controller = Value;
                    }
                    foreach (Pieces.Switch swtch in getSwitches())
                    {
                        if (swtch.Controllers.Split('|').Contains(ID))
                        {
                            updateSwitch(swtch.ID, SwitchStringUpdateType.ControllerRemoval, ID);
                            updateSwitch(swtch.ID, SwitchStringUpdateType.Controller, Value);
                        }
                    }
                    getSignal(ID).ID = Value;
                    return true;
                case SignalStringUpdateType.SwitchOptionAdd:
                    string[] vars = Value.Split('|');
                    Pieces.Signal signal = getSignal(ID);
                    if (signal.SwitchOption.ContainsKey(vars[0]))
                        signal.SwitchOption[vars[0]] = vars[1];
                    else
                        signal.SwitchOption.Add(vars[0], vars[1]);
                    return true;
                case SignalStringUpdateType.SwitchOptionRemove:
                    getSignal(ID).SwitchOption.Remove(Value);
                    return true;
                default:
                    return false;
            }
        }

        #endregion

        #region Handoff methods

        /// <summary>
        /// Returns an indication of whether any Handoff in the TrackMap
        /// Handoffs list has a given ID.
        /// </summary>
        /// <param name="ID">String ID to look for</param>
        /// <returns>Boolean true indicating that the Handoffs list contains a
        /// handoff with the given ID and false indicating otherwise.</returns>
        public bool handoffIdExists(string ID)
        {
            if (getHandoff(ID) != null)
                return true;
            return false;
        }

        /// <summary>
        /// Returns a handoff object with a given ID.
        /// </summary>
        /// <param name="ID">String ID to look for</param>
        /// <returns>Returns handoff object if one is found with a given ID, otherwise returns null.</returns>
        public Pieces.Handoff getHandoff(string ID)
        {
            foreach (Pieces.Handoff h in getHandoffs())
            {
                if (h.ID == ID)
                {
                    return h;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns a list of all the handoff objects contained in the specified TrackMap
        /// </summary>
        /// <returns>Returns an array of handoff objects</returns>
        public Pieces.Handoff[] getHandoffs()
        {
            return _handoffs.ToArray();
        }

        /// <summary>
        /// Adds a new handoff to the list of handoffs in the Track Map.
        /// </summary>
        /// <param name="ID">Gets and sets a string ID for the handoff</param>
        /// <param name="X">Gets and sets where the left edge of the handoff should be on the track map.</param>
        /// <param name="Y">Gets and sets where the top of the image on the track map should be located.</param>
        /// <param name="onLeft">Gets and sets the String id of the track connected on the left</param>
        /// <param name="onRight">Gets and sets the String id of the track connected on the right</param>
        public void addHandoff(string ID, int X, int Y, string onLeft = null, string onRight = null)
        {
            _handoffs.Add(new Pieces.Handoff(ID, X, Y, onLeft, onRight));
        }

        /// <summary>
        /// Removes a handoff from the list of borders in the Track Map
        /// </summary>
        /// <param name="ID">String ID of the handoff to delete</param>
        public void removeHandoff(string ID)
        {
            _handoffs.Remove(getHandoff(ID));
        }

        /// <summary>
        /// Updates a particular int value.
        /// This method should update Handoff properties X and Y.
        /// </summary>
        /// <param name="ID">String name of the handoff to update</param>
        /// <param name="Type">Type of the value to update</param>
        /// <param name="Value">Value to update the int value to</param>
        public void updateHandoff(string ID, IntUpdateType Type, int Value)
        {
            Pieces.Handoff handoff = getHandoff(ID);
            switch (Type)
            {
                case IntUpdateType.X:
                    handoff.X = Value;
                    break;
                case IntUpdateType.Y:
                    handoff.Y = Value;
                    break;
            }
        }

        /// <summary>
        /// Updates a Handoff's onLeft or onRight variable
        /// </summary>
        /// <param name="ID">ID of the handoff being updated</param>
        /// <param name="direction">The direction of the track we wish to update</param>
        /// <param name="Value">The value of the track being pointed to by the Direction</param>
        public void updateHandoff(string ID, Direction direction, string Value)
        {
            Pieces.Handoff handoff = getHandoff(ID);
            switch (direction)
            {
                case Direction.Left:
                    handoff.OnLeft = Value;
                    break;
                case Direction.Right:
                    handoff.OnRight = Value;
                    break;
            }
        }

        /// <summary>
        /// Updates the string ID of a specified handoff.
        /// </summary>
        /// <param name="ID">String id of handoff to update</param>
        /// <param name="newID">The new string id of the handoff</param>
        public void updateHandoff(string ID, string newID)
        {
            foreach (Pieces.Track T in getTracks())
            {
                if (T.OnLeft == ID)
                    T.OnLeft = newID;
                if (T.OnRight == ID)
                    T.OnRight = newID;
            }
            renameSwitchLinks(ID, newID);
            Pieces.Handoff handoff = getHandoff(ID);
            handoff.ID = newID;
        }

        /// <summary>
        /// Points every switch link that names ID at newID, for a renamed track, handoff or switch.
        /// </summary>
        private void renameSwitchLinks(string ID, string newID)
        {
            foreach (Pieces.Switch W in getSwitches())
            {
                if (W.OnLeft == ID)
                    W.OnLeft = newID;
                if (W.OnRight == ID)
                    W.OnRight = newID;
                if (W.OnDiverge == ID)
                    W.OnDiverge = newID;
            }
        }

        #endregion

        #region Switch Methods

        /// <summary>
        /// Adds a new switch to the TrackMap's collection of switches
        /// </summary>
        /// <param name="X">Gets and sets the X point that represents the left 
        /// edge of the switch and the right edge of the converging tracks</param>
        /// <param name="Y">Gets and sets the point that represents the middle of the 
        /// switch and the separation between the converging tracks and the 
        /// diverging tracks</param>
        /// <param name="HeightFactor">Gets and sets the Height of the PictureBox that the image should appear in</param>
        /// <param name="ID">Gets and sets the unique String identifier for the switch</param>
        /// <param name="onLeft">Gets and sets the String id of the track connected on the left</param>
        /// <param name="onRight">Gets and sets the String id of the track connected on the right</param>
        /// <param name="onDiverge">Gets and sets the String id of the track connected on the diverging side</param>
        /// <param name="Direction">Gets and sets the String direction of the switch, either up or down</param>
        /// <param name="Orientation">Gets and sets the String orientation of the switch, either forward or back</param>
        /// <param name="StartLeft">Gets and sets the Boolean whether an incoming train can begin at the left 
        /// end of the converging track</param>
        /// <param name="StartRight">Gets and sets the Boolean whether an incoming train can begin at the right
        /// end of the diverging track</param>
        /// <param name="EndLeft">Gets and sets the Boolean whether trains exiting at the left end of this track 
        /// are removed from the simulation</param>
        /// <param name="EndRight">Gets and sets the Boolean whether trains exiting at the right end of this track
        /// are removed from the simulation</param>
        /// <param name="Controllers">Gets and sets the string containing ids of controlling signals delimited with &apos;|&apos;</param>
        public void addSwitch(int X, int Y, double HeightFactor, string ID, string onLeft, string onRight, string onDiverge, string Direction, string Orientation, bool StartLeft, bool StartRight, bool EndLeft, bool EndRight, string Controllers)
        {
            _switches.Add(new Pieces.Switch(X, Y, HeightFactor, ID, onLeft, onRight, onDiverge, Direction, Orientation, StartLeft, StartRight, EndLeft, EndRight, Controllers));
        }

        /// <summary>
        /// Returns an Array of all the Switches in the TrackMap
        /// </summary>
        /// <returns>An Array of Switch objects</returns>
        public Pieces.Switch[] getSwitches()
        {
            return _switches.ToArray();
        }

        /// <summary>
        /// This method should find a switch with a given ID on a given TrackMap
        /// It will throw a SwitchNotFoundException if no Switch with specified ID is found.
        /// </summary>
        /// <param name="ID">Unique string identifier for the desired switch</param>
        /// <returns>A Switch corresponding to the indicated ID</returns>
        public Pieces.Switch getSwitch(string ID)
        {
            foreach (Pieces.Switch S in _switches)
            {
                if (S.ID == ID)
                    return S;
            }
            throw new Pieces.Switch.SwitchNotFoundException();
        }

        /// <summary>
        /// Removes the switch with the specified ID from the TrackMap.
        /// </summary>
        /// <param name="ID">Unique string identifier for the switch to remove</param>
        public void removeSwitch(string ID)
        {
            int i = 0;
            foreach (Pieces.Switch S in _switches)
            {
                if (S.ID == ID)
                    break;
                i++;
            }
            if (i < _switches.Count && _switches[i].ID == ID)
                _switches.RemoveAt(i);
            else
                throw new Pieces.Switch.SwitchNotFoundException("Switch with ID '" + ID + "' was not found.  Reloading the map may help solve this problem.");
        }

        /// <summary>
        /// Returns an indication of whether any switch on the TrackMap has the specified id.
        /// </summary>
        /// <param name="ID">The id for which to search</param>
        /// <returns>Boolean true if a belonging to the TrackMap has the specified id, false if not</returns>
        public bool switchIdExists(string ID)
        {
            foreach (Pieces.Switch S in _switches)
            {
                if (S.ID == ID)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Updates a particular string value.
        /// This method should update switch properties of Type ID, OnDiverge, Orientation, Direction and Controller.
        /// Note, a switch id has other features dependent on which should be updated.
        /// </summary>
        /// <param name="ID">String ID of the switch to update.</param>
        /// <param name="Type">The type of string property being updated</param>
        /// <param name="Value">The value to which to update the property</param>
        public void updateSwitch(string ID, SwitchStringUpdateType Type, string Value)
        {
            switch (Type)
            {
                case SwitchStringUpdateType.NewID:
                    try
                    {
                        renameSwitchLinks(ID, Value);
                        foreach (Pieces.Track T in getTracks())
                        {
                            if (T.OnLeft == ID)
                                T.OnLeft = Value;
                            if (T.OnRight == ID)
                                T.OnRight = Value;

                        }
                        foreach (Pieces.Signal S in getSignals())
                        {
                            if (S.Controls.Contains(ID))
                                S.Controls[S.Controls.ToList().IndexOf(ID)] = Value;
                            if (S.SwitchOption.Keys.Contains(ID))
                            {
                                string option = S.SwitchOption[ID];
                                S.SwitchOption.Remove(ID);
                                S.SwitchOption.Add(Value, option);
                            }
                        }
                        Pieces.Switch sw = getSwitch(ID);
                        sw.ID = Value;
                    }
                    catch (Pieces.Switch.SwitchNotFoundException e)
                    {
                        throw e;
                    }
                    break;
                case SwitchStringUpdateType.OnDiverge:
                    Pieces.Switch switchD = getSwitch(ID);
                    switchD.OnDiverge = Value;
                    break;
                case SwitchStringUpdateType.Orientation:
                    Pieces.Switch switchO = getSwitch(ID);
                    switchO.Orientation = Value;
                    break;
                case SwitchStringUpdateType.Direction:
                    Pieces.Switch switchDir = getSwitch(ID);
                    switchDir.Direction = Value;
                    break;
                case SwitchStringUpdateType.Controller:
                    Pieces.Switch switchC = getSwitch(ID);
                    if (switchC.Controllers == "")
                        switchC.Controllers = Value;
                    else
                        switchC.Controllers = switchC.Controllers + '|' + Value;
                    break;
                case SwitchStringUpdateType.ControllerRemoval:
                    Pieces.Switch switchCR = getSwitch(ID);
                    string[] splitControllers = switchCR.Controllers.Split('|');
                    List<string> listControllers = new List<string>(splitControllers);
                    if (splitControllers.Length > 0)
                    {
                        bool checker = false;
                        foreach (string s in splitControllers)
                        {
                            if (s == Value)
                            {
                                listControllers.Remove(Value);
                                checker = true;
                            }
                        }
                        if (checker)
                        {
                            string newControllers = "";
                            foreach (string s in listControllers)
                            {
                                if (newControllers == "")
                                    newControllers = s;
                                else
                                    newControllers = newControllers + '|' + s;
                            }
                            switchCR.Controllers = newControllers;
                            if (newControllers == "")
                            {
                                switchCR.StartLeft = false;
                                switchCR.StartRight = false;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Updates a particular int value.
        /// This method should update switch properties X and Y.
        /// </summary>
        /// <param name="ID">String ID of the switch to update</param>
        /// <param name="IntUpdateType">The type of int property being updated</param>
        /// <param name="newInt">The int value to update to</param>
        public void updateSwitch(string ID, IntUpdateType IntUpdateType, int newInt)
        {
            try
            {
                Pieces.Switch switchI = getSwitch(ID);
                if (IntUpdateType == IntUpdateType.X)
                    switchI.X = newInt;
                else if (IntUpdateType == IntUpdateType.Y)
                    switchI.Y = newInt;
            }
            catch(Pieces.Switch.SwitchNotFoundException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Updates a particular double value.
        /// This method should update switch property HeightFactor.
        /// </summary>
        /// <param name="ID">String ID of the switch to be updated</param>
        /// <param name="HeightFactor">The number to replace HeightFactor.</param>
        public void updateSwitch(string ID, double HeightFactor)
        {
            try
            {
                Pieces.Switch switchH = getSwitch(ID);
                switchH.HeightFactor = HeightFactor;
            }
            catch (Pieces.Switch.SwitchNotFoundException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Updates a switch's onLeft or onRight variable
        /// </summary>
        /// <param name="ID">String ID of the switch to update</param>
        /// <param name="Direction">The direction of the track we wish to update</param>
        /// <param name="ControlName">The value of the track being pointed to by the Direction</param>
        public void updateSwitch(string ID, Direction Direction, string ControlName)
        {
            try
            {
                Pieces.Switch switchR = getSwitch(ID);
                switch (Direction)
                {
                    case Direction.Left:
                        switchR.OnLeft = ControlName;
                        break;
                    case Direction.Right:
                        switchR.OnRight = ControlName;
                        break;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Updates a boolean value.
        /// This method should update switch properties of Type StartRight, StartLeft, EndRight and EndLeft.
        /// </summary>
        /// <param name="ID">String ID of the switch to update</param>
        /// <param name="Type">The type of bool property being updated</param>
        /// <param name="Value">The boolean value to set the property to.</param>
        public void updateSwitch(string ID, BoolUpdateType Type, bool Value)
        {
            Pieces.Switch switchB = getSwitch(ID);
            switch (Type)
            {
                case BoolUpdateType.StartRight:
                    switchB.StartRight = Value;
                    break;
                case BoolUpdateType.StartLeft:
                    switchB.StartLeft = Value;
                    break;
                case BoolUpdateType.EndRight:
                    switchB.EndRight = Value;
                    break;
                case BoolUpdateType.EndLeft:
                    switchB.EndLeft = Value;
                    break;
            }
        }

        #endregion
    }
}
