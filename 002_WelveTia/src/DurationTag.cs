/*
 * Tag of a TimeSpan value whose type is a TimeValue. It carries an extra TimeSpan, warn, which
 * defaults to zero and is passed to the base class. All constructors end in the last one, which
 * checks warn against TimeValue.MinValue and TimeValue.MaxValue.
 */
using System;

/// <summary>
/// Tag of a <see cref="TimeSpan"/> value in the CPU's memory.
/// </summary>
internal sealed class DurationTag : TaggedConnection<TimeSpan>
{
    public DurationTag( TrimmedName address ) : this( address, TimeSpan.Zero ) { }
    public DurationTag( TrimmedName address, TimeSpan warn ) : this( TimeValue.GetInstance(), address, warn ) { }
    public DurationTag( PlcValue2 type, TrimmedName address ) : this( TimeValue.GetInstance( type ), address, TimeSpan.Zero ) { }
    public DurationTag( PlcValue2 type, TrimmedName address, TimeSpan warn ) : this( TimeValue.GetInstance( type ), address, warn ) { }
    public DurationTag( TimeValue type, TrimmedName address ) : this( type, address, TimeSpan.Zero ) { }
    public DurationTag( TimeValue type, TrimmedName address, TimeSpan warn ) : base( (PlcTag)type, address, warn ) {
        // The base constructor has already run when this check throws ArgumentOutOfRangeException;
        // values equal to either bound are accepted.
        if( warn < TimeValue.MinValue || warn > TimeValue.MaxValue )
            throw new ArgumentOutOfRangeException(Prompt.InMsgResultBeOfRange);
    }

    public override IPlcNode WithLocation( PlcValue2 encoding ) {
        ArgumentGuard.ValidateNotNull( encoding, nameof( encoding ), false );

        // Directly addressable types keep this instance. Otherwise a copy is bound to the
        // encoding, with the same location, Tag() value and label.
        if( GetDataType().IsDirectlyAddressable() ) return this;

        var result = new DurationTag( (TimeValue)GetDataType().WithSource( encoding ), GetLocation(), Tag() );
        result.SetLabel( GetDisplayText() );
        return result;
    }

    protected override TypeBinding WithDataType( PlcTag type ) {
        var result = new DurationTag( (TimeValue)type, GetLocation(), Tag() );
        result.SetLabel( GetDisplayText() );
        return result;
    }
}
