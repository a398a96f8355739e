namespace Lorvirix
{
    using System;

    /// <summary>
    /// Identifies the model of licencing.
    /// </summary>
    internal enum LicenseModel
    {
        /// <summary>The developer license model.</summary>
        Developer,

        /// <summary>The single license model.</summary>
        Single,

        /// <summary>The runtime license model.</summary>
        Runtime,
    }
}
