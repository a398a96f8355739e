/*
 * Plain Collection of IDevice items, with no behaviour of its own.
 */
using System.Collections.ObjectModel;

namespace PlcAccess
{
    internal sealed class BlockCollection : Collection<IDevice>
    {
        public BlockCollection()
        {
        }
    }
}
