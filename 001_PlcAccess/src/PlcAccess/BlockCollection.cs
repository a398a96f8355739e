/*
 * Plain Collection of IPlcDevice items, with no behaviour of its own.
 */
using System.Collections.ObjectModel;
using WelveTia.Advanced;

namespace PlcAccess
{
    internal sealed class BlockCollection : Collection<IPlcDevice>
    {
        public BlockCollection()
        {
        }
    }
}
