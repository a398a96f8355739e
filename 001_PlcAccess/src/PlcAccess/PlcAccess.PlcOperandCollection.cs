/*
 * Keeps operand accessors in order and lets them be looked up by the operand each one reports.
 */
using WelveTia.Advanced;
using System.Collections.ObjectModel;

namespace PlcAccess
{
    internal sealed class PlcOperandCollection : KeyedCollection<PlcOperand, OperandAccessor>
    {
        internal PlcOperandCollection()
        {
        }

        /// <summary>
        /// Adding a second accessor for the same operand throws ArgumentException from
        /// KeyedCollection.
        /// </summary>
        protected override PlcOperand GetKeyForItem(OperandAccessor item)
        {
            Guard2.EnsureNotNull(item, StringResources.GetString(-1445216964), false);
            return item.GetOperand();
        }
    }
}
