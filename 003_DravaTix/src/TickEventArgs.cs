using System;

namespace DravaTix
{
    /// <summary>
    /// Custom EventArgs that provides a specified DateTime Attribute
    /// </summary>
    public class TickEventArgs : EventArgs
    {
        /// <summary>
        /// Defaults to DateTime.MinValue until a sender sets CurrentTime.
        /// </summary>
        private DateTime _currentTime;
        public DateTime CurrentTime
        {
            get { return _currentTime; }
            set { _currentTime = value; }
        }
    }
}
