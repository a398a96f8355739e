using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
    /// <summary>
    /// The helper turns a status code, optionally with a socket code, into text.
    /// </summary>
    [ComVisible(true)]
    [Guid("8C001138-1824-4C43-85B1-67C9F07F21A6")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPlcStatusHelper {
        
		/// <summary>
		/// Gets the human readable text associated with a status code, accounting for platform variances.
		/// </summary>
		/// <param name="code">Status code.</param>
		/// <param name="socketCode">Socket status code.</param>
		/// <returns>Status text</returns>
		/// <exception cref="System.ArgumentException" />
		string GetText(PlcStatusCode code, int socketCode = 0);
		
	}
}
