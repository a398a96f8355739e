using System.Diagnostics;
namespace WelveTia.Advanced
{
  /// <summary>
  /// Data node for a PlcType that builds one child node per member of the type.
  /// </summary>
  public class PlcTypeNode : PlcDataNode
  {
    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="PlcTypeNode"/> Klasse.
    /// </summary>
    /// <param name="type">Der Typ des <see cref="PlcTypeNode"/> Knoten.</param>
    public PlcTypeNode(PlcType type)
    {
      ArgumentGuard.ValidateNotNull(type, nameof(type), false);
      _type = type;
      // Object types start with a new entity. All other types start with their DefaultValue.
      if(this._type.TypeCode == PlcTypeCode.Object)
      {
        this._value = this._type.CreateEntity();
      }
      else
      {
        this._value = this._type.DefaultValue;
      }
      if(this._type.Members.Length > 0)
      {
        var parent = this.Nodes;
        foreach(var member in this._type.Members)
        {
          // CreateNode is virtual and called here. An override runs before the derived constructor
          // body has executed.
          parent.Add(this.CreateNode(member));
        }
      }
    }
    #region properties
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    PlcType _type;
    /// <summary>
    /// <see cref="PlcDataNode"/>
    /// </summary>
    public override PlcType Type
    {
      get { return this._type; }
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    object _value;
    /// <summary>
    /// <see cref="PlcDataNode"/>
    /// </summary>
    public override object Value
    {
      get { return this._value; }
      set { this._value = value; }
    }

    #endregion
    #region methods
    /// <summary>
    /// Erstellt einen Knoten für das angegebene Element.
    /// </summary>
    /// <returns>
    /// Der erstellte Knoten.
    /// </returns>
    protected virtual PlcDataNode CreateNode(IPlcMemberInfo member)
    {
      ArgumentGuard.ValidateNotNull(member, nameof(member), false);
      return new PlcTypeMemberNode(member);
    }
    #endregion
  }
}
