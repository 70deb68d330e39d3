/*
 * Event data carrying one clicked Map.Signal through a plain get/set property, with no validation.
 */
using System;
namespace MapEngine
{
	public class SignalClickedEventArgs : EventArgs
	{
		private Map.Signal signalClicked;
		public Map.Signal SignalClicked
		{
			get
			{
				return this.signalClicked;
			}
			set
			{
				this.signalClicked = value;
			}
		}
	}
}
