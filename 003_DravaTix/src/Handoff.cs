/*
 * Holds one handoff point's ID and the IDs on its left and right. The constructor sets all three,
 * and the class exposes them only through read-only properties.
 */
using System.Windows.Forms;
using System.Xml.Serialization;

namespace DravaTix
{
    public class Handoff
    {
        private string _id;
        private string _onLeft;
        private string _onRight;

        public Handoff(string ID, string onLeft, string onRight)
        {
            _id = ID;
            _onLeft = onLeft;
            _onRight = onRight;
        }
        public string ID
        {
            get { return _id; }
        }
        public string OnLeft
        {
            get { return _onLeft; }
        }
        public string OnRight
        {
            get { return _onRight; }
        }
    }
}
