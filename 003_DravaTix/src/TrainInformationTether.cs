/*
 * Mirrors a Train's state as display strings. Each time the train raises SpeedUpdated, it
 * refreshes the strings and then raises its own Update event so listeners can read the new values.
 * The constructor subscribes to the train, so only updates raised after construction are seen, and
 * the train's event holds a reference to this object.
 */
using System;

namespace DravaTix
{
    public class TrainInformationTether
    {
        private Train TetheredTrain;
        //Attempt at Event Delegation
        public event EventHandler Update;
        private string _trainID;
        private string _arrivedFrom;
        private string _destination;
        private string _location;
        private string _speed;

        public string TrainID
        {
            get { return _trainID; }
            set { _trainID = value; }
        }

        public string ArrivedFrom
        {
            get { return _arrivedFrom; }
            set { _arrivedFrom = value; }
        }

        public string Destination
        {
            get { return _destination; }
            set { _destination = value; }
        }

        public string Location
        {
            get { return _location; }
            set { _location = value; }
        }

        public string Speed
        {
            get { return _speed; }
            set { _speed = value; }
        }

        public TrainInformationTether(Train theTrain)
        {
            TrainID = theTrain.ID;
            TetheredTrain = theTrain;
            theTrain.SpeedUpdated += new EventHandler(MethodSpeedUpdated);
        }

        //Attempt At Event Delegation
        private void MethodSpeedUpdated(object sender, EventArgs e)
        {
            // A NextMovement equal to default(DateTime), which is DateTime.MinValue, sets each
            // field to a fixed word instead of copying train data.
            if (TetheredTrain.NextMovement == new DateTime())
            {
                ArrivedFrom = "Train";
                Destination = "Has";
                Location = "Left";
                Speed = "Property";
            }
            else
            {
                ArrivedFrom = TetheredTrain.Arrival;
                Destination = TetheredTrain.Departure;
                Location = TetheredTrain.CurrentLocation;
                Speed = TetheredTrain.Speed;
            }
            // The null check skips raising Update when no handler is attached.
            if (Update != null)
                Update(this, new EventArgs());
        }
    }
}
