/*
 * Immutable pairing of a Kind with a count and a flag, with a construction rule that ties the two
 * to the kind.
 */
using System;

/// <summary>
/// Allocation kind with its count.
/// </summary>
internal readonly struct Allocation
{
    private readonly Kind kind;

    private readonly int count;

    private readonly bool flagged;

    public Allocation(Kind kind, int count = 0, bool flagged = true)
    {
        // Only the default Kind may carry a count or a cleared flag; any other Kind needs count 0
        // and flagged true, so a non-default Kind with count 2 throws.
        if (kind != default(Kind) && !(count == 0 && flagged))
        {
            throw new ArgumentException("");
        }

        this.kind = kind;
        this.count = count;
        this.flagged = flagged;
    }

    public Kind Kind()
    {
        return this.kind;
    }

    public int Count()
    {
        return this.count;
    }

    public bool Flagged()
    {
        return this.flagged;
    }
}
