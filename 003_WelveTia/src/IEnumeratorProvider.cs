#pragma warning disable 1591

/// <summary>
/// Supplies an untyped enumerator over its items.
/// </summary>
interface IEnumeratorProvider
{
    IBasicEnumerator CreateEnumerator();
}
