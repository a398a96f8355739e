/*
 * Serves as the base for a tagged controller node whose value is a typed array sized from its tag.
 * The constructor rejects tags that are not arrays, then stores a new default-filled array of the
 * tag's length through SetTag. GetIndex reports that length from the data type.
 */
using System;

/// <summary>
/// Nó de array tipado cujo comprimento é definido pela tag.
/// </summary>
/// <typeparam name="T">Tipo dos elementos do array.</typeparam>
internal abstract class ShapedArray<T> : TaggedConnection<T[]>, IPlcIndexedNode, IPlcNode, IPlcIndexable2<IPlcNode>, IPlcIndexable
{
    /// <summary>
    /// Inicializa uma nova instância de ShapedArray.
    /// </summary>
    /// <param name="tag">Tag que descreve o array.</param>
    /// <param name="name">Nome do nó.</param>
    protected ShapedArray(PlcTag tag, TrimmedName name) : base(tag, name)
    {
        // A tag that is not an array throws before any array is allocated.
        if (!tag.IsArray())
            throw new ArgumentException();

        SetTag(new T[tag.GetArrayLength()]);
    }

    /// <summary>
    /// Retorna o comprimento do array definido pela tag.
    /// </summary>
    public int GetIndex()
    {
        // The length is read from the data type, not from the stored array.
        return GetDataType().GetArrayLength();
    }

    public override string ToString()
    {
        if (GetDataType().Name == GetLocation())
            return string.Format("", GetDataType().GetSource(), GetLocation());

        return string.Format("", GetDataType().ToString(), GetLocation());
    }
}
