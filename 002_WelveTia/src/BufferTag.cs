/*
 * Handles string tags through a single raw buffer, result, which is passed by reference into read
 * and write callbacks and stored back after each call. The constructor accepts only String tags
 * and immediately runs WriteString with the tag's area, area number, byte offset and array length.
 * Reads run ReadString over the same buffer and cast the outcome to TResult.
 */
using System;

/// <summary>
/// 以缓冲区读写字符串的标签
/// </summary>
internal sealed class BufferTag<TRaw, TResult> : GenericValue<TRaw, TResult> {

    #region Private Variables

    /// <summary>
    /// 原始数据
    /// </summary>
    TRaw result;

    #endregion

    /// <param name="type"></param>
    public BufferTag( PlcTag type ) : base( type ) {
        result = default( TRaw );
        // Any other data type throws NotSupportedException, so construction fails for every tag
        // that is not a String.
        if( GetTag().GetDataType() == PlcDataType.String ) {
            WriteWith<string>( WriteString );
        } else
            throw new NotSupportedException();
    }

    #region Internal Methods

    /// <summary>
    /// 实现了 System.String 类型的读
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override TResult ReadValue2() {
        if( GetTag().GetDataType() == PlcDataType.String ) {
            TResult obj = (TResult)(object)ReadConverted<string, string>( ReadString );
            // A null string is reported as string.Empty, so callers never receive null for a
            // String tag.
            return (object)obj == null ? (TResult)(object)string.Empty : obj;
        }
        return default( TResult );
    }

    #endregion

    #region 解码方法

    /// <typeparam name="TRawData">对应 protocol 的数据类型</typeparam>
    /// <typeparam name="TResultData">实现了响应的数据类型</typeparam>
    TResultData ReadConverted<TRawData, TResultData>( RawValueAction<TRawData> func ) {
        return ReadWith( func, IdentityConverter<TRawData, TResultData>.Converter ?? ( IdentityConverter<TRawData, TResultData>.Converter = IdentityConverter<TRawData, TResultData>.Instance.Convert ) );
    }

    /// <param name="converter"></param>
    TResultData ReadWith<TRawData, TResultData>( RawValueAction<TRawData> func, Func<TRawData, TResultData> converter ) {
        // The round trip through object requires result to be null or a TRawData; otherwise the
        // cast throws InvalidCastException.
        TRawData obj = (TRawData)(object)result;
        func( ref obj );
        result = (TRaw)(object)obj;

        return converter( obj );
    }

    /// <param name="func"></param>
    void WriteWith<TRawData>( RawReadDelegate<TRawData> func ) {
        PlcAddress2 key = GetTag().Create();
        TRawData obj = (TRawData)(object)result;
        // An area number of -1 is passed as 0, while for example an area number of 3 is passed
        // unchanged.
        func( DataTypeMapper.ToChar( key.GetAreaType() ),
            key.GetAreaNumber() == -1 ? 0 : key.GetAreaNumber(),
            key.GetByteOffset(), GetTag().GetArrayLength(),
            ref obj );
        result = (TRaw)(object)obj;
    }

    [Serializable]
    private sealed class IdentityConverter<T2, T3> {
        public static Func<T2, T3> Converter;
        public static readonly IdentityConverter<T2, T3> Instance = new IdentityConverter<T2, T3>();

        internal T3 Convert( T2 value ) {
            // Only casts through object, so it succeeds when the value is null or is already a T3.
            return (T3)(object)value;
        }
    }

    delegate int RawReadDelegate<T>( char area, int bit, int index, int entry, ref T result );

    delegate int RawValueAction<T>( ref T result );

    #endregion

}
