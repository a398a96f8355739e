/*
 * Declares a dual COM interface that gives COM clients an endpoint's socket address family, hash
 * code and string form.
 */
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
    [ComVisible(true)]
    [Guid("C33771E2-7B04-4C50-821B-9DFBF278570E")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPlcDeviceEndPoint {

		/// <summary>
		/// Gets the <see cref="Socket"/> address family.
		/// </summary>
		AddressFamily AddressFamily {
			get;
		}

		int GetHashCode();
		
		string ToString();
		
	}
}
