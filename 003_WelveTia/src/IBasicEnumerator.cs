#pragma warning disable 1591

/// <summary>
/// Minimal cursor: MoveNext before CurrentValue; Reset restarts.
/// </summary>
interface IBasicEnumerator
{
    bool MoveNext();
    object CurrentValue();
    void Reset();
}
