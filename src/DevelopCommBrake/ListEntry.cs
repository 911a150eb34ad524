/*
 * Pairs a display text, which ToString returns so any string conversion of the entry shows it,
 * with an int bitmask.
 */
namespace DevelopCommBrake
{
    class ListEntry
    {
        string itemDescription;
        public int graphBitmask;

        public ListEntry(string itemDescription, int graphBitmask)
        {
            this.itemDescription = itemDescription;
            this.graphBitmask = graphBitmask;
        }

        public override string ToString()
        {
            return itemDescription;
        }
    }
}
