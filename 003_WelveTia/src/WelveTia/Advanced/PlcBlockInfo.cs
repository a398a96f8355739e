using System.Collections.ObjectModel;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Information about one block (operand) of a device; Refresh reads it again from the device.
    /// </summary>
    public abstract class PlcBlockInfo
    {
        public PlcDevice Device { get; internal set; }

        public abstract bool Exists { get; }

        public PlcOperand Operand { get; internal set; }

        public abstract int Size { get; }

        public abstract void Refresh();
    }

    public class PlcBlockInfoCollection : KeyedCollection<PlcOperand, PlcBlockInfo>
    {
        protected override PlcOperand GetKeyForItem(PlcBlockInfo item)
        {
            return item.Operand;
        }
    }
}
