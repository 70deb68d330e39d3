/*
 * Event data holding a single Map.Track, set and read without checks.
 */
using System;
namespace MapEngine
{
	public class TrackEventArgs : EventArgs
	{
		private Map.Track track;
		public Map.Track Track
		{
			get
			{
				return this.track;
			}
			set
			{
				this.track = value;
			}
		}
	}
}
