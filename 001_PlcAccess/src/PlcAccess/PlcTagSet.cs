/*
 * Groups tags of one PlcType behind VariableAdapter. Both AddItems overloads hand the items, with
 * this set as the block source, to ResultMapper.ApplyStatuses. GetTags builds tag objects from the
 * set's PlcType, and GetItemsWithMapping builds them from that type together with the adapter's
 * source object.
 */
using System.Collections.Generic;
using System.ComponentModel;
using WelveTia.Advanced;

namespace PlcAccess
{
    internal sealed class PlcTagSet
        : VariableAdapter, IBlockSource, IDescribable, ISupportInitialize
    {
        public PlcTagSet(PlcType cfgType, IPlcValue pattern)
            : base(cfgType, pattern)
        {
        }

        public void AddItems(IEnumerable<PlcTag2> value)
        {
            ResultMapper.ApplyStatuses((IBlockSource)this, value);
        }

        public void AddItems(IEnumerable<PlcVariable2> value)
        {
            ResultMapper.ApplyStatuses((IBlockSource)this, value);
        }

        public IEnumerable<PlcTag2> GetTags()
        {
            return PlcTag2.CreateAll(GetPlcType());
        }

        public IEnumerable<PlcVariable2> GetItemsWithMapping()
        {
            return PlcVariable2.Create(GetPlcType(),
                GetSourceObject());
        }
    }
}
