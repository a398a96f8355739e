/*
 * Maps the five PlcRawType values to single-character codes and back, and reports each type's item
 * size in bits or bytes. The codes are first characters of resource strings. GetTypeCode and
 * ParseTypeCode use the same resource identifiers for the same types, so a code produced by one
 * parses back with the other. GetTypeName and ParseType are the string forms of that round trip.
 * Any type or code outside the five throws ArgumentException.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security.Permissions;
using WelveTia.Advanced;

namespace PlcAccess
{
    internal static class RawTypeHelpers
    {
        /// <summary>
        /// Gets the chart representation of the given raw type.
        /// </summary>
        [DebuggerStepThrough]
        public static char GetTypeCode(WelveTia.Advanced.PlcRawType type)
        {
            // Each code is the first character of a resource string. Each identifier must stay
            // paired with the same type here and in ParseTypeCode, or codes will no longer
            // round-trip.
            if (type == PlcRawType.Bit)
                return StringResources.GetString(-1445219439)[0];
            if (type == WelveTia.Advanced.PlcRawType.Byte)
                return StringResources.GetString(-1445219431)[0];
            if (type == WelveTia.Advanced.PlcRawType.Word)
                return StringResources.GetString(-1445219423)[0];
            if (type == WelveTia.Advanced.PlcRawType.DWord)
                return StringResources.GetString(-1445219415)[0];
            if (type == WelveTia.Advanced.PlcRawType.LWord)
                return StringResources.GetString(-1445219502)[0];

            throw new ArgumentException();
        }

        /// <summary>
        /// Gets the instance of a raw type form the given character.
        /// </summary>
        [DebuggerStepThrough]
        public static PlcRawType ParseTypeCode(char code)
        {
            // Upper-casing the input first lets lower-case codes match, provided the stored codes
            // are upper-case letters.
            code = char.ToUpperInvariant(code);

            if (code == StringResources.GetString(-1445219439)[0])
                return WelveTia.Advanced.PlcRawType.Bit;
            if (code == StringResources.GetString(-1445219431)[0])
                return WelveTia.Advanced.PlcRawType.Byte;
            if (code == StringResources.GetString(-1445219423)[0])
                return WelveTia.Advanced.PlcRawType.Word;
            if (code == StringResources.GetString(-1445219415)[0])
                return WelveTia.Advanced.PlcRawType.DWord;
            if (code == StringResources.GetString(-1445219502)[0])
                return WelveTia.Advanced.PlcRawType.LWord;

            throw new ArgumentException();
        }

        /// <summary>
        /// Gets the instance of a raw type form the given string.
        /// </summary>
        [DebuggerStepThrough]
        public static WelveTia.Advanced.PlcRawType ParseType(string text)
        {
            // The guard runs before text[0] is read. Only the first character decides the type, so
            // any trailing characters are ignored.
            Guard2.EnsureNotEmpty(text, StringResources.GetString(-1445218812));

            return ParseTypeCode(text[0]);
        }

        /// <summary>
        /// Gets the byte size of the given raw type's item.
        /// </summary>
        [DebuggerStepThrough]
        public static int GetByteSize(WelveTia.Advanced.PlcRawType type)
        {
            return GetSize(type, true);
        }

        /// <summary>
        /// Gets the size of the given raw type's item.
        /// </summary>
        [DebuggerStepThrough]
        public static int GetSize(WelveTia.Advanced.PlcRawType type, bool inBytes)
        {
            // Bit returns 1 in both units, so GetByteSize(Bit) reports one byte. The other types
            // scale; for example, Word gives 2 bytes or 16 bits.
            if (type == WelveTia.Advanced.PlcRawType.Bit)
                return 1;
            else if (type == WelveTia.Advanced.PlcRawType.Byte)
                return inBytes ? 1 : 8;
            else if (type == WelveTia.Advanced.PlcRawType.Word)
                return inBytes ? 2 : 16;
            else if (type == WelveTia.Advanced.PlcRawType.DWord)
                return inBytes ? 4 : 32;
            else if (type == WelveTia.Advanced.PlcRawType.LWord)
                return inBytes ? 8 : 64;

            throw new ArgumentException();
        }

        /// <summary>
        /// Gets the string representation of the specific raw type.
        /// </summary>
        [DebuggerStepThrough]
        public static string GetTypeName(WelveTia.Advanced.PlcRawType type)
        {
            // Returns the single code character as a one-character string, which ParseType accepts
            // back.
            return GetTypeCode(type).ToString();
        }
    }
}
