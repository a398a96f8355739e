#pragma warning disable 1591

interface IGenericEnumerableProvider<T> : IEnumeratorProvider
{
    /// <summary>
    /// Typed enumerator that also exposes Release for cleanup.
    /// </summary>
    IGenericEnumerator<T> GetEnumerator();
}
