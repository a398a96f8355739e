/*
 * Copies the outcome of PLC reads into a block node's value and status, or folds feedback
 * variables into the status alone. Both apply methods reset the node's shared status object to
 * NoError first and then let each item overwrite its code and type. ApplyReadResults fills an
 * array value chunk by chunk from successive readers, while a scalar value is taken from the first
 * reader whose GetValue call succeeds.
 */
using System;
using System.Collections.Generic;
using WelveTia.Advanced;

internal static class PlcResultApplier
{
    public static void ApplyReadResults(IBlockSource node, System.Collections.Generic.IEnumerable<PlcReader> readers)
    {
        Array chunk, target;
        PlcStatus status;
        object value;
        PlcType type=node.Type;
        status=node.Status;
        // Each failing reader overwrites the code, so the last failure wins; SetType likewise
        // leaves the type of the last reader processed.
        status.SetCode(PlcStatusCode.NoError);
        value=node.Value;
        target=value as Array;
        int offset=0;
        foreach (PlcReader reader in readers)
        {
            if (!reader.IsSuccess())
            {
                status.SetCode(reader.GetStatusCode());
            }
            status.SetType(reader.GetPlcType());
            object result;
            int count;
            object rawValue;
            Exception error;
            // Only a SystemException from GetValue is caught: the status becomes General with that
            // exception attached and the loop moves on to the next reader.
            if (!TryExecute(reader,out rawValue,out error))
            {
                status.SetCode(PlcStatusCode.General);
                status.SetInnerException(error);
            }
            else
            {
                result=rawValue;
                chunk=result as Array;
                if (type.IsArray)
                {
                    if (target==null||target.Length==0)
                    {
                        target=(Array)Activator.CreateInstance(type.FrameworkType,new object[]{type.Length});
                        value=target;
                    }
                    if (chunk!=null)
                    {
                        // Chunks fill the target in order, clipped to the room left: with length
                        // 10 and two 6-element chunks, the copies are 6 then 4, ending at offset
                        // 10.
                        count=Math.Min(target.Length-offset,chunk.Length);
                        Array.Copy(chunk,0,target,offset,count);
                        offset+=count;
                    }
                }
                else
                {
                    // For a scalar, the first successful read decides the value: a non-array
                    // result is used as it is, an empty array keeps the prior value, and any other
                    // array gives its element 0.
                    if (chunk==null)
                    {
                        value=result;
                        break;
                    }
                    if (chunk.Length==0)
                    {
                        break;
                    }
                    value=chunk.GetValue(0);
                    break;
                }
            }
        }
        node.Value=value;
    }

    public static void ApplyFeedbackStatuses(IBlockSource node, System.Collections.Generic.IEnumerable<PlcVariable2> values)
    {
        _ = node.Type;
        PlcStatus status=node.Status;
        status.SetCode(PlcStatusCode.NoError);
        foreach (PlcVariable2 value in values)
        {
            if (!value.IsSuccess())
            {
                status.SetCode(value.GetStatusCode());
            }
            status.SetType(value.DataType());
        }
    }

    internal static bool TryExecute(PlcReader reader, out object value, out System.Exception error)
    {
        value=null;
        error=null;
        try
        {
            value=reader.GetValue();
            return true;
        }
        catch (SystemException ex)
        {
            error=ex;
            return false;
        }
    }

    internal static bool TryInvoke<TRaw, TResult>(TRaw value, Func<TRaw, TResult> converter, out TResult result, out System.Exception error)
    {
        result=default(TResult);
        error=null;
        try
        {
            result=converter(value);
            return true;
        }
        catch (SystemException ex)
        {
            error=ex;
            return false;
        }
    }
}
