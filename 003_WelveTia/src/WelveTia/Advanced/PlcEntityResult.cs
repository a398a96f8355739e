namespace WelveTia.Advanced
{
    /// <summary>
    /// Outcome of an operation on one entity: the entity and the status it ended with.
    /// </summary>
    public abstract class PlcEntityResult : IPlcStatusProvider
    {
        protected PlcEntityResult(IPlcEntity entity, PlcStatus status)
        {
            ArgumentGuard.ValidateNotNull(entity, nameof(entity), false);
            ArgumentGuard.ValidateNotNull(status, nameof(status), false);
            this.Entity = entity;
            this.Status = status;
        }

        public IPlcEntity Entity { get; }

        public PlcStatus Status { get; }
    }
}
