/*
 * Pairs a marker with a time position and tells whether a given time has reached that position.
 */
namespace DevelopCommBrake
{
    /// <summary>
    /// markiert eine Position eines Stop-Markers
    /// </summary>
    class MarkEntry
    {
        public RuderMarker marker;
        public int timePos;
        /// <summary>
        /// An entry made here stays invalid, so reached always returns false for it.
        /// </summary>
        public MarkEntry()
        {
            valid = false;
        }
        public MarkEntry(RuderMarker marker, int timePos)
        {
            valid = true;
            this.marker = marker;
            this.timePos = timePos;
        }
        private bool valid;
        public bool reached(int timepos)
        {
            if (valid)
            {
                return timepos >= timePos;
            }
            return false;
        }
    }
}
