using System;

/// <summary>
/// Key sequence of the hidden-text reader (StringResolver). Its values are not rebuilt: the text
/// resource it serves is not part of this build, so the reader fails before it gets here.
/// </summary>
internal static class ValueSequences
{
    internal sealed class ValueSequenceIterator : IGenericEnumerableProvider<int>
    {
        public ValueSequenceIterator(int seed)
        {
        }

        public int Salt { get; set; }

        public IGenericEnumerator<int> GetEnumerator()
        {
            throw new NotSupportedException();
        }

        IBasicEnumerator IEnumeratorProvider.CreateEnumerator()
        {
            return GetEnumerator();
        }
    }
}
