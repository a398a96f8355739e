/*
 * Supplies one shared argument object for events that carry no data.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[Guid("7C26A0A9-ABD3-42C7-B279-E4ED3A54ADAF")]
[ProgId("IPS7Adv.ComEventArgs")]
[ClassInterface(ClassInterfaceType.None)]
[Description("Represents the data of events without additional information. It is the base class of the event data with additional information, such as ValueChangedEventArgs.")]
public class ComEventArgs : IComEventArgs
{
    /// <summary>
    /// This single instance is reused for every such event, for example each ComTimer tick.
    /// </summary>
    public static readonly ComEventArgs Empty = new ComEventArgs();
}
