/*
 * Holds two immutable items and gives the pair value equality, a hash and text, each built from
 * both items through the EqualityComparer defaults.
 */
using System;
using System.Collections.Generic;

sealed class Pair3<T1, T2>
{
    readonly T1 item1;
    readonly T2 item2;

    public Pair3(T1 item1, T2 item2)
    {
        this.item1 = item1;
        this.item2 = item2;
    }

    public T1 GetFirst()
    {
        return item1;
    }

    public T2 GetSecond()
    {
        return item2;
    }

    public override bool Equals(object o)
    {
        Pair3<T1, T2>? tuple = o as Pair3<T1, T2>;
        // Pairs that are the same reference are equal at once; otherwise both items must match by
        // their default comparers, and objects that are not pairs are never equal.
        return this == tuple || tuple != null && EqualityComparer<T1>.Default.Equals(item1, tuple.item1) && EqualityComparer<T2>.Default.Equals(item2, tuple.item2);
    }

    public override int GetHashCode()
    {
        // Mixes both item hashes with fixed multipliers, so swapping unequal items usually changes
        // the hash.
        return (-1257416395 + EqualityComparer<T1>.Default.GetHashCode(item1)) * -1521134295 + EqualityComparer<T2>.Default.GetHashCode(item2);
    }
    
    public override string ToString()
    {
        // A null item formats as empty text, so a pair of null and 5 gives ", 5".
        return string.Format(null, "{0}, {1}", item1 == null ? (object)null : item1.ToString(), item2 == null ? (object)null : item2.ToString());
    }
}
