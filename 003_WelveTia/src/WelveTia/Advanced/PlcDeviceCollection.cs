/*
 * Holds devices as a plain ordered list with no behaviour beyond Collection<IPlcDevice>.
 */
using System.Collections.ObjectModel;

namespace WelveTia.Advanced
{
    public class PlcDeviceCollection : Collection<IPlcDevice>
    {
        public PlcDeviceCollection() : base() { }
    }
}
