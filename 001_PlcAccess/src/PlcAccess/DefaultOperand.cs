namespace PlcAccess
{
    internal sealed class DefaultOperand : PlcSessionContext
    {
        public DefaultOperand(IHasPlcType owner, PlcStatus status) : base(owner, status)
        {
        }
    }
}
