using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// The COM interface of <see cref="ComEventArgs"/>, the event data without further members.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IComEventArgs
    {
    }
}
