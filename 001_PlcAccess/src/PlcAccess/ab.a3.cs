/*
 * A data-set node within a dynamic object tree. The Load overloads hand tags or variables to
 * ResultMapper.ApplyStatuses with this node as block source. The two factory methods build their
 * sequences from the node's PLC type, and ReadValues also passes the source object. Child nodes
 * are always DataSetNode instances.
 */
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;

namespace PlcAccess
{
    internal sealed class PlcDataSet : MemberNode, IBlockSource, IDescribable, ISupportInitialize
    {
        public PlcDataSet(DynamicPlcObject container)
            : base(container)
        {
        }

        public void Load(IEnumerable<PlcTag2> objects)
        {
            ResultMapper.ApplyStatuses((IBlockSource)this, objects);
        }

        public void Load(IEnumerable<PlcVariable2> operands)
        {
            ResultMapper.ApplyStatuses((IBlockSource)this, operands);
        }

        public IEnumerable<PlcTag2> CreateBufferedObjects()
        {
            return PlcTag2.FromType(GetPlcType());
        }

        public IEnumerable<PlcVariable2> ReadValues()
        {
            return PlcVariable2.FromType(GetPlcType(), GetSourceObject());
        }

        protected override DataNode CreateChild(DynamicPlcObject container, PlcVariableBase variable)
        {
            Guard2.EnsureNotNull(container, StringResources.GetString(-1445220238), false);
            Guard2.EnsureNotNull(variable, StringResources.GetString(-1445222812), false);
            return new DataSetNode(container, variable);
        }
    }
}
