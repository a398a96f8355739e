using System;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
    /// <summary>
    /// A status is a read-only snapshot. TimeStamp records when the status object was created.
    /// </summary>
    [ComVisible(true)]
    [Guid("B4EFB518-7844-40DF-A69F-C8156E87E71B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPlcStatus {

		/// <summary>
		/// Gets the PLC status code.
		/// </summary>
		PlcStatusCode Code {
			// Code is the PLC status code. SocketCode carries the socket-level code separately.
			get;
		}

		/// <summary>
		/// Gets the socket status code.
		/// </summary>
		int SocketCode {
			// SocketCode holds the socket error number alongside Code.
			get;
		}

		/// <summary>
		/// Gets the text associated with the status.
		/// </summary>
		string Text {
			// Text is the readable message associated with the status.
			get;
		}

		/// <summary>
		/// Gets the time stamp when status object is created.
		/// </summary>
		DateTime TimeStamp {
			// TimeStamp is set when the status object is created, not when the status is read.
			get;
		}

		/// <summary>
		/// ToString gives a text form of the status for COM callers.
		/// </summary>
		string ToString();
		
	}
}
