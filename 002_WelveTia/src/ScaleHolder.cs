/// <summary>
/// Holds a scale value.
/// </summary>
internal sealed class ScaleHolder
{
    /// <summary>
    /// Current scale value.
    /// </summary>
    private int start;

    /// <summary>
    /// Initializes a new instance of the <see cref="ScaleHolder"/> class.
    /// </summary>
    public ScaleHolder()
    {
        // A new holder starts at scale 1, not 0.
        this.start = 1;
    }

    /// <summary>
    /// Gets scale value.
    /// </summary>
    /// <returns>Scale value.</returns>
    public int Scale()
    {
        return this.start;
    }

    /// <summary>
    /// Set scale value.
    /// </summary>
    /// <param name="value">Value to set.</param>
    public void Scale(int value)
    {
        // sanity
        ArgumentGuard.ValidateInRange(value, nameof(value), 0, ushort.MaxValue);

        // The guard runs before the assignment and admits 0 through ushort.MaxValue (65535); zero
        // is accepted even though the default is 1.
        this.start = value;
    }
}
