/*
 * Provides the pieces a controller-access layer builds on. A host context takes its name, label,
 * version and process path from the start-up assembly's build details. Attribute helpers treat a
 * TypeLoadException as "no attribute". There are static settings, a compiled regex assembled from
 * string-table fragments, and typed variables. The short, double and float variables end their
 * constructor chains in the base with a data type, name and initial value, and build copies
 * rebound to a new parent or type that keep location, tag and display text. DateTimeVariable
 * range-checks every value it stores and converts to and from a 12-byte layout, and
 * ConfigurationSettings derives its boolean queries from which trimmed strings are present.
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
/// Answers name, label, version and process path from the build details of the start-up assembly,
/// and falls back to the ApplicationHost base value whenever those details or the looked-up value
/// are null.
/// </summary>
internal abstract class HostContext : ApplicationHost
{
    /// <summary>
    /// 一度初期化されたら使い回される前提の情報
    /// </summary>
    readonly BuildInfo buildInfo;

    readonly LicenseManager licenseManager;

    protected HostContext()
    {
        // The entry assembly is tried first so the build details describe the program that started
        // the process; GetEntryAssembly returns null when the process was not started from a
        // managed executable, which is why a fallback follows.
        Assembly curAssembly = Assembly.GetEntryAssembly();
        if (curAssembly == null)
            curAssembly = Assembly.GetCallingAssembly();

        // If both lookups give null, buildInfo stays null and the overrides that use ?. fall
        // through to the base values.
        if (curAssembly != null)
            buildInfo = new BuildInfo(curAssembly);
    }

    /// <summary>
    /// Uses the base's per-thread instance, while GetCurrentScope uses the base's current instance;
    /// the two lookups need not give the same host.
    /// </summary>
    public static HostContext GetCurrent2()
    {
        // The as-cast gives null both when there is no thread instance and when it is an
        // ApplicationHost of another kind, so callers must check for null.
        return ApplicationHost.GetThreadInstance() as HostContext;
    }

    public static LicenseManager GetCurrentScope()
    {
        // The ?. chain makes this return null instead of throwing when the current host is missing
        // or is not a HostContext; otherwise it goes through the virtual GetScope, so an override
        // takes effect here too.
        return (ApplicationHost.GetCurrent() as HostContext)?.GetScope();
    }

    [SpecialName]
    public override string GetProcessFileName()
    {
        // The base value goes through TrimOrNull, and only a null result there triggers the
        // fallback to the build assembly's location.
        string filePath = StringExtensions.TrimOrNull(base.GetProcessFileName());
        if (filePath == null)
        {
            // With no build details the null is returned unchanged, so callers of this override
            // must handle a null path.
            if (buildInfo != null)
                filePath = Path.GetFullPath(buildInfo.GetAssembly().Location);
        }
        return filePath;
    }

    [SpecialName]
    public override string GetName()
    {
        // Build details win; a missing buildInfo or a null name from it falls back to the base
        // name.
        return buildInfo?.GetName() ?? base.GetName();
    }

    /// <summary>
    /// Virtual so a derived host can supply its own scope; the static GetCurrentScope calls this
    /// method rather than reading the field.
    /// </summary>
    public virtual LicenseManager GetScope()
    {
        return licenseManager;
    }

    [SpecialName]
    public override string GetLabel()
    {
        // A null label from the build details falls back to the base label.
        return buildInfo.GetLabel() ?? base.GetLabel();
    }

    [SpecialName]
    public override Version GetAppVersion()
    {
        // Same order as GetName: the build version first, then the base version when buildInfo or
        // its version is null.
        return buildInfo?.GetVersion() ?? base.GetAppVersion();
    }
}
/// <summary>
/// Process-wide static values, exposed for reading only. The private constructor prevents instances
/// and the setters are private, so only code inside this class can change them.
/// </summary>
internal sealed class SharedState
{
    /// <summary>
    /// Every value starts unset, null for the nullable ones and false for isEnabled, and callers
    /// see these until a private setter runs.
    /// </summary>
    static DateTime? lastUpdated = null;
    static int? retryCount = null;
    static string? label = null;
    static bool isEnabled = false;

    private SharedState()
    {
    }

    public static DateTime? GetLastUpdated()
    {
        return lastUpdated;
    }


    private static void SetLastUpdated(DateTime? v)
    {
        lastUpdated = v;
    }


    public static int? GetRetryCount()
    {
        return retryCount;
    }


    private static void SetRetryCount(int? v)
    {
        retryCount = v;
    }

    public static string? GetLabel()
    {
        return label;
    }


    private static void SetLabel(string? v)
    {
        label = v;
    }


    public static bool GetIsEnabled()
    {
        return isEnabled;
    }

    private static void SetIsEnabled(bool v)
    {
        isEnabled = v;
    }
}
/// <summary>
/// Regex whose pattern depends only on the NativeStandard value given; that value is kept so
/// GetSource can report which variant was built.
/// </summary>
[Serializable]
internal sealed class PatternRegex : Regex
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private NativeStandard options;

    /// <summary>
    /// BuildPattern and GetOptions are static because they run as base-constructor arguments before
    /// this instance exists. The static fragment fields they read are set by the type initializer
    /// before any instance constructor runs, even though they are declared below.
    /// </summary>
    public PatternRegex(NativeStandard options) : base(BuildPattern(options), GetOptions())
    {
        this.options = options;
    }

    /// <summary>
    /// Shared fragments loaded once from the string table; both BuildPattern branches embed all
    /// three.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly string PrefixPattern = StringTable.Get(1156721202);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly string BodyPattern = StringTable.Get(1156721190);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly string SuffixPattern = StringTable.Get(1156724093);

    /// <summary>
    /// Deserialization constructor for Regex's serialization support; it passes the serialized
    /// state to the base.
    /// </summary>
    private PatternRegex(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
    }

    public NativeStandard GetSource()
    {
        return options;
    }

    private static RegexOptions GetOptions()
    {
        // IgnoreCase and Singleline change matching (case-insensitive, and . also matches
        // newlines). IgnorePatternWhitespace makes unescaped spaces in the assembled pattern
        // ignored and # start a comment, so literal spaces in the fragments must be escaped.
        // Compiled trades slower construction for faster matching.
        return RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace;
    }

    private static string BuildPattern(NativeStandard options)
    {
        // Both branches build the same outline from the same suffix, prefix, body and first joined
        // list. In the second joined list they keep the second, fourth and eighth items and differ
        // in the other five, and which set is used depends only on whether options is None.
        if (options == NativeStandard.None)
        {
            return StringTable.Get(1156723993) + SuffixPattern + StringTable.Get(1156720925) + string.Join(StringTable.Get(1156720900), StringTable.Get(1156720948), StringTable.Get(1156723982)) + StringTable.Get(1156724020) + PrefixPattern + StringTable.Get(1156724010) + BodyPattern + StringTable.Get(1156720925) + string.Join(StringTable.Get(1156720900), StringTable.Get(1156720908), StringTable.Get(1156720931), StringTable.Get(1156720939), StringTable.Get(1156720851), StringTable.Get(1156720859), StringTable.Get(1156720835), StringTable.Get(1156720842), StringTable.Get(1156720881)) + StringTable.Get(1156723935);
        }
        return StringTable.Get(1156723993) + SuffixPattern + StringTable.Get(1156720925) + string.Join(StringTable.Get(1156720900), StringTable.Get(1156720948), StringTable.Get(1156723982)) + StringTable.Get(1156724020) + PrefixPattern + StringTable.Get(1156724010) + BodyPattern + StringTable.Get(1156720925) + string.Join(StringTable.Get(1156720900), StringTable.Get(1156720753), StringTable.Get(1156720931), StringTable.Get(1156720761), StringTable.Get(1156720851), StringTable.Get(1156720737), StringTable.Get(1156720745), StringTable.Get(1156720656), StringTable.Get(1156720881)) + StringTable.Get(1156723935);
    }
}
/// <summary>
/// Int (short) 型のデータアイテム
/// </summary>
internal sealed class ShortVariable : TaggedConnection<short>
{
    /// <summary>
    /// 初期値 0 
    /// </summary>
    /// <param name="name"><see cref="ShortVariable"/> の Value Item の名前</param>
    public ShortVariable(TrimmedName name) : this(name, (short)0)
    {
    }

    /// <summary>
    /// Int (short) を初期化する
    /// </summary>
    /// <param name="name"><see cref="ShortVariable"/> の Value Item の名前</param>
    /// <param name="initialValue"><see cref="ShortVariable"/> の初期値</param>
    public ShortVariable(TrimmedName name, short initialValue) : this(Int16DataType.GetInstance(), name, initialValue)
    {
    }

    /// <summary>
    /// Int (short) を初期化する
    /// </summary>
    /// <param name="parent"><see cref="ShortVariable"/> の親ノード</param>
    /// <param name="name"><see cref="ShortVariable"/> の Value Item の名前</param>
    public ShortVariable(PlcValue2 parent, TrimmedName name) : this(Int16DataType.Create43(parent), name)
    {
    }

    /// <summary>
    /// Int (short) を初期化する
    /// </summary>
    /// <param name="parent"><see cref="ShortVariable"/> の親ノード</param>
    /// <param name="name"><see cref="ShortVariable"/> の Value Item の名前</param>
    /// <param name="initialValue"><see cref="ShortVariable"/> の初期値</param>
    public ShortVariable(PlcValue2 parent, TrimmedName name, short initialValue) : this(Int16DataType.Create43(parent), name, initialValue)
    {
    }

    /// <summary>
    /// Int (short) を初期化する
    /// </summary>
    /// <param name="type">Int (short) の型</param>
    /// <param name="name"><see cref="ShortVariable"/> の Value Item の名前</param>
    public ShortVariable(Int16DataType type, TrimmedName name) : this(type, name, (short)0)
    {
    }

    /// <summary>
    /// Int (short) を初期化する
    /// </summary>
    /// <param name="type">Int (short) の型</param>
    /// <param name="name"><see cref="ShortVariable"/> の Value Item の名前</param>
    /// <param name="initialValue"><see cref="ShortVariable"/> の初期値</param>
    public ShortVariable(Int16DataType type, TrimmedName name, short initialValue) : base(type, name, initialValue)
    {
    }

    /// <summary>
    /// このオブジェクトの複製
    /// </summary>
    /// <param name="parent">複製先の親ノード</param>
    /// <returns>複製されたオブジェクト</returns>
    public override IPlcNode WithLocation(PlcValue2 parent)
    {
        // parent is checked even when the instance is returned unchanged below.
        ArgumentGuard.ValidateNotNull(parent, StringTable.Get(1156722583), false);

        // A directly addressable data type needs no rebinding, so the same instance is returned
        // rather than a copy.
        if (GetDataType().IsDirectlyAddressable())
            return this;

        // The copy gets the data type rebound to parent and keeps location and Tag(). The cast
        // assumes WithSource keeps the Int16DataType kind and throws InvalidCastException
        // otherwise.
        ShortVariable cloned = new((Int16DataType)GetDataType().WithSource(parent), GetLocation(), Tag());
        // The constructor takes no label, so the display text is copied separately to keep it
        // visible on the copy.
        cloned.SetLabel(GetDisplayText());

        return cloned;
    }

    protected override TypeBinding WithDataType(PlcTag type)
    {
        // Builds a copy with a replacement type; the cast requires that type to be an
        // Int16DataType.
        ShortVariable cloned = new((Int16DataType)type, GetLocation(), Tag());
        cloned.SetLabel(GetDisplayText());

        return cloned;
    }
}
/// <summary>
/// 値を持たない架空のデータアイテム
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
internal sealed class ArrayElement : IPlcVariable, INamed, ITyped, IHasStatus, IPlcIndexable2<IPlcVariable>, IPlcIndexable, ISupportInitialize
{
    /// <summary>
    /// Backing fields for the members below: description, value and status are only held in memory,
    /// and name and type are set once by the public constructor.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string? description;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TrimmedName name;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private OperationStatus status;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private object? value;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PlcTag type;

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="parent"></param>
    public ArrayElement(PlcAddress2 parent) : this(parent, 1)
    {
    }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="count">配列の要素数</param>
    public ArrayElement(PlcAddress2 parent, int count) : this()
    {
        // parent must be non-null and count at least 1; count 0 throws, and the single-argument
        // constructor passes 1.
        ArgumentGuard.ValidateNotNull(parent, StringTable.Get(1156720086), false);
        ArgumentGuard.ValidateInRange<int>(count, StringTable.Get(1156722560), 1, int.MaxValue);

        // 配列の名前は常にこれ
        name = (TrimmedName)StringTable.Get(1156724276);
        // The element type is Empty over void, so it describes an address and a size but no
        // readable data; the cast requires parent to be a PlcValue2 at run time.
        type = PlcTag.Create(PlcDataType.Empty, typeof(void), (PlcValue2)parent, count);
    }

    /// <summary>
    /// Chained first by the public constructor, so status already holds a fresh object before name
    /// and type are set.
    /// </summary>
    private ArrayElement()
    {
        status = new();
    }
    /// <summary>
    /// The change and connection hooks accept a handler and drop it, so this element never calls
    /// subscribers.
    /// </summary>
    void IPlcVariable.AddChangedHandler(ErrorEventHandler value)
    {
    }

    void IPlcVariable.RemoveChangedHandler(ErrorEventHandler value)
    {
    }

    /// <summary>
    /// 説明の取得、設定
    /// </summary>
    public string? Description 
    {
        get
        {
            return description;
        }

        set
        {
            description = value;
        }
    }
    /// <summary>
    /// 名前の取得
    /// </summary>
    public TrimmedName Name
    {
        get
        {
            return name;
        }
    }

    /// <summary>
    /// Explicit implementation: the status is only reachable through an IHasStatus reference.
    /// </summary>
    OperationStatus IHasStatus.Status
    {
        get
        {
            return status;
        }
    }
    /// <summary>
    /// 直接登録された、任意の目的に使えるオブジェクト
    /// </summary>
    [SpecialName]
    public object? GetValue()
    {
        // A plain slot kept in memory; nothing here checks it or sends it anywhere.
        return value;
    }

    /// <summary>
    /// 直接登録された、任意の目的に使えるオブジェクト
    /// </summary>
    [SpecialName]
    public void SetValue(object? value)
    {
        this.value = value;
    }
    /// <summary>
    /// 型の取得
    /// </summary>
    public PlcTag Type 
    {
        get
        {
            return type;
        }
    }

    /// <summary>
    /// A placeholder has no initial value, so null is reported.
    /// </summary>
    object? IPlcVariable.GetInitialValue()
    {
        return null;
    }

    void IPlcVariable.StoreValue(object? value)
    {
    }

    void ISupportInitialize.BeginInit()
    {
        // 何もしない
    }

    void ISupportInitialize.EndInit()
    {
        // 何もしない
    }

    /// <summary>
    /// 指定のプラグインインスタンスによって直接登録された、任意の目的に使えるオブジェクトを取得する
    /// </summary>
    /// <param name="plugin">呼び出し元のプラグイン</param>
    /// <returns>登録されたオブジェクト</returns>
    object? IPlcVariable.GetValue(IPlcDevice2 plugin)
    {
        // The argument is still checked for null, but nothing is stored per plugin, so the result
        // is always null.
        ArgumentGuard.ValidateNotNull(plugin, StringTable.Get(1156720309), false);

        return null;
    }

    /// <summary>
    /// 指定の PlcDeviceConnection インスタンスによって直接登録された、任意の目的に使えるオブジェクトを取得する
    /// </summary>
    /// <param name="dc">呼び出し元の PlcDeviceConnection</param>
    /// <returns>登録されたオブジェクト</returns>
    object? IPlcVariable.GetValue(PlcDeviceConnection dc)
    {
        // Same pattern per connection: check the argument, then return null.
        ArgumentGuard.ValidateNotNull(dc, StringTable.Get(1156722088), false);

        return null;
    }

    /// <summary>
    /// 値が null かどうかを返します。
    /// </summary>
    /// <param name="e"></param>
    /// <returns>true:nullである false:nullではない</returns>
    public bool IsValidValue(object? e)
    {
        // Only null counts as acceptable, which fits an element that holds no data; for example,
        // IsValidValue(0) is false.
        return e == null;
    }
    /// <summary>
    /// 値が null かどうかを返します。
    /// </summary>
    /// <param name="e"></param>
    /// <returns>true:nullである false:nullではない</returns>
    public bool IsValidType(object? e)
    {
        // The same rule applies to types: only null passes.
        return e == null;
    }
    /// <summary>
    /// 1つの <see cref="IPlcVariable"/> を表す新しいインスタンスを生成します。
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <returns><see cref="IPlcVariable"/> インスタンス</returns>
    public IPlcVariable GetChild(int index)
    {
        // Missing indexes are filled with 0 through the chain, so GetChild(3) ends as GetChild(3,
        // 0, 0).
        return GetChild(index, 0);
    }
    /// <summary>
    /// 1つの <see cref="IPlcVariable"/> を表す新しいインスタンスを生成します。
    /// </summary>
    /// <param name="index">インデックス</param>
    /// <returns><see cref="IPlcVariable"/> インスタンス</returns>
    IPlcIndexable IPlcIndexable.GetChild(int index)
    {
        // The explicit interface forms forward to the public overloads, so both views return the
        // same kind of child.
        return GetChild(index);
    }
    /// <summary>
    /// 2つの <see cref="IPlcVariable"/> を表す新しいインスタンスを生成します。
    /// </summary>
    /// <param name="index1">インデックス1</param>
    /// <param name="index2">インデックス2</param>
    /// <returns><see cref="IPlcVariable"/> インスタンス</returns>
    public IPlcVariable GetChild(int index1, int index2)
    {
        return GetChild(index1, index2, 0);
    }
    /// <summary>
    /// 2つの <see cref="IPlcVariable"/> を表す新しいインスタンスを生成します。
    /// </summary>
    /// <param name="index1">インデックス1</param>
    /// <param name="index2">インデックス2</param>
    /// <returns><see cref="IPlcVariable"/> インスタンス</returns>
    IPlcIndexable IPlcIndexable.GetChild(int index1, int index2)
    {
        return GetChild(index1, index2);
    }
    /// <summary>
    /// 3つの <see cref="IPlcVariable"/> を表す新しいインスタンスを生成します。
    /// </summary>
    /// <param name="index1">インデックス1</param>
    /// <param name="index2">インデックス2</param>
    /// <param name="index3">インデックス3</param>
    /// <returns><see cref="IPlcVariable"/> インスタンス</returns>
    public IPlcVariable GetChild(int index1, int index2, int index3)
    {
        // Each child is a new placeholder at the address that Offset gives on a fresh address from
        // type.Create(), with the same array length, so indexing never reaches controller data.
        return new ArrayElement(type.Create().Offset(index1, index2, index3), type.GetArrayLength());
    }
    /// <summary>
    /// 3つの <see cref="IPlcVariable"/> を表す新しいインスタンスを生成します。
    /// </summary>
    /// <param name="index1">インデックス1</param>
    /// <param name="index2">インデックス2</param>
    /// <param name="index3">インデックス3</param>
    /// <returns><see cref="IPlcVariable"/> インスタンス</returns>
    IPlcIndexable IPlcIndexable.GetChild(int index1, int index2, int index3)
    {
        return GetChild(index1, index2, index3);
    }
    /// <summary>
    /// <see cref="IPlcVariable"/> を表す新しいインスタンスを生成します。
    /// </summary>
    /// <param name="type">インスタンスのアドレス</param>
    /// <returns><see cref="IPlcVariable"/> インスタンス</returns>
    public IPlcVariable GetChild(PlcAddress2 type)
    {
        // The parameter named type is an address; the placeholder is built directly at it and
        // keeps this element's array length.
        ArgumentGuard.ValidateNotNull(type, StringTable.Get(1156720086), false);
        return new ArrayElement(type, this.type.GetArrayLength());
    }
    /// <summary>
    /// <see cref="IPlcVariable"/> を表す新しいインスタンスを生成します。
    /// </summary>
    /// <param name="type">インスタンスのアドレス</param>
    /// <returns><see cref="IPlcVariable"/> インスタンス</returns>
    IPlcIndexable IPlcIndexable.GetChild(PlcAddress2 type)
    {
        return GetChild(type);
    }
    /// <summary>
    /// The connection and write methods only check their argument; no value is stored or sent.
    /// </summary>
    void IPlcVariable.SetValueOn(IPlcDevice2 plugin)
    {
        ArgumentGuard.ValidateNotNull(plugin, StringTable.Get(1156720309), false);
    }

    void IPlcVariable.SetValueOn(IPlcDevice2 plugin, object? value)
    {
        ArgumentGuard.ValidateNotNull(plugin, StringTable.Get(1156720309), false);
    }

    void IPlcVariable.SetValueOnConnection(PlcDeviceConnection dc)
    {
        ArgumentGuard.ValidateNotNull(dc, StringTable.Get(1156722088), false);
    }

    void IPlcVariable.SetValueOnConnection(PlcDeviceConnection dc, object? value)
    {
        ArgumentGuard.ValidateNotNull(dc, StringTable.Get(1156722088), false);
    }

    /// <summary>
    /// 文字列化
    /// </summary>
    /// <returns>文字列</returns>
    public override string ToString()
    {
        // The same string-table text is returned whatever the element's address.
        return StringTable.Get(1156722512);
    }

    /// <summary>
    /// Accepts any value without checks, in line with the element holding no data.
    /// </summary>
    public void ValidateValue(object value)
    {
    }
}
/// <summary>
/// double 型のデータアイテム
/// </summary>
internal sealed class DoubleVariable : TaggedConnection<double>
{
    /// <summary>
    /// 初期値 0 
    /// </summary>
    /// <param name="name"><see cref="DoubleVariable"/> の Value Item の名前</param>
    public DoubleVariable(TrimmedName name) : this(name, 0.0)
    {
    }

    /// <summary>
    /// double を初期化する
    /// </summary>
    /// <param name="name"><see cref="DoubleVariable"/> の Value Item の名前</param>
    /// <param name="initialValue"><see cref="DoubleVariable"/> の初期値</param>
    public DoubleVariable(TrimmedName name, double initialValue) : this(RealValue.GetInstance(), name, initialValue)
    {
    }

    /// <summary>
    /// double を初期化する
    /// </summary>
    /// <param name="parent"><see cref="DoubleVariable"/> の親ノード</param>
    /// <param name="name"><see cref="DoubleVariable"/> の Value Item の名前</param>
    public DoubleVariable(PlcValue2 parent, TrimmedName name) : this(RealValue.Create47(parent), name)
    {
    }

    /// <summary>
    /// double を初期化する
    /// </summary>
    /// <param name="parent"><see cref="DoubleVariable"/> の親ノード</param>
    /// <param name="name"><see cref="DoubleVariable"/> の Value Item の名前</param>
    /// <param name="initialValue"><see cref="DoubleVariable"/> の初期値</param>
    public DoubleVariable(PlcValue2 parent, TrimmedName name, double initialValue) : this(RealValue.Create47(parent), name, initialValue)
    {
    }

    /// <summary>
    /// double を初期化する
    /// </summary>
    /// <param name="type">double の型</param>
    /// <param name="name"><see cref="DoubleVariable"/> の Value Item の名前</param>
    public DoubleVariable(RealValue type, TrimmedName name) : this(type, name, 0.0)
    {
    }

    /// <summary>
    /// double を初期化する
    /// </summary>
    /// <param name="type">double の型</param>
    /// <param name="name"><see cref="DoubleVariable"/> の Value Item の名前</param>
    /// <param name="initialValue"><see cref="DoubleVariable"/> の初期値</param>
    public DoubleVariable(RealValue type, TrimmedName name, double initialValue) : base(type, name, initialValue)
    {
    }

    /// <summary>
    /// このオブジェクトの複製
    /// </summary>
    /// <param name="parent">複製先の親ノード</param>
    /// <returns>複製されたオブジェクト</returns>
    public override IPlcNode WithLocation(PlcValue2 parent)
    {
        // Same cloning rule as ShortVariable.WithLocation, with the rebound type cast to
        // RealValue.
        ArgumentGuard.ValidateNotNull(parent, StringTable.Get(1156722583), false);

        if (GetDataType().IsDirectlyAddressable())
            return this;

        DoubleVariable cloned = new((RealValue)GetDataType().WithSource(parent), GetLocation(), Tag());
        cloned.SetLabel(GetDisplayText());

        return cloned;
    }

    protected override TypeBinding WithDataType(PlcTag type)
    {
        // The replacement type must be a RealValue, or the cast throws.
        DoubleVariable cloned = new((RealValue)type, GetLocation(), Tag());
        cloned.SetLabel(GetDisplayText());

        return cloned;
    }
}
/// <summary>
/// real 型のデータアイテム
/// </summary>
internal sealed class FloatVariable : TaggedConnection<float>
{
    /// <summary>
    /// 初期値 0
    /// </summary>
    /// <param name="name"><see cref="FloatVariable"/> の Value Item の名前</param>
    public FloatVariable(TrimmedName name) : this(name, 0.0f)
    {
    }

    /// <summary>
    /// Real を初期化する
    /// </summary>
    /// <param name="name"><see cref="FloatVariable"/> の Value Item の名前</param>
    /// <param name="setting"><see cref="FloatVariable"/> の初期値</param>
    public FloatVariable(TrimmedName name, float setting) : this(RealValueType.GetInstance(), name, setting)
    {
    }

    /// <summary>
    /// Real を初期化する
    /// </summary>
    /// <param name="parent"><see cref="FloatVariable"/> の親ノード</param>
    /// <param name="name"><see cref="FloatVariable"/> の Value Item の名前</param>
    public FloatVariable(PlcValue2 parent, TrimmedName name) : this(RealValueType.Create51(parent), name)
    {
    }

    /// <summary>
    /// Real を初期化する
    /// </summary>
    /// <param name="parent"><see cref="FloatVariable"/> の親ノード</param>
    /// <param name="name"><see cref="FloatVariable"/> の Value Item の名前</param>
    /// <param name="setting"><see cref="FloatVariable"/> の初期値</param>
    public FloatVariable(PlcValue2 parent, TrimmedName name, float setting) : this(RealValueType.Create51(parent), name, setting)
    {
    }

    /// <summary>
    /// Real を初期化する
    /// </summary>
    /// <param name="type">Real の型</param>
    /// <param name="name"><see cref="FloatVariable"/> の Value Item の名前</param>
    public FloatVariable(RealValueType type, TrimmedName name) : this(type, name, 0.0f)
    {
    }

    /// <summary>
    /// Real を初期化する
    /// </summary>
    /// <param name="type">Real の型</param>
    /// <param name="name"><see cref="FloatVariable"/> の Value Item の名前</param>
    /// <param name="setting"><see cref="FloatVariable"/> の初期値</param>
    public FloatVariable(RealValueType type, TrimmedName name, float setting) : base(type, name, setting)
    {
    }

    /// <summary>
    /// このオブジェクトの複製
    /// </summary>
    /// <param name="parent">複製先の親ノード</param>
    /// <returns>複製されたオブジェクト</returns>
    public override IPlcNode WithLocation(PlcValue2 parent)
    {
        // parent is checked even when the instance is returned unchanged below.
        ArgumentGuard.ValidateNotNull(parent, StringTable.Get(1156722583), false);

        // A directly addressable type returns this same variable rather than a copy.
        if (GetDataType().IsDirectlyAddressable())
            return this;

        // The copy gets the type rebound to parent, cast to RealValueType, and keeps location and
        // Tag(); the cast throws if WithSource returns another kind.
        FloatVariable cloned = new((RealValueType)GetDataType().WithSource(parent), GetLocation(), Tag());
        // The display text is copied because the constructor takes no label.
        cloned.SetLabel(GetDisplayText());

        return cloned;
    }

    protected override TypeBinding WithDataType(PlcTag type)
    {
        // The replacement type must be a RealValueType, or the cast throws; location, tag and
        // display text carry over as in WithLocation.
        FloatVariable cloned = new((RealValueType)type, GetLocation(), Tag());
        cloned.SetLabel(GetDisplayText());


        return cloned;
    }
}
