using System.Collections.ObjectModel;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Values of a device, keyed by name.
    /// </summary>
    public class PlcValueCollection : KeyedCollection<PlcName, IPlcValue>
    {
        protected override PlcName GetKeyForItem(IPlcValue item)
        {
            return item.Name;
        }
    }
}
