/*
 * Event argument that carries a LicenseStatus, set at construction and replaceable later through
 * the setter overload of Payload.
 */
using System;
using System.Reflection;

/// <summary>
/// Provides license status information.
/// </summary>
[Preserve]
internal sealed class DataEventArgs : EventArgs
{
    /// <summary>
    /// Storage for license status.
    /// </summary>
    private LicenseStatus status;

    /// <summary>
    /// Initializes a new instance of the <see cref="DataEventArgs"/> class.
    /// </summary>
    /// <param name="status">License status.</param>
    public DataEventArgs(LicenseStatus status)
    {
        // Goes through the public setter, so the constructor and later updates store the status
        // the same way.
        this.Payload(status);
    }

    /// <summary>
    /// Gets license status.
    /// </summary>
    /// <returns>License status.</returns>
    public LicenseStatus Payload()
    {
        return this.status;
    }

    /// <summary>
    /// Sets license status.
    /// </summary>
    /// <param name="status">License status.</param>
    public void Payload(LicenseStatus status)
    {
        this.status = status;
    }
}
