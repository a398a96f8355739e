/*
 * Read-only COM view of a change, giving the value before and after as untyped objects.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [Guid("70AB2A35-0BCF-4FFF-89F3-E29F1AB633B7")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IValueChangedEventArgs
    {
        object NewValue { get; }
        object OldValue { get; }
    }
}
