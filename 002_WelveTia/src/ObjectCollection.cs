/*
 * A list-backed collection of objects; the second constructor wraps the given list.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal sealed class ObjectCollection : Collection<object>
{

    public ObjectCollection()
    {
    }

    public ObjectCollection(IList<object> list) : base(list)
    {
    }
}
