/*
 * Empty base class of HexLine, with no state and only a parameterless constructor.
 */
namespace CommBrake

{
    public class HexLineParser
    {
        public HexLineParser()
        {
        }
    }
}
