/*
 * Holds one shared static value, One, equal to 1.
 */
namespace PlcAccess
{
    internal sealed class Defaults
    {
        public static readonly int One = 1;
    }
}
