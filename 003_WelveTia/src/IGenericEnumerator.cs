#pragma warning disable 1591

interface IGenericEnumerator<T> : IBasicEnumerator, IReleasable
{
    /// <summary>
    /// Hides the untyped CurrentValue with a typed one.
    /// </summary>
    new T CurrentValue();
}
