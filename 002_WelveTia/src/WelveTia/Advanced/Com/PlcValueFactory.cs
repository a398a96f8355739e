/*
 * Creates typed PLC value wrappers from an address string and an optional initial value, adjusting
 * the values that COM clients commonly leave empty. Date and time creators treat a value equal to
 * EmptyDate as "no value" and substitute the type's minimum. CreateChar turns a string into a
 * single character.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("28826A3D-7397-4AC9-B899-05357C4E4444")]
    [ProgId("IPS7Adv.PlcValueFactory")]
    public class PlcValueFactory : IPlcValueFactory
    {
        public PlcValueFactory() { }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static readonly DateTime EmptyDate = new DateTime(1899, 12, 30);

        public PlcBoolean CreateBoolean(string address, bool value = false)
        {
            return new PlcBoolean(address, value);
        }

        public PlcByte CreateByte(string address, byte value = 0)
        {
            return new PlcByte(address, value);
        }

        public PlcChar CreateChar(string address, string value = null)
        {
            // Null gives '\0', an empty string gives a space, and otherwise only the first
            // character is used. For example, "AB" gives 'A'.
            char character = '\0';
            if (value != null)
            {
                if (value.Length == 0)
                {
                    character = ' ';
                }
                else
                {
                    character = value[0];
                }
            }

            return new PlcChar(address, character);
        }

        public PlcDate CreateDate(string address, [Optional] DateTime value)
        {
            if (value == EmptyDate)
            {
                value = PlcDateValue.MinDate;
            }

            return new PlcDate(address, value);
        }

        public PlcDateTime CreateDateTime(string address, [Optional] DateTime value)
        {
            if (value == EmptyDate)
            {
                value = DateTimeValue.MinDate;
            }

            return new PlcDateTime(address, value);
        }

        public PlcDouble CreateDouble(string address, double value = 0d)
        {
            return new PlcDouble(address, value);
        }

        public PlcInt16 CreateInt16(string address, short value = 0)
        {
            return new PlcInt16(address, value);
        }

        public PlcInt32 CreateInt32(string address, int value = 0)
        {
            return new PlcInt32(address, value);
        }

        public PlcReal CreateReal(string address, float value = 0f)
        {
            return new PlcReal(address, value);
        }

        public PlcS5Time CreateS5Time(string address, [Optional] DateTime value)
        {
            if (value == EmptyDate)
            {
                // Only the hours, minutes, seconds and milliseconds of the minimum duration are
                // carried over, onto day 1 of year 1. Any whole-day part is dropped.
                TimeSpan duration = S5TimeValue.MinDuration;
                value = new DateTime(1, 1, 1, duration.Hours, duration.Minutes, duration.Seconds, duration.Milliseconds);
            }

            return new PlcS5Time(address, value);
        }

        public PlcString CreateString(string address, string value = "", int length = 0)
        {
            return new PlcString(address, value, length);
        }

        public PlcTime CreateTime(string address, [Optional] DateTime value)
        {
            if (value == EmptyDate)
            {
                TimeSpan duration = TimeValue.MinTime;
                value = new DateTime(1, 1, 1, duration.Hours, duration.Minutes, duration.Seconds, duration.Milliseconds);
            }

            return new PlcTime(address, value);
        }

        public PlcTimeOfDay CreateTimeOfDay(string address, [Optional] DateTime value)
        {
            if (value == EmptyDate)
            {
                TimeSpan time = PlcTimeOfDayItem.MinimumTime;
                value = new DateTime(1, 1, 1, time.Hours, time.Minutes, time.Seconds, time.Milliseconds);
            }

            return new PlcTimeOfDay(address, value);
        }
    }
}
