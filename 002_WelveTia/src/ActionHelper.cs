/*
 * Gives a batch of PLC variables their pending-state handling. InvokeAll walks the batch in order
 * and calls each variable's FlushPending; if any call throws, it calls ClearPending on every
 * variable after the one that failed, and the exception then continues upward. GetFlushAction and
 * GetClearAction map a variable to the bound method by testing its concrete type against a fixed
 * list, and variables of any other type get no call at all. Both lists name the same types in the
 * same order, so a type added to one must be added to the other, or it is flushed but never
 * cleared, or cleared but never flushed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Welrator.Advanced;

internal static class ActionHelper
{
    /// <summary>
    /// Throws through ArgumentGuard when variables is null. Processing is strictly sequential: item
    /// i is flushed only after items 0 to i-1 were flushed without throwing.
    /// </summary>
    public static void InvokeAll(IEnumerable<IPlcVariable> variables)
    {
        ArgumentGuard.ValidateNotNull(variables, StringTable.GetString(1156720227), false);
        // Takes a snapshot of the sequence so it is enumerated once, and so the shared index can
        // tell the finally block how far the flush loop got.
        IPlcVariable[] items = variables.ToArray();
        int index = 0;
        try
        {
            // index is declared outside the loop because the finally block resumes from it; on an
            // exception it still points at the item whose flush threw.
            for (; index < items.Length; index++)
            {
                var action = GetFlushAction(items[index]);

                // A null action means the variable's type is not in the list, so the variable is
                // passed over silently.
                if (action != null)
                {
                    action();
                }

                // Clearing the slot only drops the local reference once the item is done; it has
                // no effect on the variable itself.
                items[index] = null;
            }
        }
        finally
        {
            // Skips the item whose flush threw, so that item is neither flushed again nor cleared.
            // After a normal finish index equals items.Length, this step moves it past the end,
            // and the clear loop does nothing. Example: with 5 items and a throw at index 2, items
            // 3 and 4 are cleared and item 2 is left as its flush left it.
            index++;
            // Clears run only after a failure. If a ClearPending call itself throws, the remaining
            // items are not cleared and that exception replaces the one from the flush.
            for (; index < items.Length; index++)
            {
                var action = GetClearAction(items[index]);

                if (action != null)
                {
                    action();
                }

                items[index] = null;
            }
        }
        // Reached only after every flush succeeded; an exception from a flush or a clear never
        // gets here.
        return;
    }
    /// <summary>
    /// Returns a delegate bound to the variable's ClearPending, chosen by the first type in the
    /// list that the variable casts to, so the first cast that succeeds decides which class's
    /// member is bound. A null variable matches nothing.
    /// </summary>
    private static Action GetClearAction(IPlcVariable variable)
    {
        var boolTag = variable as BoolTag;
        if (boolTag != null)
        {
            return boolTag.ClearPending;
        }
        var boolView = variable as BoolView;
        if (boolView != null)
        {
            return boolView.ClearPending;
        }
        var byteTag = variable as ByteTag;
        if (byteTag != null)
        {
            return byteTag.ClearPending;
        }
        var byteArray = variable as ByteArrayValue2;
        if (byteArray != null)
        {
            return byteArray.ClearPending;
        }
        var charTag = variable as CharTag;
        if (charTag != null)
        {
            return charTag.ClearPending;
        }
        var charArray = variable as CharArrayValueHandle;
        if (charArray != null)
        {
            return charArray.ClearPending;
        }
        var dateTag = variable as DateTag;
        if (dateTag != null)
        {
            return dateTag.ClearPending;
        }
        var dateTime2 = variable as DateTimeVariable2;
        if (dateTime2 != null)
        {
            return dateTime2.ClearPending;
        }
        var dateTime = variable as DateTimeVariable;
        if (dateTime != null)
        {
            return dateTime.ClearPending;
        }
        var lrealTag = variable as LRealTag;
        if (lrealTag != null)
        {
            return lrealTag.ClearPending;
        }
        var arrayView = variable as ArrayView;
        if (arrayView != null)
        {
            return arrayView.ClearPending;
        }
        var int16Tag = variable as Int16Tag;
        if (int16Tag != null)
        {
            return int16Tag.ClearPending;
        }
        var int16Array = variable as NativeInt16Array;
        if (int16Array != null)
        {
            return int16Array.ClearPending;
        }
        var int32Variable = variable as Int32Variable;
        if (int32Variable != null)
        {
            return int32Variable.ClearPending;
        }
        var int32Array = variable as Int32ArrayTag;
        if (int32Array != null)
        {
            return int32Array.ClearPending;
        }
        var int64Value = variable as Int64Value;
        if (int64Value != null)
        {
            return int64Value.ClearPending;
        }
        var int64Array = variable as Int64Array;
        if (int64Array != null)
        {
            return int64Array.ClearPending;
        }
        var realTag = variable as RealTag;
        if (realTag != null)
        {
            return realTag.ClearPending;
        }
        var realArray = variable as RealArrayVariable;
        if (realArray != null)
        {
            return realArray.ClearPending;
        }
        var lrealVariable = variable as LRealVariable;
        if (lrealVariable != null)
        {
            return lrealVariable.ClearPending;
        }
        var lrealArray = variable as LRealArray;
        if (lrealArray != null)
        {
            return lrealArray.ClearPending;
        }
        var s5Time = variable as NativeS5Time;
        if (s5Time != null)
        {
            return s5Time.ClearPending;
        }
        var stringVariable = variable as StringVariable;
        if (stringVariable != null)
        {
            return stringVariable.ClearPending;
        }
        var time = variable as PlcTime2;
        if (time != null)
        {
            return time.ClearPending;
        }
        var timeOfDay = variable as TimeOfDayValue;
        if (timeOfDay != null)
        {
            return timeOfDay.ClearPending;
        }
        var uint16Variable = variable as UInt16Variable;
        if (uint16Variable != null)
        {
            return uint16Variable.ClearPending;
        }
        var uint16Array = variable as UInt16ArrayTag;
        if (uint16Array != null)
        {
            return uint16Array.ClearPending;
        }
        var uint32Variable = variable as DWordTag;
        if (uint32Variable != null)
        {
            return uint32Variable.ClearPending;
        }
        var uint32Array = variable as UInt32ArrayVariable;
        if (uint32Array != null)
        {
            return uint32Array.ClearPending;
        }
        var lwordFormatter = variable as LWordFormatter;
        if (lwordFormatter != null)
        {
            return lwordFormatter.ClearPending;
        }
        var uint64Array = variable as UInt64Array;
        if (uint64Array != null)
        {
            return uint64Array.ClearPending;
        }
        // Unlisted types and null end here; InvokeAll treats null as nothing to do.
        return null;
    }
    /// <summary>
    /// Counterpart of GetClearAction for FlushPending, with the same type list in the same order.
    /// It returns null for null or unlisted variables.
    /// </summary>
    private static Action GetFlushAction(IPlcVariable variable)
    {
        var boolTag = variable as BoolTag;
        if (boolTag != null)
        {
            return boolTag.FlushPending;
        }
        var boolView = variable as BoolView;
        if (boolView != null)
        {
            return boolView.FlushPending;
        }
        var byteTag = variable as ByteTag;
        if (byteTag != null)
        {
            return byteTag.FlushPending;
        }
        var byteArray = variable as ByteArrayValue2;
        if (byteArray != null)
        {
            return byteArray.FlushPending;
        }
        var charTag = variable as CharTag;
        if (charTag != null)
        {
            return charTag.FlushPending;
        }
        var charArray = variable as CharArrayValueHandle;
        if (charArray != null)
        {
            return charArray.FlushPending;
        }
        var dateTag = variable as DateTag;
        if (dateTag != null)
        {
            return dateTag.FlushPending;
        }
        var dateTime2 = variable as DateTimeVariable2;
        if (dateTime2 != null)
        {
            return dateTime2.FlushPending;
        }
        var dateTime = variable as DateTimeVariable;
        if (dateTime != null)
        {
            return dateTime.FlushPending;
        }
        var lrealTag = variable as LRealTag;
        if (lrealTag != null)
        {
            return lrealTag.FlushPending;
        }
        var arrayView = variable as ArrayView;
        if (arrayView != null)
        {
            return arrayView.FlushPending;
        }
        var int16Tag = variable as Int16Tag;
        if (int16Tag != null)
        {
            return int16Tag.FlushPending;
        }
        var int16Array = variable as NativeInt16Array;
        if (int16Array != null)
        {
            return int16Array.FlushPending;
        }
        var int32Variable = variable as Int32Variable;
        if (int32Variable != null)
        {
            return int32Variable.FlushPending;
        }
        var int32Array = variable as Int32ArrayTag;
        if (int32Array != null)
        {
            return int32Array.FlushPending;
        }
        var int64Value = variable as Int64Value;
        if (int64Value != null)
        {
            return int64Value.FlushPending;
        }
        var int64Array = variable as Int64Array;
        if (int64Array != null)
        {
            return int64Array.FlushPending;
        }
        var realTag = variable as RealTag;
        if (realTag != null)
        {
            return realTag.FlushPending;
        }
        var realArray = variable as RealArrayVariable;
        if (realArray != null)
        {
            return realArray.FlushPending;
        }
        var lrealVariable = variable as LRealVariable;
        if (lrealVariable != null)
        {
            return lrealVariable.FlushPending;
        }
        var lrealArray = variable as LRealArray;
        if (lrealArray != null)
        {
            return lrealArray.FlushPending;
        }
        var s5Time = variable as NativeS5Time;
        if (s5Time != null)
        {
            return s5Time.FlushPending;
        }
        var stringVariable = variable as StringVariable;
        if (stringVariable != null)
        {
            return stringVariable.FlushPending;
        }
        var time = variable as PlcTime2;
        if (time != null)
        {
            return time.FlushPending;
        }
        var timeOfDay = variable as TimeOfDayValue;
        if (timeOfDay != null)
        {
            return timeOfDay.FlushPending;
        }
        var uint16Variable = variable as UInt16Variable;
        if (uint16Variable != null)
        {
            return uint16Variable.FlushPending;
        }
        var uint16Array = variable as UInt16ArrayTag;
        if (uint16Array != null)
        {
            return uint16Array.FlushPending;
        }
        var uint32Variable = variable as DWordTag;
        if (uint32Variable != null)
        {
            return uint32Variable.FlushPending;
        }
        var uint32Array = variable as UInt32ArrayVariable;
        if (uint32Array != null)
        {
            return uint32Array.FlushPending;
        }
        var lwordFormatter = variable as LWordFormatter;
        if (lwordFormatter != null)
        {
            return lwordFormatter.FlushPending;
        }
        var uint64Array = variable as UInt64Array;
        if (uint64Array != null)
        {
            return uint64Array.FlushPending;
        }
        return null;
    }
}
