#pragma warning disable 1591

interface IReleasable
{
    /// <summary>
    /// Frees resources held by the implementer.
    /// </summary>
    void Release();
}
