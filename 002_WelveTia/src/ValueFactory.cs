/*
 * Builds the typed variable that matches a tag's data type, and wraps the tag's Create result as a
 * PlcValue2 for it. Numeric, bool, byte and char types get an array variable sized by
 * GetArrayLength when the tag is an array, and a scalar variable otherwise. Date and time types
 * always get a scalar variable, and String passes the length to its variable. Create<T> narrows
 * the result to an observable of T, and CreateWithValue creates a variable and then hands it a
 * value.
 */
using System;

static class ValueFactory
{
    /// <summary>
    /// Throws ArgumentException when the variable built for the tag does not implement
    /// IPlcObservable&lt;T&gt;, for example when T does not match the tag's data type.
    /// </summary>
    public static IPlcObservable<T> Create<T>(PlcTag jce)
    {
        var jv = Create(jce);

        if (jv is IPlcObservable<T> jvt)
        {
            return jvt;
        }
        else
        {
            throw new ArgumentException();
        }
    }

    /// <summary>
    /// Throws for a null tag, NotSupportedException for the Unknown type, and ArgumentException for
    /// any data type that none of the branches below handles.
    /// </summary>
    public static IPlcVariable Create(PlcTag jce)
    {
        ArgumentGuard.ValidateNotNull(jce, "jce", false);

        PlcDataType rawType = jce.GetDataType();

        if (rawType == PlcDataType.Unknown)
        {
            throw new NotSupportedException("PLC-Variable with raw type 'Unknown' currently not supported!");
        }

        // Each branch casts the tag's Create result to PlcValue2, so a result of any other type
        // fails with InvalidCastException before a variable is built.
        if (rawType == PlcDataType.Bool)
            {
                if (jce.IsArray())
                    return new BoolView((PlcValue2)jce.Create(), jce.GetArrayLength());
                else
                    return new BoolTag((PlcValue2)jce.Create());
            }
            else if (rawType == PlcDataType.Byte)
            {
                if (jce.IsArray())
                    return new ByteArrayValue2((PlcValue2)jce.Create(), jce.GetArrayLength());
                else
                    return new ByteTag((PlcValue2)jce.Create());
            }
            else if (rawType == PlcDataType.Char)
            {
                if (jce.IsArray())
                    return new CharArrayValueHandle((PlcValue2)jce.Create(), jce.GetArrayLength());
                else
                    return new CharTag((PlcValue2)jce.Create());
            }
            else if (rawType == PlcDataType.Int)
            {
                if (jce.IsArray())
                    return new NativeInt16Array((PlcValue2)jce.Create(), jce.GetArrayLength());
                else
                    return new Int16Tag((PlcValue2)jce.Create());
            }
            else if (rawType == PlcDataType.Word)
            {
                if (jce.IsArray())
                    return new UInt16ArrayTag((PlcValue2)jce.Create(), jce.GetArrayLength());
                else
                    return new UInt16Variable((PlcValue2)jce.Create());
            }
            else if (rawType == PlcDataType.DInt)
            {
                if (jce.IsArray())
                    return new Int32ArrayTag((PlcValue2)jce.Create(), jce.GetArrayLength());
                else
                    return new Int32Variable((PlcValue2)jce.Create());
            }
            else if (rawType == PlcDataType.DWord)
            {
                if (jce.IsArray())
                    return new UInt32ArrayVariable((PlcValue2)jce.Create(), jce.GetArrayLength());
                else
                    return new UInt32Tag((PlcValue2)jce.Create());
            }
            else if (rawType == PlcDataType.LInt)
            {
                if (jce.IsArray())
                    return new Int64Array((PlcValue2)jce.Create(), jce.GetArrayLength());
                else
                    return new Int64Value((PlcValue2)jce.Create());
            }
            else if (rawType == PlcDataType.LWord)
            {
                if (jce.IsArray())
                    return new UInt64Array((PlcValue2)jce.Create(), jce.GetArrayLength());
                else
                    return new LWordFormatter((PlcValue2)jce.Create());
            }
            else if (rawType == PlcDataType.Real)
            {
                if (jce.IsArray())
                    return new RealArrayVariable((PlcValue2)jce.Create(), jce.GetArrayLength());
                else
                    return new RealTag((PlcValue2)jce.Create());
            }
            else if (rawType == PlcDataType.LReal)
            {
                if (jce.IsArray())
                    return new LRealArray((PlcValue2)jce.Create(), jce.GetArrayLength());
                else
                    return new LRealVariable((PlcValue2)jce.Create());
            }
            else if (rawType == PlcDataType.Double)
            {
                // Double maps to ArrayView for arrays and LRealTag for scalars, apart from the
                // LReal branch above.
                if (jce.IsArray())
                    return new ArrayView((PlcValue2)jce.Create(), jce.GetArrayLength());
                else
                    return new LRealTag((PlcValue2)jce.Create());
            }
            else if (rawType == PlcDataType.Date)
            {
                // Date and time types ignore IsArray, so an array tag of these types still yields
                // a single scalar variable.
                return new DateTag((PlcValue2)jce.Create());
            }
            else if (rawType == PlcDataType.Time)
            {
                return new PlcTime2((PlcValue2)jce.Create());
            }
            else if (rawType == PlcDataType.TimeOfDay)
            {
                return new TimeOfDayValue((PlcValue2)jce.Create());
            }
            else if (rawType == PlcDataType.S5Time)
            {
                return new NativeS5Time((PlcValue2)jce.Create());
            }
            else if (rawType == PlcDataType.DateTime)
            {
                return new DateTimeVariable2((PlcValue2)jce.Create());
            }
            else if (rawType == PlcDataType.DateTimeLong)
            {
                return new DateTimeVariable((PlcValue2)jce.Create());
            }
            else if (rawType == PlcDataType.String)
            {
                // A String tag's GetArrayLength value is passed on as the string's length.
                return new StringVariable((PlcValue2)jce.Create(), jce.GetArrayLength());
            }

        throw new ArgumentException();
    }

    /// <summary>
    /// Builds the variable through Create, so the same exceptions apply, then passes defaultValue
    /// to StoreValue before returning the variable.
    /// </summary>
    public static IPlcVariable CreateWithValue(PlcTag jce, object defaultValue)
    {
        IPlcVariable jobVar = Create(jce);
        jobVar.StoreValue(defaultValue);
        return jobVar;
    }
}
