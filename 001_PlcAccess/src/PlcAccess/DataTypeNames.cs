/*
 * Converts between OperandType values and their text names under two naming schemes, chosen by
 * AccessMode2.Q or AccessMode2.V, with V as the default. Parse and ToName walk the same nine
 * values in the same order and use the same string resource for each pair, so the two directions
 * mirror each other within a mode. yH, oP, EW, xq and EU have names that differ between the modes,
 * while yQ, yV, Ry and SZ share one name in both. ToChar is the first character of ToName. Any
 * mode other than Q or V, and any text or value without an entry, ends in ArgumentException.
 */
using System;
using System.Diagnostics;

namespace PlcAccess
{
    internal static class DataTypeNames
    {
        [DebuggerStepThrough]
        public static OperandType Parse(string text)
        {
            // Parses with AccessMode2.V.
            return DataTypeNames.Parse(text, AccessMode2.V);
        }

        [DebuggerStepThrough]
        public static OperandType Parse(string text, AccessMode2 mode)
        {
            // Empty text is rejected before any comparison is made.
            Guard2.EnsureNotEmpty(text, StringResources.GetString(-1445218812));
            // Upper-cases with the invariant culture, so the result is the same on every machine
            // locale, and lower-case input matches any stored name that is upper case.
            text = text.ToUpperInvariant();
            if (mode == AccessMode2.Q)
            {
                // Each test is ordinal string equality, tried in turn; the first match returns.
                if (text == StringResources.GetString(-1445219533))
                {
                    return OperandType.yH;
                }
                if (text == StringResources.GetString(-1445219525))
                {
                    return OperandType.yQ;
                }
                if (text == StringResources.GetString(-1445219518))
                {
                    return OperandType.yV;
                }
                if (text == StringResources.GetString(-1445219510))
                {
                    return OperandType.oP;
                }
                if (text == StringResources.GetString(-1445219494))
                {
                    return OperandType.EW;
                }
                if (text == StringResources.GetString(-1445219486))
                {
                    return OperandType.xq;
                }
                if (text == StringResources.GetString(-1445219467))
                {
                    return OperandType.EU;
                }
                if (text == StringResources.GetString(-1445219460))
                {
                    return OperandType.Ry;
                }
                if (text == StringResources.GetString(-1445224342))
                {
                    return OperandType.SZ;
                }
            }
            else if (mode == AccessMode2.V)
            {
                if (text == StringResources.GetString(-1445219332))
                {
                    return OperandType.yH;
                }
                if (text == StringResources.GetString(-1445219525))
                {
                    return OperandType.yQ;
                }
                if (text == StringResources.GetString(-1445219518))
                {
                    return OperandType.yV;
                }
                if (text == StringResources.GetString(-1445217276))
                {
                    return OperandType.oP;
                }
                if (text == StringResources.GetString(-1445217268))
                {
                    return OperandType.EW;
                }
                if (text == StringResources.GetString(-1445217260))
                {
                    return OperandType.xq;
                }
                if (text == StringResources.GetString(-1445217249))
                {
                    return OperandType.EU;
                }
                if (text == StringResources.GetString(-1445219460))
                {
                    return OperandType.Ry;
                }
                if (text == StringResources.GetString(-1445224342))
                {
                    return OperandType.SZ;
                }
            }
            // Reached for a mode other than Q or V, or for text that matches none of the nine
            // names; the exception carries no message.
            throw new ArgumentException();
        }

        public static char ToChar(OperandType type)
        {
            // Uses AccessMode2.V, like the other one-argument overloads.
            return DataTypeNames.ToChar(type, AccessMode2.V);
        }

        public static char ToChar(OperandType type, AccessMode2 mode)
        {
            // Keeps only the first character of the name, so two names that share an initial give
            // the same char.
            return DataTypeNames.ToName(type, mode)[0];
        }

        public static string ToName(OperandType type)
        {
            return DataTypeNames.ToName(type, AccessMode2.V);
        }

        public static string ToName(OperandType type, AccessMode2 mode)
        {
            if (mode == AccessMode2.Q)
            {
                // Each branch returns the same resource that Parse compares against for that value
                // in that mode.
                if (type == OperandType.yH)
                {
                    return StringResources.GetString(-1445219533);
                }
                if (type == OperandType.yQ)
                {
                    return StringResources.GetString(-1445219525);
                }
                if (type == OperandType.yV)
                {
                    return StringResources.GetString(-1445219518);
                }
                if (type == OperandType.oP)
                {
                    return StringResources.GetString(-1445219510);
                }
                if (type == OperandType.EW)
                {
                    return StringResources.GetString(-1445219494);
                }
                if (type == OperandType.xq)
                {
                    return StringResources.GetString(-1445219486);
                }
                if (type == OperandType.EU)
                {
                    return StringResources.GetString(-1445219467);
                }
                if (type == OperandType.Ry)
                {
                    return StringResources.GetString(-1445219460);
                }
                if (type == OperandType.SZ)
                {
                    return StringResources.GetString(-1445224342);
                }
            }
            else if (mode == AccessMode2.V)
            {
                if (type == OperandType.yH)
                {
                    return StringResources.GetString(-1445219332);
                }
                if (type == OperandType.yQ)
                {
                    return StringResources.GetString(-1445219525);
                }
                if (type == OperandType.yV)
                {
                    return StringResources.GetString(-1445219518);
                }
                if (type == OperandType.oP)
                {
                    return StringResources.GetString(-1445217276);
                }
                if (type == OperandType.EW)
                {
                    return StringResources.GetString(-1445217268);
                }
                if (type == OperandType.xq)
                {
                    return StringResources.GetString(-1445217260);
                }
                if (type == OperandType.EU)
                {
                    return StringResources.GetString(-1445217249);
                }
                if (type == OperandType.Ry)
                {
                    return StringResources.GetString(-1445219460);
                }
                if (type == OperandType.SZ)
                {
                    return StringResources.GetString(-1445224342);
                }
            }
            // Thrown for a mode other than Q or V, or for any OperandType value outside the nine
            // handled here.
            throw new ArgumentException();
        }
    }
}
