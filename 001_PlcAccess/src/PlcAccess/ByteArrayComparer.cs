using System.Collections.Generic;

namespace PlcAccess
{
    /// <summary>
    /// The small sequence helpers the licence engine and HashCollector call.
    /// </summary>
    internal static class ByteArrayComparer
    {
        /// <summary>
        /// The first item, or null when there is none (the engine's active tag, as the core's
        /// LicenseContext takes its first record).
        /// </summary>
        public static T Q<T>(IEnumerable<T> items) where T : class
        {
            foreach (T item in items)
            {
                return item;
            }
            return null;
        }

        /// <summary>
        /// True when both arrays hold the same bytes in the same order.
        /// </summary>
        public static bool Q(byte[] left, byte[] right)
        {
            if (left.Length != right.Length)
            {
                return false;
            }
            for (int i = 0; i < left.Length; i++)
            {
                if (left[i] != right[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
