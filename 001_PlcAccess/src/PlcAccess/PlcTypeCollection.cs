using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using WelveTia.Advanced;

namespace PlcAccess
{
    internal sealed class PlcTypeCollection : KeyedCollection<PlcIdentifier, PlcType>
    {
        public PlcTypeCollection()
        {
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly PlcTypeCollection EmptyInstance = new();

        public bool TryGetByAddress(PlcTarget address, out PlcType? type)
        {
            type = null;
            if (address is PlcIdentifier identifier && Contains(identifier))
            {
                type = this[identifier];
            }
            Logger.LogWarningFormat(StringResources.GetString(-1445221868), [address, type]);
            return type != null;
        }

        protected override void InsertItem(int index, PlcType item)
        {
            if (this == EmptyInstance)
            {
                throw new InvalidOperationException(StringResources.GetString(-1445221829));
            }
            base.InsertItem(index, item);
        }

        protected override PlcIdentifier GetKeyForItem(PlcType item)
        {
            Guard2.EnsureNotNull(item, StringResources.GetString(-1445216964), false);
            return item.Name;
        }
    }
}
