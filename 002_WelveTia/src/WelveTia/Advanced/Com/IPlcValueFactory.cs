/*
 * COM factory that builds one typed PLC value per call from an address string and an optional
 * initial value.
 */
using System;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [Guid("F1A7BA96-33D8-47FB-A461-C4E6BEEA7911")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IPlcValueFactory
    {
        PlcBoolean CreateBoolean(string address, bool value = false);
        PlcByte CreateByte(string address, byte value = 0);
        /// <summary>
        /// Char values are passed as strings rather than as char.
        /// </summary>
        PlcChar CreateChar(string address, string value = null);
        /// <summary>
        /// DateTime parameters are marked [Optional] instead of carrying a default value, so a C#
        /// caller that omits one passes default(DateTime).
        /// </summary>
        PlcDate CreateDate(string address, [Optional] DateTime value);
        PlcDateTime CreateDateTime(string address, [Optional] DateTime value);
        PlcDouble CreateDouble(string address, double value = 0);
        PlcInt16 CreateInt16(string address, short value = 0);
        PlcInt32 CreateInt32(string address, int value = 0);
        PlcReal CreateReal(string address, float value = 0);
        PlcS5Time CreateS5Time(string address, [Optional] DateTime value);
        /// <summary>
        /// CreateString alone also takes a length, which defaults to 0.
        /// </summary>
        PlcString CreateString(string address, string value = "", int length = 0);
        PlcTime CreateTime(string address, [Optional] DateTime value);
        PlcTimeOfDay CreateTimeOfDay(string address, [Optional] DateTime value);
    }
}
