/*
 * Runs the pending-event actions of a batch of PLC values. RaisePendingEvents is called on each
 * item in order. If one of those calls throws, ClearPendingEvents is called on every item after
 * it, and then the exception propagates. Two parallel type lists map each concrete value class to
 * the matching method, bound to that instance. Any other value gives null and is skipped.
 */
using System;
using System.Linq;

internal static class PlcValueInvoker
{
    public static void InvokeAll(System.Collections.Generic.IEnumerable<WelveTia.Advanced.IPlcValue> values)
    {
        ArgumentGuard.ValidateNotNull(values, StringResolver.GetString(1596915449), false);
        // ToArray takes one snapshot of the input, so the sequence is enumerated once and the slot
        // nulling below only touches this copy, never the caller's collection.
        var items = values.ToArray();
        int index = 0;
        try
        {
            // The index is declared outside the loop so the finally block knows where the raise
            // pass stopped; after a normal finish it equals items.Length.
            for (; index < items.Length; index++)
            {
                // If primaryAction throws, index stays on the failing item and its slot is left
                // set, because the nulling below is never reached.
                Action primaryAction = GetPrimaryAction(items[index]);
                if (primaryAction != null)
                {
                    primaryAction();
                }
                items[index] = null;
            }
        }
        finally
        {
            // The increment skips the item whose RaisePendingEvents threw, so that item gets
            // neither action. After a normal finish it pushes index past the end and the loop
            // below does nothing. Example: with five items and item 2 throwing, index goes from 2
            // to 3, and items 3 and 4 get ClearPendingEvents.
            index++;
            for (; index < items.Length; index++)
            {
                Action fallbackAction = GetFallbackAction(items[index]);
                if (fallbackAction != null)
                {
                    // An exception thrown here ends the clearing pass early and replaces the
                    // exception that was propagating from the raise loop.
                    fallbackAction();
                }
                items[index] = null;
            }
        }
    }

    /// <summary>
    /// Maps each concrete value type to its ClearPendingEvents action. A null or unlisted value yields null, and the
    /// caller then skips that item.
    /// </summary>
    private static Action GetFallbackAction(WelveTia.Advanced.IPlcValue value)
    {
        // Each branch returns a delegate bound to this exact instance, so calling it later acts on
        // the same object. The checks run top to bottom and the first match wins, which matters
        // only if one listed class derives from another.
        if (value is WelveTia.Advanced.PlcBoolean)
        {
            // The cast repeats the type just tested, so it cannot fail at this point.
            return ((WelveTia.Advanced.PlcBoolean)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcBooleanArray)
        {
            return ((WelveTia.Advanced.PlcBooleanArray)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcByte)
        {
            return ((WelveTia.Advanced.PlcByte)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcByteArray)
        {
            return ((WelveTia.Advanced.PlcByteArray)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcChar)
        {
            return ((WelveTia.Advanced.PlcChar)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcCharArray)
        {
            return ((WelveTia.Advanced.PlcCharArray)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcDate)
        {
            return ((WelveTia.Advanced.PlcDate)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcDateTime)
        {
            return ((WelveTia.Advanced.PlcDateTime)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcDateTimeLong)
        {
            return ((WelveTia.Advanced.PlcDateTimeLong)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcDouble)
        {
            return ((WelveTia.Advanced.PlcDouble)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcDoubleArray)
        {
            return ((WelveTia.Advanced.PlcDoubleArray)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcInt16)
        {
            return ((WelveTia.Advanced.PlcInt16)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcInt16Array)
        {
            return ((WelveTia.Advanced.PlcInt16Array)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcInt32)
        {
            return ((WelveTia.Advanced.PlcInt32)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcInt32Array)
        {
            return ((WelveTia.Advanced.PlcInt32Array)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcInt64)
        {
            return ((WelveTia.Advanced.PlcInt64)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcInt64Array)
        {
            return ((WelveTia.Advanced.PlcInt64Array)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcReal)
        {
            return ((WelveTia.Advanced.PlcReal)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcRealArray)
        {
            return ((WelveTia.Advanced.PlcRealArray)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcLReal)
        {
            return ((WelveTia.Advanced.PlcLReal)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcLRealArray)
        {
            return ((WelveTia.Advanced.PlcLRealArray)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcS5Time)
        {
            return ((WelveTia.Advanced.PlcS5Time)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcString)
        {
            return ((WelveTia.Advanced.PlcString)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcTime)
        {
            return ((WelveTia.Advanced.PlcTime)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcTimeOfDay)
        {
            return ((WelveTia.Advanced.PlcTimeOfDay)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcUInt16)
        {
            return ((WelveTia.Advanced.PlcUInt16)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcUInt16Array)
        {
            return ((WelveTia.Advanced.PlcUInt16Array)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcUInt32)
        {
            return ((WelveTia.Advanced.PlcUInt32)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcUInt32Array)
        {
            return ((WelveTia.Advanced.PlcUInt32Array)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcUInt64)
        {
            return ((WelveTia.Advanced.PlcUInt64)value).ClearPendingEvents;
        }
        if (value is WelveTia.Advanced.PlcUInt64Array)
        {
            return ((WelveTia.Advanced.PlcUInt64Array)value).ClearPendingEvents;
        }
        return null;
    }

    /// <summary>
    /// Same type list as GetFallbackAction but returns RaisePendingEvents. Keep both lists in step when adding a
    /// value type, or the new type is silently skipped on one path.
    /// </summary>
    private static Action GetPrimaryAction(WelveTia.Advanced.IPlcValue value)
    {
        // Every is-test is false for a null value, so a null item reaches the final return and is
        // skipped without an error.
        if (value is WelveTia.Advanced.PlcBoolean)
        {
            return ((WelveTia.Advanced.PlcBoolean)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcBooleanArray)
        {
            return ((WelveTia.Advanced.PlcBooleanArray)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcByte)
        {
            return ((WelveTia.Advanced.PlcByte)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcByteArray)
        {
            return ((WelveTia.Advanced.PlcByteArray)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcChar)
        {
            return ((WelveTia.Advanced.PlcChar)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcCharArray)
        {
            return ((WelveTia.Advanced.PlcCharArray)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcDate)
        {
            return ((WelveTia.Advanced.PlcDate)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcDateTime)
        {
            return ((WelveTia.Advanced.PlcDateTime)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcDateTimeLong)
        {
            return ((WelveTia.Advanced.PlcDateTimeLong)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcDouble)
        {
            return ((WelveTia.Advanced.PlcDouble)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcDoubleArray)
        {
            return ((WelveTia.Advanced.PlcDoubleArray)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcInt16)
        {
            return ((WelveTia.Advanced.PlcInt16)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcInt16Array)
        {
            return ((WelveTia.Advanced.PlcInt16Array)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcInt32)
        {
            return ((WelveTia.Advanced.PlcInt32)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcInt32Array)
        {
            return ((WelveTia.Advanced.PlcInt32Array)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcInt64)
        {
            return ((WelveTia.Advanced.PlcInt64)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcInt64Array)
        {
            return ((WelveTia.Advanced.PlcInt64Array)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcReal)
        {
            return ((WelveTia.Advanced.PlcReal)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcRealArray)
        {
            return ((WelveTia.Advanced.PlcRealArray)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcLReal)
        {
            return ((WelveTia.Advanced.PlcLReal)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcLRealArray)
        {
            return ((WelveTia.Advanced.PlcLRealArray)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcS5Time)
        {
            return ((WelveTia.Advanced.PlcS5Time)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcString)
        {
            return ((WelveTia.Advanced.PlcString)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcTime)
        {
            return ((WelveTia.Advanced.PlcTime)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcTimeOfDay)
        {
            return ((WelveTia.Advanced.PlcTimeOfDay)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcUInt16)
        {
            return ((WelveTia.Advanced.PlcUInt16)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcUInt16Array)
        {
            return ((WelveTia.Advanced.PlcUInt16Array)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcUInt32)
        {
            return ((WelveTia.Advanced.PlcUInt32)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcUInt32Array)
        {
            return ((WelveTia.Advanced.PlcUInt32Array)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcUInt64)
        {
            return ((WelveTia.Advanced.PlcUInt64)value).RaisePendingEvents;
        }
        if (value is WelveTia.Advanced.PlcUInt64Array)
        {
            return ((WelveTia.Advanced.PlcUInt64Array)value).RaisePendingEvents;
        }
        // An unsupported value is passed over quietly during the raise pass. It still advances the
        // index, so after a later failure only the items following the failing one are cleared.
        return null;
    }
}
