/*
 * Holds one signal's ID, facing direction, controlled IDs and switch-option map, plus a Stop/Clear
 * state that starts at Stop and can be changed. SignalNotFoundException is a plain exception type
 * that carries only a message.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace DravaTix
{
    public class Signal
    {
        private string _id;
        private Direction _sigDirection;

        public enum Direction { Left, Right }
        public enum State { Stop, Clear }

        string[] _controls;

        private Dictionary<string, string> _switchOptions;

        private State _state;

        public class SignalNotFoundException : Exception
        {
            public SignalNotFoundException()
                : base() { }
            public SignalNotFoundException(string message)
                : base(message) { }
        }


        /// <summary>
        /// The constructor keeps the given array and dictionary as they are, so later changes the
        /// caller makes to them show through Controls and SwitchOptions.
        /// </summary>
        public Signal(string ID, Direction SignalDirection, string[] controls, Dictionary<string, string> SwitchOptions)
        {
            _id = ID;
            _sigDirection = SignalDirection;
            _controls = controls;
            _state = State.Stop;
            _switchOptions = SwitchOptions;
        }

        public string ID
        {
            get { return _id; }
        }

        public Direction SignalDirection
        {
            get { return _sigDirection; }
        }

        public string[] Controls
        {
            get { return _controls; }
        }

        public Dictionary<string, string> SwitchOptions
        {
            get { return _switchOptions; }
            // Assigning a new map swaps the stored reference, and no other member of the class
            // reads it.
            set { _switchOptions = value; }
        }

        public State SignalState
        {
            get { return _state; }
            set { _state = value; }
        }

    }
}
