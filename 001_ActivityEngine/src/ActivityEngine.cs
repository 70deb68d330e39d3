/*
 * Keeps a train activity's timetable in memory and moves it to and from an XML file. Create builds
 * an empty activity from any map object that has a Name property. Open rebuilds an activity from
 * the first activity element in a file and the train elements after it, then checks the saved map
 * name against the map it was given. Trains go in through addTrain, which rejects duplicate IDs,
 * so a file with a repeated train id fails to open. saveMap writes the activity attributes and one
 * child element per train, keeping a backup of the old file while it writes.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Collections.Generic;

namespace ActivityEngine
{
    public class ActivityEngine
    {
        /// <summary>
        /// VERSION returns this value; saveMap does not write it and Open does not read it.
        /// </summary>
        private const string _VERSION = "0.0.1";
        private string _activityName;
        private string _mapName;
        private string _startTime;
        private string _endTime;
        private string _speedRatio;
        /// <summary>
        /// Trains stay in the order they were added, which is the order saveMap writes and
        /// getTrains returns.
        /// </summary>
        private List<Train> _trains;

        //private

        //Constructor used by Create and Open
        private ActivityEngine(string ActivityName, string MapName, 
            string StartTime, string EndTime, string Ratio)
        {
            this._activityName = ActivityName;
            this._mapName = MapName;
            this._startTime = StartTime;
            this._endTime = EndTime;
            this._speedRatio = Ratio;
            // Every activity starts with no trains; Open fills the list afterwards through
            // addTrain.
            this._trains = new List<Train>();
        }

        //public

        public string ActivityName
        { get { return _activityName; } set { _activityName = value; } }
        /// <summary>
        /// MapName has no setter, so an activity's map is fixed when it is built, and Open compares
        /// against that value.
        /// </summary>
        public string MapName
        { get { return _mapName; } }
        public string StartTime
        { get { return _startTime; } set { _startTime = value; } }
        public string EndTime
        { get { return _endTime; } set { _endTime = value; } }
        public string Ratio
        {
            get { return _speedRatio; }
            set { _speedRatio = value; }
        }

        //Add a train to the activity timetable
        public void addTrain(string ID, string Arrival, string Departure,
            string ArrivalTime, string Direction)
        {
            // IDs are compared with string ==, which is case-sensitive; two null IDs count as
            // equal, so only one train without an id can be added.
            if (trainExists(ID)) throw new Exception("Train ID already exists.");
            _trains.Add(new Train(ID, Arrival, Departure, ArrivalTime, Direction));
        }

        //Save activity map
        public void saveMap(string filename)
        {
            // Keeps a copy of the existing file as filename + "_" while the new one is written.
            // A copy left by an earlier save that failed is kept, and the partial file is written
            // over.
            if (File.Exists(filename) && !File.Exists(filename + "_")) File.Copy(filename, filename + "_");
            XmlWriter writer = XmlWriter.Create(filename);
            try
            {
                writer.WriteStartElement("activity");
                writer.WriteAttributeString("name", _activityName);
                writer.WriteAttributeString("mapname", _mapName);
                writer.WriteAttributeString("starttime", _startTime);
                writer.WriteAttributeString("endtime", _endTime);
                writer.WriteAttributeString("speed", _speedRatio);
                foreach (Train t in _trains)
                {
                    writer.WriteStartElement("train");
                    writer.WriteAttributeString("id", t.ID);
                    writer.WriteAttributeString("arrival", t.Arrival);
                    writer.WriteAttributeString("departure", t.Departure);
                    writer.WriteAttributeString("arrivaltime", t.ArrivalTime);
                    writer.WriteAttributeString("direction", t.Direction);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            finally
            {
                // Close flushes the written XML. If writing or closing throws, the delete below is
                // skipped and the backup stays.
                writer.Close();
            }
            // File.Delete does nothing when there is no backup, as on the first save to a new file
            // name.
            File.Delete(filename + "_");
        }

        //Get list of trains
        public Train[] getTrains()
        {
            // Changing the returned array does not change the activity, but the Train objects are
            // the same ones, so their setters edit the timetable.
            return _trains.ToArray();
        }

        //Get specific train
        public Train getTrain(string ID)
        {
            foreach (Train t in _trains)
                if (t.ID == ID)
                    return t;
            // Returns null when no train has this ID, so callers must check for it.
            return null;
        }

        //static//

        //Create new activity
        public static ActivityEngine Create(string Name, object Map,
            string StartTime, string EndTime, string Ratio)
        {
            // Only checks that a public property called Name exists. A null Map throws here, and a
            // Name that is not a string fails at the dynamic read below.
            if (Map.GetType().GetProperty("Name") == null)
            {
                throw new Exception("Invalid map object.");
            }
            // dynamic resolves Name at run time, so any type with a readable Name works without a
            // shared base type.
            string mapName = ((dynamic)Map).Name;
            return new ActivityEngine(Name, mapName, 
                StartTime, EndTime, Ratio);
        }

        //Open existing activity map
        public static ActivityEngine Open(string File, object Map)
        {
            ActivityEngine engine = null;
            XmlReader reader = XmlReader.Create(File);
            try
            {
                // After the activity element is found, the inner loop reads to the end of the
                // document. Every later train element at any depth is added to that one activity,
                // including trains under a second activity element.
                while (reader.Read())
                {
                    if (reader.IsStartElement())
                    {
                        if (reader.Name == "activity")
                        {
                            // The indexer gives null for a missing attribute, so missing values
                            // become null fields.
                            engine = new ActivityEngine(reader["name"],
                                reader["mapname"], reader["starttime"],
                                reader["endtime"], reader["speed"]);
                            while (reader.Read())
                            {
                                if (reader.IsStartElement())
                                {
                                    if (reader.Name == "train")
                                    {
                                        engine.addTrain(reader["id"], reader["arrival"],
                                            reader["departure"], reader["arrivaltime"],
                                            reader["direction"]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                reader.Close();
            }
            // If the file has no activity element, engine stays null and is returned without
            // checking Map.
            if (engine != null)
            {
                // The map check runs only after the whole file has been read and every train
                // added.
                if (((dynamic)Map).Name != engine.MapName)
                {
                    throw new Exception("Activity only supports map " + engine.MapName + ".");
                }
            }
            return engine;
        }

        //Show version info
        public static string VERSION()
        {
            return _VERSION;
        }

        //private

        private bool trainExists(string ID)
        {
            // A linear scan on each addTrain. Loading 100 trains makes 0+1+...+99 = 4950
            // comparisons.
            foreach (Train t in _trains)
                if (t.ID == ID)
                    return true;
            return false;
        }

        //classes

        public class Train
        {
            private string _id;
            private string _arrival;
            private string _departure;
            private string _arrivalTime;
            private string _direction;
            /// <summary>
            /// NextArrival, NextMovement and Speed are not set by the constructor and are neither
            /// saved nor loaded, so they start null and do not survive a save and reopen.
            /// </summary>
            private string _nextArrival;
            private string _nextMovement;
            private string _speed;

            //Constructor
            public Train(string ID, string Arrival, string Departure,
                string ArrivalTime, string Direction)
            {
                _id = ID;
                _arrival = Arrival;
                _departure = Departure;
                _arrivalTime = ArrivalTime;
                _direction = Direction;
            }
            //Properties
            public string ID
            { get { return _id; } set { _id = value; } }
            public string Arrival
            { get { return _arrival; } set { _arrival = value; } }
            public string Departure
            { get { return _departure; } set { _departure = value; } }
            public string ArrivalTime
            { get { return _arrivalTime; } set { _arrivalTime = value; } }
            public string Direction
            { get { return _direction; } set { _direction = value; } }
            public string NextArrival
            { get { return _nextArrival; } set { _nextArrival = value; } }
            public string NextMovement
            { get { return _nextMovement; } set { _nextMovement = value; } }
            public string Speed
            { get { return _speed; } set { _speed = value; } }
        }
    }
}
