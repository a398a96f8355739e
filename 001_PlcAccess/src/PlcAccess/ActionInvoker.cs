/*
 * Raises the pending events of a batch of values, one value at a time and in order. Each value is
 * matched against a fixed list of concrete value types to find a bound RaisePendingEvents method,
 * and a mirrored list gives the matching ClearPendingEvents. If one raise throws, the values after
 * it have their pending events cleared instead, and the exception still reaches the caller. Values
 * of types not in the lists are skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorvirix;

namespace PlcAccess
{
    /// <summary>
    /// Raises the pending events of a sequence of values.
    /// </summary>
    internal static class ActionInvoker
    {
        /// <summary>
        /// The batch is processed in enumeration order. Null values in it are skipped, because
        /// neither action lookup matches null.
        /// </summary>
        public static void InvokeAll(IEnumerable<IPlcValue> values)
        {
            // Only the sequence itself is checked for null; its items are not checked here.
            Guard2.EnsureNotNull(values, StringResources.GetString(-1445216562), false);

            // Copying to an array enumerates the input once and fixes the indexes, so changes to
            // the source during raising do not affect this pass.
            IPlcValue[] items = values.ToArray();
            // The index is declared outside the try so the finally block knows how far raising
            // got.
            int index = 0;

            try
            {
                for (; index < items.Length; index++)
                {
                    // A value without a matching type gives a null action, and the
                    // null-conditional call skips it.
                    GetRaiseAction(items[index])?.Invoke();
                    // The slot is cleared once its value has been handled, dropping this method's
                    // reference to it.
                    items[index] = null;
                }
            }
            finally
            {
                // The index steps past the current position. On success it already equals the
                // length, so the loop below does nothing. If the raise at index k threw, clearing
                // starts at k + 1, so the value that threw is neither raised further nor cleared
                // here.
                index++;
                // For example, with 5 values and a throw at index 1, values 2, 3 and 4 are cleared
                // and the exception then propagates.
                for (; index < items.Length; index++)
                {
                    GetClearAction(items[index])?.Invoke();
                    items[index] = null;
                }
            }
        }

        /// <summary>
        /// Returns the instance-bound ClearPendingEvents of the value's concrete type. The tests
        /// run top to bottom and the first match wins, and the order is the same as in
        /// GetRaiseAction.
        /// </summary>
        private static Action GetClearAction(IPlcValue value)
        {
            // Each pattern test both checks the type and captures the cast reference, and the
            // method-group conversion binds the returned delegate to that instance.
            if (value is PlcBooleanTag booleanTag)
            {
                return booleanTag.ClearPendingEvents;
            }

            if (value is PlcBooleanArray booleanArray)
            {
                return booleanArray.ClearPendingEvents;
            }

            if (value is ByteTag byteTag)
            {
                return byteTag.ClearPendingEvents;
            }

            if (value is PlcByteArray byteArray)
            {
                return byteArray.ClearPendingEvents;
            }

            if (value is PlcCharVariable charVariable)
            {
                return charVariable.ClearPendingEvents;
            }

            if (value is PlcCharArray charArray)
            {
                return charArray.ClearPendingEvents;
            }

            // The three date-time kinds are tested separately, each yielding the clear action of
            // its own instance.
            if (value is PlcEpoch epoch)
            {
                return epoch.ClearPendingEvents;
            }

            if (value is PlcDateTimeVariable dateTimeVariable)
            {
                return dateTimeVariable.ClearPendingEvents;
            }

            if (value is DateTimeTag dateTimeTag)
            {
                return dateTimeTag.ClearPendingEvents;
            }

            if (value is PlcDoubleTag doubleTag)
            {
                return doubleTag.ClearPendingEvents;
            }

            if (value is PlcDoubleArray doubleArray)
            {
                return doubleArray.ClearPendingEvents;
            }

            if (value is Int16Tag int16Tag)
            {
                return int16Tag.ClearPendingEvents;
            }

            // Int16ArrayTag is the array class shown with this code, so its pending events are
            // cleared like those of every other listed kind.
            if (value is Int16ArrayTag int16Array)
            {
                return int16Array.ClearPendingEvents;
            }

            if (value is Int32Variable int32Variable)
            {
                return int32Variable.ClearPendingEvents;
            }

            if (value is PlcInt32Array int32Array)
            {
                return int32Array.ClearPendingEvents;
            }

            if (value is PlcInt64Tag int64Tag)
            {
                return int64Tag.ClearPendingEvents;
            }

            if (value is PlcInt64Array int64Array)
            {
                return int64Array.ClearPendingEvents;
            }

            if (value is PlcRealVariable realVariable)
            {
                return realVariable.ClearPendingEvents;
            }

            if (value is PlcRealArray realArray)
            {
                return realArray.ClearPendingEvents;
            }

            if (value is LRealValue lrealValue)
            {
                return lrealValue.ClearPendingEvents;
            }

            if (value is LRealArray lrealArray)
            {
                return lrealArray.ClearPendingEvents;
            }

            // Scalar and array kinds alternate through the list. A value fits a branch only if its
            // concrete type matches that exact test.
            if (value is S5TimeValue s5Time)
            {
                return s5Time.ClearPendingEvents;
            }

            if (value is PlcString plcString)
            {
                return plcString.ClearPendingEvents;
            }

            if (value is PlcTimeVariable timeVariable)
            {
                return timeVariable.ClearPendingEvents;
            }

            if (value is TimeOfDayTag timeOfDay)
            {
                return timeOfDay.ClearPendingEvents;
            }

            if (value is UInt16Variable uint16Variable)
            {
                return uint16Variable.ClearPendingEvents;
            }

            if (value is PlcUInt16ArrayVariable uint16Array)
            {
                return uint16Array.ClearPendingEvents;
            }

            if (value is PlcUInt32Tag uint32Tag)
            {
                return uint32Tag.ClearPendingEvents;
            }

            if (value is PlcDWordArray dwordArray)
            {
                return dwordArray.ClearPendingEvents;
            }

            if (value is PlcUInt64Entity uint64Entity)
            {
                return uint64Entity.ClearPendingEvents;
            }

            if (value is UInt64ArrayValue uint64Array)
            {
                return uint64Array.ClearPendingEvents;
            }

            // Any other type gets null, so InvokeAll leaves its pending events as they are.
            return null;
        }

        /// <summary>
        /// Returns the instance-bound RaisePendingEvents of the value's concrete type. A value gets
        /// a raise action exactly when GetClearAction would give it a clear action, because both
        /// lists name the same types in the same order.
        /// </summary>
        private static Action GetRaiseAction(IPlcValue value)
        {
            if (value is PlcBooleanTag booleanTag)
            {
                return booleanTag.RaisePendingEvents;
            }

            if (value is PlcBooleanArray booleanArray)
            {
                return booleanArray.RaisePendingEvents;
            }

            if (value is ByteTag byteTag)
            {
                return byteTag.RaisePendingEvents;
            }

            if (value is PlcByteArray byteArray)
            {
                return byteArray.RaisePendingEvents;
            }

            if (value is PlcCharVariable charVariable)
            {
                return charVariable.RaisePendingEvents;
            }

            if (value is PlcCharArray charArray)
            {
                return charArray.RaisePendingEvents;
            }

            if (value is PlcEpoch epoch)
            {
                return epoch.RaisePendingEvents;
            }

            if (value is PlcDateTimeVariable dateTimeVariable)
            {
                return dateTimeVariable.RaisePendingEvents;
            }

            if (value is DateTimeTag dateTimeTag)
            {
                return dateTimeTag.RaisePendingEvents;
            }

            if (value is PlcDoubleTag doubleTag)
            {
                return doubleTag.RaisePendingEvents;
            }

            if (value is PlcDoubleArray doubleArray)
            {
                return doubleArray.RaisePendingEvents;
            }

            if (value is Int16Tag int16Tag)
            {
                return int16Tag.RaisePendingEvents;
            }

            // The 16-bit integer array kind shown with this code is raised through its own
            // instance.
            if (value is Int16ArrayTag int16Array)
            {
                return int16Array.RaisePendingEvents;
            }

            if (value is Int32Variable int32Variable)
            {
                return int32Variable.RaisePendingEvents;
            }

            if (value is PlcInt32Array int32Array)
            {
                return int32Array.RaisePendingEvents;
            }

            if (value is PlcInt64Tag int64Tag)
            {
                return int64Tag.RaisePendingEvents;
            }

            if (value is PlcInt64Array int64Array)
            {
                return int64Array.RaisePendingEvents;
            }

            if (value is PlcRealVariable realVariable)
            {
                return realVariable.RaisePendingEvents;
            }

            if (value is PlcRealArray realArray)
            {
                return realArray.RaisePendingEvents;
            }

            if (value is LRealValue lrealValue)
            {
                return lrealValue.RaisePendingEvents;
            }

            if (value is LRealArray lrealArray)
            {
                return lrealArray.RaisePendingEvents;
            }

            if (value is S5TimeValue s5Time)
            {
                return s5Time.RaisePendingEvents;
            }

            if (value is PlcString plcString)
            {
                return plcString.RaisePendingEvents;
            }

            if (value is PlcTimeVariable timeVariable)
            {
                return timeVariable.RaisePendingEvents;
            }

            // TimeOfDayTag, like the other time kinds, is matched by its exact class.
            if (value is TimeOfDayTag timeOfDay)
            {
                return timeOfDay.RaisePendingEvents;
            }

            if (value is UInt16Variable uint16Variable)
            {
                return uint16Variable.RaisePendingEvents;
            }

            if (value is PlcUInt16ArrayVariable uint16Array)
            {
                return uint16Array.RaisePendingEvents;
            }

            if (value is PlcUInt32Tag uint32Tag)
            {
                return uint32Tag.RaisePendingEvents;
            }

            if (value is PlcDWordArray dwordArray)
            {
                return dwordArray.RaisePendingEvents;
            }

            if (value is PlcUInt64Entity uint64Entity)
            {
                return uint64Entity.RaisePendingEvents;
            }

            if (value is UInt64ArrayValue uint64Array)
            {
                return uint64Array.RaisePendingEvents;
            }

            // For an unknown type no raise is attempted, and InvokeAll moves on to the next value.
            return null;
        }
    }
}
