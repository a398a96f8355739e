/*
 * Folds the per-part results of a tag operation back into its container. It resets the status,
 * lets each part's error code and data type overwrite it in turn, and for reads assembles the
 * parts' values into the container's value. Read failures are caught only as SystemException and
 * recorded on the status instead of being thrown.
 */
using System;
using System.Collections.Generic;

using Welrator.Advanced;

internal static class ResultWriter
{
    public static void WriteStatus(IPlcTagContainer container, IEnumerable<TagAccessor2> accessors)
    {
        Array values;
        Array target;
        OperationStatus status;
        object value;
        PlcTag tag = container.GetDataType();
        status = container.Status;
        status.SetResult(default(ErrorCode2));
        value = container.GetValue();
        target = value as Array;
        int offset = 0;
        foreach (TagAccessor2 accessor in accessors)
        {
            if (!accessor.IsDefault())
            {
                status.SetResult(accessor.GetRd());
            }
            status.SetDataType(accessor.GetTag());
            object result;
            int count;
            object readValue;
            Exception error;
            if (!ResultWriter.TryReadValue(accessor, out readValue, out error))
            {
                // A part whose value cannot be read sets the fixed code -5 and its exception on
                // the status and adds nothing to the value. The loop still continues, and a later
                // non-default part overwrites the code.
                status.SetResult((ErrorCode2)(-5));
                status.SetException(error);
                continue;
            }
            result = readValue;
            values = result as Array;
            if (tag.IsArray())
            {
                // An empty or non-array current value is replaced by a new array of the tag's
                // length, built from its CLR type.
                if (target == null || (target.Length == 0))
                {
                    target = (Array)System.Activator.CreateInstance(tag.GetClrType(), new object[] { tag.GetArrayLength() });
                    value = target;
                }
                if (values != null)
                {
                    // Parts are appended at a running offset and clipped at the target's end; for
                    // example, a target of length 10 and two parts of 6 copy 6 and then min(4, 6)
                    // = 4.
                    count = Math.Min(target.Length - offset, values.Length);
                    Array.Copy(values, 0, target, offset, count);
                    offset += count;
                }
            }
            else if (values == null)
            {
                // For a scalar tag the first readable part decides the value. A non-array result
                // is used as is, an array gives its first element, and an empty array leaves the
                // current value.
                value = result;
                break;
            }
            else
            {
                if (values.Length == 0)
                {
                    break;
                }
                value = values.GetValue(0);
                break;
            }
        }
        container.SetValue(value);
        return;
    }
    public static void WriteStatus(IPlcTagContainer container, IEnumerable<FilterItem> items)
    {
        container.GetDataType();
        OperationStatus status = container.Status;
        status.SetResult(default(ErrorCode2));
        foreach (FilterItem item in items)
        {
            if (!item.IsDefault())
            {
                status.SetResult(item.GetResult());
            }
            status.SetDataType(item.GetTag());
        }
        return;
    }
    internal static bool TryReadValue(TagAccessor2 accessor, out object value, out Exception error)
    {
        value = null;
        error = null;
        try
        {
            value = accessor.ReadValue();
            return true;
        }
        catch (SystemException exception)
        {
            error = exception;
            return false;
        }
    }
    /// <summary>
    /// Same pattern as TryReadValue, applied to a converter; exceptions not derived from
    /// SystemException pass through.
    /// </summary>
    internal static bool TryConvert<TRaw, TResult>(TRaw raw, Func<TRaw, TResult> converter, out TResult result, out Exception error)
    {
        result = default(TResult);
        error = null;
        try
        {
            result = converter(raw);
            return true;
        }
        catch (SystemException exception)
        {
            error = exception;
            return false;
        }
    }
}
