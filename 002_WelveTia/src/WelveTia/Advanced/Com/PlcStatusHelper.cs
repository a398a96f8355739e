/*
 * Turns a status code, and optionally a socket code, into descriptive text through
 * OperationStatus.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Provides the description of status codes.
    /// </summary>
    [ComVisible(true)]
    [ProgId("IPS7Adv.PlcStatusHelper")]
    [Guid("A7295833-E730-48F1-8074-1A43EC923A9B")]
    [ClassInterface(ClassInterfaceType.None)]
    [Description("Provides the description of status codes.")]
    public class PlcStatusHelper : IPlcStatusHelper
    {
        /// <inheritdoc />
        public string GetText(PlcStatusCode code, int socketCode = 0)
        {
            // A socket code of 0 means none was given, so only the status code is described; any
            // other value, for example 5, is described together with the code by DescribeResult.
            if (socketCode == 0)
                return OperationStatus.Describe((ErrorCode2)code);
            else
                return OperationStatus.DescribeResult((ErrorCode2)code, socketCode);
        }
    }
}
