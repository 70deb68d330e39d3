/*
 * Event data carrying one Map.Switch; the property stores any value, null included, unchecked.
 */
using System;
namespace MapEngine
{
	public class SwitchEventArgs : EventArgs
	{
		private Map.Switch switchItem;
		public Map.Switch Switch
		{
			get
			{
				return this.switchItem;
			}
			set
			{
				this.switchItem = value;
			}
		}
	}
}
