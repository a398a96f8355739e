/*
 * Describes the S5TIME type, whose values are TimeSpans from zero up to 2 h 46 min 30 s. A lazily
 * built shared instance serves the plain type, while Create39 and Create38 build new types tied to
 * a connection and, in Create38, an address.
 */
using System;

/// <summary>
///  <para>Represents the S5TIME type of STEP7,</para>
/// 	<para>TYPE_NAME: S5TIME,</para>
/// 	<para>NUMERIC: FALSE</para>
/// </summary>
internal sealed class S5TimeType : PlcValueType
{
    /// <summary>
    /// 2 h 46 min 30 s equals 9,990 seconds, the upper bound of the range.
    /// </summary>
    public static readonly TimeSpan MaxValue = new TimeSpan( 0, 2, 46, 30, 000);
    public static readonly TimeSpan MinValue = new TimeSpan( 0, 0, 0, 0, 000);

    /// <summary>
    /// initializes a new instance of the S5TimeType class.
    /// </summary>
    /// <param name="encoding">An interface determines internal location in the CPU's memory</param>
    internal S5TimeType( TagDescriptor encoding ) : base( encoding ) { }

    static S5TimeType instance;
    static object syncRoot = new object();

    /// <summary>
    /// Gets the shared instance.
    /// </summary>
    public static S5TimeType GetInstance() {
        lock( syncRoot ) {
            if( instance == null )
                instance = (S5TimeType) PlcTag.Create( PlcDataType.S5Time, typeof( TimeSpan ) );
        }
        return instance;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object CreateInstance() {
        // New values start at MinValue, a zero TimeSpan.
        return MinValue;
    }

    /// <param name="connection"></param>
    public static S5TimeType Create39(PlcValue2 connection) {
        return (S5TimeType)PlcTag.Create( PlcDataType.S5Time, typeof( TimeSpan ), connection );
    }

    /// <param name="connection"></param>
    /// <param name="address"></param>
    public static S5TimeType Create38(PlcValue2 connection, TrimmedName address) {
        return (S5TimeType)PlcTag.Create( PlcDataType.S5Time, typeof( TimeSpan ), connection, address );
    }

    public override ITyped GetTypeInfo() { return new NativeS5Time( this ); }
}
