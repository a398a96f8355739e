namespace WelveTia.Advanced
{
    /// <summary>
    /// Result information describing a write that was performed on a PLC entity.
    /// </summary>
    public class PlcEntityWriteResult : PlcEntityResult
    {
        /// <summary>
        /// Initializes a new instance of the PlcEntityWriteResult class.
        /// </summary>
        /// <param name="entity">The entity that the result has information about.</param>
        /// <param name="status">The status of the write that was performed on the PLC entity.</param>
        public PlcEntityWriteResult(IPlcEntity entity, PlcStatus status)
            : base(entity, status)
        {
        }
    }
}
