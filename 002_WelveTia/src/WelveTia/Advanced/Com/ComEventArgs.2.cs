/*
 * An event argument object with no data for COM clients; the shared Empty instance is what
 * ComTimer passes with Elapsed.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ProgId("IPS7Adv.ComEventArgs")]
[Guid("7C26A0A9-ABD3-42C7-B279-E4ED3A54ADAF")]
[ComVisible(true)]
[ClassInterface(ClassInterfaceType.None)]
public class ComEventArgs : IComEventArgs
{
	public static readonly ComEventArgs Empty = new ComEventArgs();
}
