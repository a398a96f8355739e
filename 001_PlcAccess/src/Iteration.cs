/// <summary>
/// Declares cursor-style iteration: sources hand out untyped or typed iterators, and typed
/// iterators add a typed Current and Close.
/// </summary>
internal interface ICursorSource
{
    IIterator GetCursor();
}

internal interface ITypedCursorSource<T> : ICursorSource
{
    ITypedIterator<T> GetEnumerator();
}

internal interface IIterator
{
    bool MoveNext();
    object Current();
    void Reset();
}

internal interface ICloseable
{
    void Close();
}

internal interface ITypedIterator<T> : IIterator, ICloseable
{
    new T Current();
}
