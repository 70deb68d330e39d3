/*
 * Wraps one boolean flag, Delay, behind a plain property without validation.
 */
namespace DravaTix
{
    public class TrainArrivalAction
    {
        /// <summary>
        /// Starts false until the Delay setter assigns it.
        /// </summary>
        private bool delay;

        public bool Delay
        {
            get { return delay; }
            set { delay = value; }
        }
    }
}
