/*
 * Exposes a Welrator device connection to COM clients, raising events through the connection
 * events interface and leaving connection behavior to the base class.
 */
using System;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
	[Guid("939A7ABE-88A5-46C8-AF39-75154DB70F99")]
	[
		ClassInterface(ClassInterfaceType.None),
		ComSourceInterfaces(typeof(IPlcDeviceConnectionEvents)),
		ProgId("IPS7Adv.WelratorDeviceConnection")
	]
	[ComVisible(true)]
	public class WelratorDeviceConnection
		:
		PlcDeviceConnection,
		IWelratorDeviceConnection
	{
		#region Constructors
		/// <summary>
		/// Internal, so only this assembly can create the wrapper.
		/// </summary>
		internal WelratorDeviceConnection(Welrator.Advanced.WelratorDeviceConnection connection, WelratorDevice device)
			: base(connection, device) { }
		#endregion

		#region Destructors
		~WelratorDeviceConnection() {
			// Passes false because other managed objects may already be finalized here.
			Dispose(false);
		}
		#endregion
	}
}
