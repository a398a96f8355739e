/*
 * IntVariable, moved out of Implementations.cs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrator.Advanced;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.IO;
using System.Net;

/// <summary>
/// Int型を表すクラス
/// </summary>
internal sealed class IntVariable : PlcValueType
{
    /// <summary>
    /// Shared instance created on the first GetInstance call and reused afterwards.
    /// </summary>
    private static IntVariable? instance = null;
    internal IntVariable(TagDescriptor owner) : base(owner)
    {
    }

    /// <summary>
    /// Guards the lazy creation so two threads cannot each create and store an instance.
    /// </summary>
    private static object syncRoot = new object();
    public static IntVariable GetInstance()
    {
        lock (syncRoot)
        {
            if (instance == null)
            {
                // Created through the PlcTag factory for DInt over int and cast, so the factory
                // must return an IntVariable.
                instance = (IntVariable)PlcTag.Create(PlcDataType.DInt, typeof(int));
            }
        }

        // Read after the lock is released; instance is never reset once set, so callers always get
        // the stored one.
        return instance;
    }

    [SpecialName]
    public override object? CreateInstance()
    {
        // The default is a boxed int 0, matching the int type handed to the factory.
        return 0;
    }

    /// <summary>
    /// Int型を生成する
    /// </summary>
    /// <param name="owner">親アイテム</param>
    /// <returns>生成したオブジェクト</returns>
    public static IntVariable Create5(PlcValue2 owner)
    {
        // Unlike GetInstance, each call goes through the factory with the owner and the result is
        // not cached.
        return (IntVariable)PlcTag.Create(PlcDataType.DInt, typeof(int), owner);
    }

    /// <summary>
    /// Int型を生成する
    /// </summary>
    /// <param name="owner">親アイテム</param>
    /// <param name="name">要素名</param>
    /// <returns>生成したオブジェクト</returns>
    public static IntVariable Create4(PlcValue2 owner, TrimmedName name)
    {
        return (IntVariable)PlcTag.Create(PlcDataType.DInt, typeof(int), owner, name);
    }

    public override ITyped GetTypeInfo()
    {
        // Wraps this type in a new Int32Variable on every call.
        return new Int32Variable(this);
    }
}
