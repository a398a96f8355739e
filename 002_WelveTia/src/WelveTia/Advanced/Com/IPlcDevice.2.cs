using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
    /// <summary>
    /// The Guid and the member order define this dual interface for existing COM clients.
    /// </summary>
    [ComVisible(true)]
    [Guid("083A5E83-1A70-4B46-A5D9-135DF1FB6F39")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPlcDevice {

		/// <summary>
		/// The endpoint is settable, so the device's target can be changed after the device is
		/// created.
		/// </summary>
		PlcDeviceEndPoint EndPoint {
			get;
			set;
		}

		/// <summary>
		/// Creates a new PLC device connection.
		/// </summary>
		/// <param name="createNew">If <c>true</c> a new connection will be created; otherwise,the existing connection will be returned if exists.</param>
		/// <returns>Returns a new PLC device connection.</returns>
		PlcDeviceConnection CreateConnection(bool createNew = true);
		
		/// <summary>
		/// The operand is passed as a string, so callers name the block in text form.
		/// </summary>
		PlcBlockInfo GetBlock(string operand);
		
		/// <summary>
		/// GetInfo returns the interface type rather than a class, so late-bound callers reach the
		/// info through IDispatch.
		/// </summary>
		IPlcDeviceInfo GetInfo();
		
		/// <summary>
		/// ToString is declared here so that it is exposed to COM callers. The value interfaces
		/// also mark it as the default member, but this one does not.
		/// </summary>
		string ToString();

	}
}
