/*
 * Holds a track layout of tracks, signals, handoffs and switches, kept in four private lists.
 * LoadMap parses an XML file into these lists. placeControls then builds one WinForms control per
 * piece inside a holder control, stores the piece in that control's Tag, and wires mouse events
 * that the Map re-raises as typed events carrying the piece. Tracks and switches raise Updated
 * whenever their status or train is set. Map forwards those as TrackUpdated and SwitchUpdated only
 * after placeControls has subscribed to them. The ID lookups scan a list in order and return null
 * on no match.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;

namespace MapEngine
{
	public class Map
	{
		/// <summary>
		/// A straight piece drawn as a thin bar at pixel position X,Y in the holder and Width
		/// pixels long. OnLeft and OnRight hold neighbour IDs as strings, and TrackStatus and
		/// TrainID are the only members that can change after construction.
		/// </summary>
		public class Track
		{
			public class TrackNotFoundException : Exception
			{
				public TrackNotFoundException() : base() { }

				public TrackNotFoundException(string message) : base(message) { }
			}

			public enum Status
			{
				Unoccupied = 0,
				Occupied = 1,
				Cleared = 2
			}

			/// <summary>
			/// Raised with null EventArgs by the TrackStatus and TrainID setters. Map subscribes
			/// track_Updated to it inside placeControls.
			/// </summary>
			public event EventHandler Updated;

			private int _x;
			public int X { get { return _x; } }

			private int _y;
			public int Y { get { return _y; } }

			private int _width;
			public int Width { get { return _width; } }

			private string _id;
			public string ID { get { return _id; } }

			private string _onLeft;
			public string OnLeft { get { return _onLeft; } }

			private string _onRight;
			public string OnRight { get { return _onRight; } }

			private bool _startLeft;
			public bool StartLeft { get { return _startLeft; } }

			private bool _startRight;
			public bool StartRight { get { return _startRight; } }

			private bool _endLeft;
			public bool EndLeft { get { return _endLeft; } }

			private bool _endRight;
			public bool EndRight { get { return _endRight; } }

			private string _controller;
			public string Controller { get { return _controller; } }

			private Status _status;
			public Status TrackStatus
			{
				get { return _status; }
				// Updated is raised after the new value is stored, so a handler reading
				// TrackStatus sees the new status. It is also raised when the value assigned
				// equals the current one.
				set 
				{
					_status = value;
                    if (Updated != null)
                        Updated(this, null);
				}
			}

			private string _trainID;
			public string TrainID
			{
				get { return _trainID; }
				// As with TrackStatus, Updated fires after _trainID changes, so handlers read the
				// new train.
				set 
				{
					_trainID = value; 
                    if (Updated != null)
                        Updated(this, null);
				}
			}

			/// <summary>
			/// Leaves all four start and end flags false and the controller null. TrackStatus
			/// starts as Unoccupied (the enum's 0) and TrainID starts as null.
			/// </summary>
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

			/// <summary>
			/// The flag parameters come in the order endRight, endLeft, startRight, startLeft, not
			/// the order the properties are declared in. LoadMap passes the XML attributes in this
			/// same order, so reordering here would silently swap flags.
			/// </summary>
			public Track(int X, int Y, int Width, string ID, string onLeft,
				string onRight, bool endRight, bool endLeft, bool startRight,
				bool startLeft, string Controller)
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
		}

		/// <summary>
		/// A signal at a fixed position facing Left or Right. Setting SignalState or SwitchOptions
		/// raises no event, so the UI learns of changes only if the caller tells it.
		/// </summary>
		public class Signal
		{
			public class SignalNotFoundException : Exception
			{
				public SignalNotFoundException() : base() { }

				public SignalNotFoundException(string message) : base(message) { }
			}

			public enum Direction
			{
				Left = 0,
				Right = 1
			}

			public enum State
			{
				Stop = 0,
				Clear = 1
			}

			private string _id;
			public string ID { get { return _id; } }

			private int _x;
			public int X { get { return _x; } }

			private int _y;
			public int Y { get { return _y; } }

			private Direction _sigDirection;
			public Direction SignalDirection { get { return _sigDirection; } }

			private string[] _controls;
			public string[] Controls { get { return _controls; } }

			private Dictionary<string, string> _switchOptions;
			public Dictionary<string, string> SwitchOptions
			{
				get { return _switchOptions; }
				set { _switchOptions = value; }
			}

			private State _state;
			public State SignalState
			{
				get { return _state; }
				set { _state = value; }
			}

			/// <summary>
			/// Stores the given array and dictionary references themselves, so later changes the
			/// caller makes show through Controls and SwitchOptions. Every signal starts at Stop.
			/// </summary>
			public Signal(string ID, int X, int Y, Direction SignalDirection, string[] controls, Dictionary<string, string> SwitchOptions)
			{
				_id = ID;
				_x = X;
				_y = Y;
				_sigDirection = SignalDirection;
				_controls = controls;
				_state = State.Stop;
				_switchOptions = SwitchOptions;
			}
		}

		/// <summary>
		/// A named boundary point with optional neighbour IDs. placeControls shows it as a text
		/// label with no event wiring.
		/// </summary>
		public class Handoff
		{
			private string _id;
			public string ID { get { return _id; } }

			private int _x;
			public int X { get { return _x; } }

			private int _y;
			public int Y { get { return _y; } }

			private string _onLeft;
			public string OnLeft { get { return _onLeft; } }

			private string _onRight;
			public string OnRight { get { return _onRight; } }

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
		}

		/// <summary>
		/// A turnout with a straight pair of neighbours and a diverging one. Direction and
		/// Orientation are plain strings that placeControls compares case-sensitively with "Left"
		/// and "Up". HeightFactor scales the drawn height.
		/// </summary>
		public class Switch
		{
			public class SwitchNotFoundException : Exception
			{
				public SwitchNotFoundException() : base() { }

				public SwitchNotFoundException(string message) : base(message) { }
			}

			public enum Status
			{
				Unoccupied = 0,
				Occupied = 1,
				Cleared = 2
			}

			/// <summary>
			/// Raised with null EventArgs by the TrackStatus and TrainID setters. IsDiverging
			/// changes raise nothing.
			/// </summary>
			public event EventHandler Updated;

			private int _x;
			public int X { get { return _x; } }

			private int _y;
			public int Y { get { return _y; } }

			private double _height;
			public double HeightFactor { get { return _height; } }

			private string _id;
			public string ID { get { return _id; } }

			private string _onLeft;
			public string OnLeft { get { return _onLeft; } }

			private string _onRight;
			public string OnRight { get { return _onRight; } }

			private string _onDiverge;
			public string OnDiverge { get { return _onDiverge; } }

			private string _direction;
			public string Direction { get { return _direction; } }

			private string _orientation;
			public string Orientation { get { return _orientation; } }

			private bool _endRight;
			public bool EndRight { get { return _endRight; } }

			private bool _endLeft;
			public bool EndLeft { get { return _endLeft; } }

			private bool _startLeft;
			public bool StartLeft { get { return _startLeft; } }

			private bool _startRight;
			public bool StartRight { get { return _startRight; } }

			private string _controllers;
			public string Controllers { get { return _controllers; } }

			private Status _status;
			public Status TrackStatus
			{
				get { return _status; }
				// Updated is raised after _status is assigned, so SwitchUpdated handlers read the
				// new status. It also fires on every assignment, changed or not.
				set 
				{
					_status = value;

                    if (Updated != null)
                        Updated(this, null);
				}
			}

			private string _trainID;
			public string TrainID
			{
				get { return _trainID; }
				// Handlers run after the new train ID is stored, so TrainID holds the new value
				// inside them.
				set 
				{
					_trainID = value; 

                    if (Updated != null)
                        Updated(this, null);
				}
			}

			private bool _isDiverging;
			public bool IsDiverging
			{
				get { return _isDiverging; }
				set { _isDiverging = value; }
			}

			public Switch(int X, int Y, double HeightFactor, string ID,
				string onLeft, string onRight, string onDiverge,
				string Direction, string Orientation, bool StartLeft,
				bool StartRight, bool EndLeft, bool EndRight, string Controllers)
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
				_isDiverging = false;
			}
		}
		/// <summary>
		/// Images that placeControls assigns to the controls. Whatever Image objects are set here
		/// are shared by every control that uses them.
		/// </summary>
		public class MapImages
		{
			public Image trackUnoccupied;
			public Image trackOccupied;
			public Image trackCleared;
			public Image signalLeft;
			public Image signalRight;
			public Image switchUpLeft;
			public Image switchUpRight;
			public Image switchDownLeft;
			public Image switchDownRight;
		}

		private const string _VERSION = "0.1.0";

		/// <summary>
		/// Each of these is raised from a control handler, with the PictureBox as sender and the
		/// piece taken from its Tag.
		/// </summary>
		public event EventHandler<SignalClickedEventArgs> SignalClicked;
		public event EventHandler<TrackEventArgs> TrackHovered;
		public event EventHandler<TrackEventArgs> TrackDoubleClicked;
		public event EventHandler<SwitchEventArgs> SwitchHovered;
		public event EventHandler<SwitchEventArgs> SwitchClicked;
		public event EventHandler<SwitchEventArgs> SwitchDoubleClicked;

		private string _name;
		public string Name { get { return _name; } }

		private string _trackImage;
		public string TrackImagePath { get { return _trackImage; } }

		private int _height;
		public int Height { get { return _height; } }

		private int _width;
		public int Width { get { return _width; } }

		private List<Track> _tracks;
		private List<Signal> _signals;
		private List<Handoff> _handoffs;
		private List<Switch> _switches;

		/// <summary>
		/// The sender is a signal PictureBox whose Tag placeControls set to the Signal. A control
		/// with any other Tag would make the cast throw.
		/// </summary>
		private void newSignal_Click(object sender, EventArgs e)
		{
			if (SignalClicked != null)
			{
				// call event handler
				SignalClickedEventArgs args = new SignalClickedEventArgs();
				args.SignalClicked = (Signal)((Control)sender).Tag;
				if (SignalClicked != null)
					SignalClicked(sender, args);
			}
		}

		private void newTrack_MouseHover(object sender, EventArgs e)
		{
			TrackEventArgs args = new TrackEventArgs();
			args.Track = (Track)((Control)sender).Tag;
			if (TrackHovered != null)
				TrackHovered(sender, args);
		}

		private void newTrack_DoubleClick(object sender, EventArgs e)
		{
			TrackEventArgs args = new TrackEventArgs();
			args.Track = (Track)((Control)sender).Tag;
			if (TrackDoubleClicked != null)
				TrackDoubleClicked(sender, args);
		}

		/// <summary>
		/// Unlike the mouse handlers, the sender here is the Track itself, because the Track raises
		/// Updated and not a control.
		/// </summary>
		private void track_Updated(object sender, EventArgs e)
		{
			TrackEventArgs args = new TrackEventArgs();
			args.Track = (Track)sender;
			if (TrackUpdated != null)
				TrackUpdated(sender, args);
		}

		/// <summary>
		/// Fires only for tracks placed by placeControls, since that is where the Track.Updated
		/// subscription is made.
		/// </summary>
		public event EventHandler<TrackEventArgs> TrackUpdated;
		public event EventHandler<SwitchEventArgs> SwitchUpdated;

		private void newSwitch_MouseHover(object sender, EventArgs e)
		{
			SwitchEventArgs args = new SwitchEventArgs();
			args.Switch = (Switch)((Control)sender).Tag;
			if (SwitchHovered != null)
				SwitchHovered(sender, args);
		}

		private void newSwitch_Click(object sender, EventArgs e)
		{
			SwitchEventArgs args = new SwitchEventArgs();
			args.Switch = (Switch)((Control)sender).Tag;
			if (SwitchClicked != null)
				SwitchClicked(sender, args);
		}

		private void newSwitch_DoubleClick(object sender, EventArgs e)
		{
			SwitchEventArgs args = new SwitchEventArgs();
			args.Switch = (Switch)((Control)sender).Tag;
			if (SwitchDoubleClicked != null)
				SwitchDoubleClicked(sender, args);
		}

		/// <summary>
		/// The sender is the Switch that raised Updated. It is passed on unchanged, with the same
		/// Switch in the args.
		/// </summary>
		private void Switch_Updated(object sender, EventArgs e)
		{
			SwitchEventArgs args = new SwitchEventArgs();
			args.Switch = (Switch)sender;
			if (SwitchUpdated != null)
				SwitchUpdated(sender, args);
		}

		/// <summary>
		/// Starts with empty piece lists. LoadMap fills them through the private fields, since no
		/// public add method exists.
		/// </summary>
		public Map(string Name, int Height, int Width)
		{
			_name = Name;
			_height = Height;
			_width = Width;
			_tracks = new List<Track>();
			_signals = new List<Signal>();
			_handoffs = new List<Handoff>();
			_switches = new List<Switch>();
		}

		public static string VERSION()
		{
			return _VERSION;
		}

		/// <summary>
		/// Returns null if the file has no map element. Each loop stops only when Read returns
		/// false at the end of the document, so only the first map element is used. Every element
		/// named track, signal, handoff or switch anywhere after the first pieces start tag becomes
		/// a piece, even one outside pieces. An XML or parse exception leaves no Map returned.
		/// </summary>
		public static Map LoadMap(string filePath)
		{
			XmlReader reader = XmlReader.Create(filePath);
			Map m = null;

			try
			{
				while(reader.Read())
				{
					if(reader.IsStartElement() && reader.Name == "map")
					{
						// Missing height or width makes int.Parse throw ArgumentNullException.
						m = new Map(reader["id"], int.Parse(reader["height"]), int.Parse(reader["width"]));
						while(reader.Read())
						{
							if(reader.IsStartElement() && reader.Name == "pieces")
							{
								while(reader.Read())
								{
									if(reader.IsStartElement())
									{
										switch(reader.Name)
										{
											case "track":
												// A missing numeric or boolean attribute throws,
												// because int.Parse and bool.Parse reject null.
												// bool.Parse accepts "true" or "false" in any letter
												// case.
												m._tracks.Add(new Track(int.Parse(reader["x"]), int.Parse(reader["y"]), int.Parse(reader["width"]), reader["id"], reader["onLeft"], reader["onRight"], bool.Parse(reader["endRight"]), bool.Parse(reader["endLeft"]), bool.Parse(reader["startRight"]), bool.Parse(reader["startLeft"]), reader["controller"]));
												break;
											case "signal":
												// A missing controls attribute throws
												// NullReferenceException. "S1,S2" gives two entries,
												// while an empty string gives one empty entry.
												string[] controls = reader["controls"].Split(',');
												Dictionary<string, string> dict = new Dictionary<string, string>();
												string switchOptions = reader["switchOptions"];

												// An empty or missing switchOptions means no options.
												// Otherwise the format is "key,value|key,value". A
												// repeated key makes Dictionary.Add throw, and an entry
												// without a comma throws on s[1].
												if(!string.IsNullOrEmpty(switchOptions))
												{
													string[] switches = switchOptions.Split('|');
													foreach(string sw in switches)
													{
														// For example, "A,N|B,R" yields A→N and B→R. "A,N,X"
														// yields A→N, because fields after the second are
														// ignored.
														string[] s = sw.Split(',');
														dict.Add(s[0], s[1]);
													}
												}

												//signals start out at stop by default
												m._signals.Add(new Signal(reader["id"], int.Parse(reader["x"]), int.Parse(reader["y"]), (Signal.Direction)Enum.Parse(typeof(Signal.Direction), reader["direction"]), controls, dict));
												break;
											case "handoff":
												m._handoffs.Add(new Handoff(reader["id"], int.Parse(reader["x"]), int.Parse(reader["y"]), reader["onLeft"], reader["onRight"]));
												break;
											case "switch":
												m._switches.Add(new Switch(Convert.ToInt32(reader["x"]), Convert.ToInt32(reader["y"]), Convert.ToDouble(reader["heightfactor"]), reader["id"], reader["onLeft"], reader["onRight"], reader["onDiverge"],
													reader["direction"], reader["orientation"], Convert.ToBoolean(reader["startLeft"]), Convert.ToBoolean(reader["startRight"]), Convert.ToBoolean(reader["endLeft"]), Convert.ToBoolean(reader["endRight"]), reader["controllers"]));
												break;
										}
									}
								}
							}
						}
					}
				}
			}
			// The reader is closed whether parsing completes or throws.
			finally
			{
				reader.Close();
			}
			return m;
		}

		/// <summary>
		/// Clears the holder first, then adds controls in the order tracks, signals, handoffs,
		/// switches. Because Controls.Add puts later controls behind earlier ones in z-order,
		/// tracks overlap everything else. Each call subscribes again to every Track and Switch
		/// Updated event.
		/// </summary>
		public void placeControls(Control holder, MapImages images)
		{
			holder.Controls.Clear();
			
			foreach(Track t in _tracks)
			{
				PictureBox track = new PictureBox();
				track.Location = new Point(t.X, t.Y);
				track.Name = t.ID;
				// Every track starts with the unoccupied image whatever its TrackStatus is.
				// Nothing here swaps the image later, so a TrackUpdated handler must do it.
				track.Image = images.trackUnoccupied;
				// The bar is 4 pixels high and the image is stretched to the track's Width.
				track.Size = new Size(t.Width, 4);
				track.SizeMode = PictureBoxSizeMode.StretchImage;
				t.Updated += track_Updated;
				track.Tag = t;
				track.MouseHover += new EventHandler(newTrack_MouseHover);
				track.DoubleClick += new EventHandler(newTrack_DoubleClick);
				holder.Controls.Add(track);
			}

			foreach(Signal sig in _signals)
			{
				PictureBox signal = new PictureBox();
				signal.Location = new Point(sig.X, sig.Y);
				signal.Name = sig.ID;
				//change image to correct orientation
				if(sig.SignalDirection == Signal.Direction.Right)
				{
					signal.Image = images.signalRight;
				}
				else if(sig.SignalDirection == Signal.Direction.Left)
				{
					signal.Image = images.signalLeft;
				}
				signal.Size = new Size(12, 8);
				signal.SizeMode = PictureBoxSizeMode.StretchImage;
				signal.Tag = sig;
				signal.Click += new EventHandler(newSignal_Click);
				holder.Controls.Add(signal);
			}

			foreach(Handoff ho in _handoffs)
			{
				Label label = new Label();
				label.Location = new Point(ho.X, ho.Y);
				label.Name = ho.ID;
				label.Tag = ho;
				label.AutoSize = true;
				label.Text = ho.ID;
				label.ForeColor = Color.RoyalBlue;
				label.Font = new Font(FontFamily.GenericSansSerif, 8);
				holder.Controls.Add(label);
			}

			foreach(Switch sw in _switches)
			{
				PictureBox _switch = new PictureBox();
				_switch.Location = new Point(sw.X, sw.Y);
				_switch.Name = sw.ID;

				//change image to correct orientation
				if(sw.Direction == "Left")
				{
					if(sw.Orientation == "Up")
						_switch.Image = images.switchUpLeft;
					else
						_switch.Image = images.switchDownLeft;
				}
				else
				{
					if(sw.Orientation == "Up")
						_switch.Image = images.switchUpRight;
					else
						_switch.Image = images.switchDownRight;
				}
				
				// Width is fixed at 32 and height is 16 × HeightFactor rounded up. For example,
				// 1.5 gives 24 and 1.3 gives 20.8, which rounds up to 21.
				_switch.Size = new Size(32, Convert.ToInt32(Math.Ceiling(16 * sw.HeightFactor)));
				_switch.SizeMode = PictureBoxSizeMode.StretchImage;
				sw.Updated += Switch_Updated;
				_switch.Tag = sw;
				_switch.MouseHover += new EventHandler(newSwitch_MouseHover);
				_switch.Click += new EventHandler(newSwitch_Click);
				_switch.DoubleClick += new EventHandler(newSwitch_DoubleClick);
				holder.Controls.Add(_switch);
			}
		}

		/// <summary>
		/// Returns a new array, so reordering it leaves the map's list untouched. The Track objects
		/// inside are the same instances, though.
		/// </summary>
		public Track[] getTracks()
		{
			return this._tracks.ToArray();
		}

		/// <summary>
		/// Returns the first track whose ID matches exactly, or null. It never throws for a missing
		/// ID.
		/// </summary>
		public Track getTrack(string ID)
		{
			foreach(Track t in this._tracks)
			{
				if(t.ID == ID)
					return t;
			}
			return null;
		}

		/// <summary>
		/// Despite the singular name, this overload returns all switches as a new array.
		/// </summary>
		public Switch[] getSwitch()
		{
			return this._switches.ToArray();
		}

		/// <summary>
		/// Returns the first exact ID match, or null when none exists.
		/// </summary>
		public Switch getSwitch(string ID)
		{
			foreach(Switch s in this._switches)
			{
				if(s.ID == ID)
					return s;
			}
			return null;
		}

		public Signal[] getSignals()
		{
			return this._signals.ToArray();
		}

		/// <summary>
		/// Returns the first signal with a matching ID, or null. Callers must check for null before
		/// reading SignalState.
		/// </summary>
		public Signal getSignal(string ID)
		{
			foreach(Signal s in this._signals)
			{
				if(s.ID == ID)
					return s;
			}
			return null;
		}

		public Handoff[] getHandoffs()
		{
			return this._handoffs.ToArray();
		}

	}
}
