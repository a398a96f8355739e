using System.Runtime.CompilerServices;
using WelveTia.Advanced;

namespace PlcAccess
{
    internal sealed class EmptyTag : OperandAccessor
    {
        internal EmptyTag(LocalPlcDevice device, PlcOperand operand) : base(device, operand)
        {
        }

        [SpecialName]
        public override bool CanRead()
        {
            return false;
        }

        [SpecialName]
        public override int GetSize()
        {
            return 0;
        }

        public override void Refresh()
        {
        }
    }
}
