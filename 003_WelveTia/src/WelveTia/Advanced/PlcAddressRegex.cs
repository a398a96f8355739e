/*
 * PlcAddressRegex is a Regex whose pattern is built once, at construction, from a
 * PlcOperandStandard. BuildPattern picks one of two operand lists by standard, joins its fragments
 * with the public static pattern pieces, and hands the result with CreateRegexOptions to the base
 * constructor. The chosen standard is kept only for the Standard property.
 */
using System;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;
namespace WelveTia.Advanced
{
    [Serializable()]
    sealed class PlcAddressRegex : Regex
    {
        /// <summary>
        /// Read only through Standard; the pattern built from it already lives in the base Regex,
        /// so changing this field would not change matching.
        /// </summary>
        private PlcOperandStandard standard;

        /// <summary>
        /// Base constructor arguments are evaluated before this instance exists, which is why
        /// BuildPattern and CreateRegexOptions must be static.
        /// </summary>
        public PlcAddressRegex(PlcOperandStandard standard) : base(BuildPattern(standard), CreateRegexOptions())
        {
            this.standard = standard;
        }

        /// <summary>
        /// Deserialization path: the base Regex restores its own pattern and options from the
        /// serialized data.
        /// </summary>
        private PlcAddressRegex(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Public static fragments, also spliced into both patterns by BuildPattern; static
        /// initializers run before those reads, so they are set for the first instance.
        /// </summary>
        public static readonly string RegexIndex = A.f.hd(2700);

        public static readonly string RegexIndexFromByte = A.f.hd(2719);

        public static readonly string RegexIn = A.f.hd(498);

        public static readonly string RegexInOut = A.f.hd(525);

        public static readonly string RegexIndexBitPos = A.f.hd(2740);

        public PlcOperandStandard Standard
        {
            get
            {
                return this.standard;
            }
        }

        /// <summary>
        /// The options value comes from an integer cast to RegexOptions.
        /// </summary>
        private static RegexOptions CreateRegexOptions()
        {
            return (RegexOptions)A.d.hb(5244);
        }

        /// <summary>
        /// Only Welrator gets its own operand list; every other standard, including values added
        /// later, falls through to the second branch.
        /// </summary>
        private static string BuildPattern(PlcOperandStandard standard)
        {
            if (standard == PlcOperandStandard.Welrator)
            {
                // Fragments are joined with no separators, so the array order is the pattern
                // order; RegexIn is used once and RegexInOut twice.
                string[] welratorParts = new string[]
                {
                    A.f.hd(2910),
                    PlcAddressRegex.RegexIn,
                    A.f.hd(2951),
                    PlcAddressRegex.RegexInOut,
                    A.f.hd(3000),
                    PlcAddressRegex.RegexInOut,
                    A.f.hd(372),
                    A.aa.rp(A.f.hd(377), new object[]
                    {
                        A.f.hd(440),
                        A.f.hd(380),
                        A.f.hd(443),
                        A.f.hd(446),
                        A.f.hd(449),
                        A.f.hd(452),
                        A.f.hd(455),
                        A.f.hd(460),
                        A.f.hd(465)
                    }),
                    A.f.hd(3019),
                    PlcAddressRegex.RegexIndexBitPos,
                    A.f.hd(372),
                    A.aa.rp(A.f.hd(377), new object[]
                    {
                        A.f.hd(3044),
                        A.f.hd(3047),
                        A.f.hd(3050),
                        A.f.hd(1221)
                    }),
                    A.f.hd(3053),
                    PlcAddressRegex.RegexIndexFromByte,
                    A.f.hd(3078),
                    PlcAddressRegex.RegexIndex,
                    A.f.hd(3105)
                };
                // string.Concat treats a null element as empty, so a null fragment silently drops
                // that piece rather than throwing.
                return string.Concat(welratorParts);
            }
            // This list differs from the Welrator list only in some entries of the first formatted
            // operand group; the bit position, special module, byte and index parts are identical
            // in both branches.
            string[] otherParts = new string[]
            {
                A.f.hd(2910),
                PlcAddressRegex.RegexIn,
                A.f.hd(2951),
                PlcAddressRegex.RegexInOut,
                A.f.hd(3000),
                PlcAddressRegex.RegexInOut,
                A.f.hd(372),
                A.aa.rp(A.f.hd(377), new object[]
                {
                    A.f.hd(479),
                    A.f.hd(380),
                    A.f.hd(443),
                    A.f.hd(482),
                    A.f.hd(449),
                    A.f.hd(485),
                    A.f.hd(488),
                    A.f.hd(493),
                    A.f.hd(465)
                }),
                A.f.hd(3019),
                PlcAddressRegex.RegexIndexBitPos,
                A.f.hd(372),
                A.aa.rp(A.f.hd(377), new object[]
                {
                    A.f.hd(3044),
                    A.f.hd(3047),
                    A.f.hd(3050),
                    A.f.hd(1221)
                }),
                A.f.hd(3053),
                PlcAddressRegex.RegexIndexFromByte,
                A.f.hd(3078),
                PlcAddressRegex.RegexIndex,
                A.f.hd(3105)
            };
            // Same concatenation as the Welrator branch; any edit to the shared parts must be made
            // in both arrays to keep the two patterns aligned.
            return string.Concat(otherParts);
        }
    }
}
namespace A
{
    /// <summary>
    /// Attribute taking one string in its constructor; it declares no fields or properties.
    /// </summary>
    internal class AssemblyInfoAttribute : System.Attribute
    {
        public AssemblyInfoAttribute(string str) { }
    }
}
