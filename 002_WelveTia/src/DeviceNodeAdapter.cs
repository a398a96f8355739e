/*
 * Wraps an IPlcVariable so it can sit in a node tree as a ScopeNode, paired with a separately
 * supplied PlcTag that serves as its type. Status, value and initialization calls go straight to
 * the wrapped variable, while the type comes only from owner.
 */
using System.Diagnostics;

/// <summary>
/// 将变量适配为节点
/// </summary>
internal class DeviceNodeAdapter : ScopeNode {

    #region Private Variables

    /// <summary>
    /// 节点的类型
    /// </summary>
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    readonly PlcTag owner;

    /// <summary>
    /// 被适配的变量
    /// </summary>
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    readonly IPlcVariable node;

    #endregion

    /// <param name="owner">节点的类型</param>
    /// <param name="node">被适配的变量</param>
    public DeviceNodeAdapter( PlcTag owner, IPlcVariable node ) {
        // Both arguments are required, so the adapter never holds a null type or a null variable.
        ArgumentGuard.ValidateNotNull( owner, nameof( owner ), false );
        ArgumentGuard.ValidateNotNull( node, nameof( node ), false );

        this.owner = owner;
        this.node = node;
    }

    /// <summary>
    /// 变量的状态
    /// </summary>
    public override OperationStatus Status {
        get { return node.Status; }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override PlcTag GetDataType() {
        return owner;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object GetValue() {
        return node.GetInitialValue();
    }

    /// <param name="obj">设定值</param>
    [System.Runtime.CompilerServices.SpecialName]
    public override void SetValue( object obj ) {
        // Assigning a value passes it to StoreValue on the wrapped variable; the adapter
        // keeps no value of its own.
        node.StoreValue( obj );
    }

    /// <summary>
    /// BeginInit and EndInit are only forwarded, so they must be paired just as the wrapped
    /// variable expects.
    /// </summary>
    public override void BeginInit() {
        node.BeginInit();
    }

    public override void EndInit() {
        node.EndInit();
    }

}
