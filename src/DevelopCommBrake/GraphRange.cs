/*
 * Holds a start and end index with -1 meaning unset, plus event data for a selected offset and
 * count.
 */
using System;
using System.Linq;

namespace DevelopCommBrake
{
    public class GraphRange
    {
        public int start;
        public int end;

        public GraphRange()
        {
            start = -1;
            end = -1;
        }

        /// <summary>
        /// Copies with the bounds in order, and a bound of -1 takes the other's value, so (7, -1)
        /// gives 7..7 and (9, 3) gives 3..9.
        /// </summary>
        public GraphRange(GraphRange graphSelection)
        {
            start = Math.Min(graphSelection.start, graphSelection.end);
            end = Math.Max(graphSelection.start, graphSelection.end);
            if(start == -1)
            {
                start = end;
            }
        }

        public override string ToString()
        {
            return string.Format("start={0} end={1}",start, end);
        }
    }

    public class EventArgsSelected : EventArgs
    {
        public int SelectedOffset;
        public int SelectedCount;

        public EventArgsSelected(int offset, int count)
        {
            SelectedOffset = offset;
            SelectedCount  = count;
        }
    }
}
