/*
 * Moved from 11427210-e27f-4525-83f7-2031864bff45_NewFilesFromRoslyn_30Oct2025.cs: the enum helper.
 */
using System;

namespace PlcAccess
{
    internal static class EnumExtensions
    {
        /// <summary>
        /// Returns the name of the enum member for this value. Enum.GetName returns null when the
        /// value matches no defined member, such as a combination of flags.
        /// </summary>
        public static string GetEnumName(this Enum value)
        {
            Guard2.EnsureNotNull(value, StringResources.GetString(-1445218812), false);
            return Enum.GetName(value.GetType(), value);
        }
    }
}
