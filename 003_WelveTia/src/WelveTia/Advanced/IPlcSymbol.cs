namespace WelveTia.Advanced
{
    /// <summary>
    /// Named entity with an editable description.
    /// </summary>
    public interface IPlcSymbol : IPlcEntity
    {
        string Description { get; set; }

        PlcName Name { get; }
    }
}
