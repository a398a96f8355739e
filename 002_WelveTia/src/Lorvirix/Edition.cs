namespace Lorvirix
{
    /// <summary>
    /// Identifies a product edition.
    /// </summary>
    internal enum Edition
    {
        /// <summary>The evaluation edition.</summary>
        Evaluation,

        /// <summary>The standard edition.</summary>
        Standard,

        /// <summary>The advanced edition.</summary>
        Advanced,

        /// <summary>The expert edition.</summary>
        Expert,
    }
}
