/*
 * Marks a value as deliberately unused.
 */
namespace PlcAccess
{
    internal static class Guard
    {
        /// <summary>
        /// Accepts a value and does nothing with it.
        /// </summary>
        internal static void Ignore(object value)
        {
        }
    }
}
