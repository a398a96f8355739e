/*
 * DoubleArrayVariable, moved out of Implementations.cs.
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
/// double 配列型を表すクラス
/// </summary>
internal sealed class DoubleArrayVariable : VariableBase
{
    /// <summary>
    /// Instances are expected from the Create factories below, which go through PlcTag.Create.
    /// </summary>
    internal DoubleArrayVariable(TagDescriptor owner) : base(owner)
    {
    }

    [SpecialName]
    public override object? CreateInstance()
    {
        // A new zero-filled array sized by the type's array length; for example, length 4 gives
        // four 0.0 entries.
        return new double[GetArrayLength()];
    }

    /// <summary>
    /// double 配列型を生成する
    /// </summary>
    /// <param name="length">配列の長さ</param>
    /// <returns>生成したオブジェクト</returns>
    public static DoubleArrayVariable Create(int length)
    {
        // Length must be 0 to 65535 inclusive: 0 is accepted and later yields an empty array,
        // while 65536 throws.
        ArgumentGuard.ValidateInRange<int>(length, StringTable.Get(1156722560), 0, 65535);
        // The factory is asked for LReal over double with this length, and the result is cast, so
        // it must come back as a DoubleArrayVariable.
        return (DoubleArrayVariable)PlcTag.Create(PlcDataType.LReal, typeof(double), length);
    }

    /// <summary>
    /// double 配列型を生成する
    /// </summary>
    /// <param name="owner">親アイテム</param>
    /// <param name="length">配列の長さ</param>
    /// <returns>生成したオブジェクト</returns>
    public static DoubleArrayVariable Create3(PlcValue2 owner, int length)
    {
        ArgumentGuard.ValidateInRange<int>(length, StringTable.Get(1156722560), 0, 65535);
        // Same range rule as Create, with owner also passed to the factory.
        return (DoubleArrayVariable)PlcTag.Create(PlcDataType.LReal, typeof(double), owner, length);
    }

    /// <summary>
    /// double 配列型を生成する
    /// </summary>
    /// <param name="owner">親アイテム</param>
    /// <param name="name">要素名</param>
    /// <param name="length">配列の長さ</param>
    /// <returns>生成したオブジェクト</returns>
    public static DoubleArrayVariable Create2(PlcValue2 owner, TrimmedName name, int length)
    {
        ArgumentGuard.ValidateInRange<int>(length, StringTable.Get(1156722560), 0, 65535);
        // Same range rule, with owner and name passed to the factory.
        return (DoubleArrayVariable)PlcTag.Create(PlcDataType.LReal, typeof(double), owner, name, length);
    }

    public override ITyped GetTypeInfo()
    {
        // Returns a new LRealArray wrapper on every call.
        return new LRealArray(this);
    }
}
