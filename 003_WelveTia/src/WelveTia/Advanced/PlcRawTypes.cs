using System;
using System.Diagnostics;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Provides extended methods of members of the type <see cref="PlcRawType"/>.
    /// </summary>
    public static class PlcRawTypeExtension
    {
        /// <summary>
        /// Returns the <see cref="Char"/> that corresponds to the specified <see cref="PlcRawType"/>.
        /// </summary>
        public static char GetChar(PlcRawType value)
        {
            // Forwards to PlcRawTypes, so both classes give the same results.
            return PlcRawTypes.GetChar(value);
        }

        /// <summary>
        /// Returns the number of bytes that corresponds to the specified <see cref="PlcRawType"/>.
        /// </summary>
        public static int GetSize(PlcRawType value)
        {
            // Defaults to bytes.
            return GetSize(value, true);
        }

        /// <summary>
        /// Returns the size of the specifies <see cref="PlcRawType"/>.
        /// </summary>
        /// <param name="value">The <see cref="PlcRawType"/> to gets its size.</param>
        /// <param name="inBytes">
        /// If <c>true</c>, the size of the raw type is measured in bytes, otherwise in bits.
        /// </param>
        /// <returns>The size of the raw data type defined by <paramref name="value"/>.</returns>
        public static int GetSize(PlcRawType value, bool inBytes)
        {
            return PlcRawTypes.GetSize(value, inBytes);
        }

        /// <summary>
        /// Returns the <see cref="string"/> that corresponds to the specified <see cref="PlcRawType"/>.
        /// </summary>
        public static string GetString(PlcRawType value)
        {
            return PlcRawTypes.GetString(value);
        }
    }

    /// <summary>
    /// Defines constants and static methods related to the members of the type <see cref="PlcRawType"/>.
    /// </summary>
    public static class PlcRawTypes
    {
        /// <summary>
        /// Each code is one upper-case letter. Only the first character is ever read, so every code
        /// must stay a single distinct letter.
        /// </summary>
        public const string Bit = "X";
        public const string Byte = "B";
        public const string Word = "W";
        public const string DWord = "D";

        /// <summary>
        /// Returns the <see cref="Char"/> that corresponds to the specified <see cref="PlcRawType"/>.
        /// </summary>
        [DebuggerStepThrough]
        public static char GetChar(PlcRawType value)
        {
            switch (value)
            {
                case PlcRawType.Bit: return Bit[0];
                case PlcRawType.Byte: return Byte[0];
                case PlcRawType.Word: return Word[0];
                case PlcRawType.DWord: return DWord[0];
                // Values outside the four members throw ArgumentException.
                default: throw new ArgumentException();
            }
        }

        /// <summary>
        /// Returns the <see cref="PlcRawType"/> that corresponds to the specified <see cref="Char"/>.
        /// </summary>
        [DebuggerStepThrough]
        public static PlcRawType GetRawType(char value)
        {
            // Upper-cased first, so 'w' and 'W' both give Word.
            value = Char.ToUpperInvariant(value);
            if (value == Bit[0])
                return PlcRawType.Bit;

            if (value == Byte[0])
                return PlcRawType.Byte;

            if (value == Word[0])
                return PlcRawType.Word;

            if (value == DWord[0])
                return PlcRawType.DWord;

            // Any other letter throws ArgumentException.
            throw new ArgumentException();
        }

        /// <summary>
        /// Returns the <see cref="PlcRawType"/> that corresponds to the specified <see cref="string"/>.
        /// </summary>
        [DebuggerStepThrough]
        public static PlcRawType GetRawType(string value)
        {
            // Empty input is rejected before value[0] is read.
            ArgumentGuard.ValidateNotEmpty(value, StringResolver.GetString(1596913034));
            // Only the first character counts: "DW" gives DWord, and "Bit" gives Byte, not Bit.
            return GetRawType(value[0]);
        }

        /// <summary>
        /// Returns the number of bytes that corresponds to the specified <see cref="PlcRawType"/>.
        /// </summary>
        [DebuggerStepThrough]
        public static int GetSize(PlcRawType value)
        {
            return GetSize(value, true);
        }

        /// <summary>
        /// Returns the size of the specifies <see cref="PlcRawType"/>.
        /// </summary>
        /// <param name="value">The <see cref="PlcRawType"/> to gets its size.</param>
        /// <param name="inBytes">
        /// If <c>true</c>, the size of the raw type is measured in bytes, otherwise in bits.
        /// </param>
        /// <returns>The size of the raw data type defined by <paramref name="value"/>.</returns>
        [DebuggerStepThrough]
        public static int GetSize(PlcRawType value, bool inBytes)
        {
            switch (value)
            {
                // A bit is 1 in both units, so when measured in bytes it counts as one whole byte.
                case PlcRawType.Bit:
                    return 1;
                case PlcRawType.Byte:
                    // Bit sizes follow from 8 bits per byte: 1, 2 and 4 bytes give 8, 16 and 32.
                    return inBytes == true ? 1 : 8;
                case PlcRawType.Word:
                    return inBytes == true ? 2 : 16;
                case PlcRawType.DWord:
                    return inBytes == true ? 4 : 32;
                default: throw new ArgumentException();
            }
        }

        /// <summary>
        /// Returns the <see cref="string"/> that corresponds to the specified <see cref="PlcRawType"/>.
        /// </summary>
        [DebuggerStepThrough]
        public static string GetString(PlcRawType value)
        {
            // A one-letter string, such as "W" for Word.
            return GetChar(value).ToString();
        }
    }
}
