/*
 * Binds a tree node to one member description and, where possible, to the matching member of the
 * object held by its parent node. The node's value is read and written through that parent object
 * by member name. A copy kept in the base node acts as the fallback and holds the initial value.
 */
using System;
using System.Diagnostics;
namespace WelveTia.Advanced
{
  public class PlcTypeMemberNode : PlcTypeNode
  {
    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="PlcTypeMemberNode"/> Klasse.
    /// </summary>
    /// <param name="member">Der <see cref="IPlcMemberInfo"/> Descriptor des Typs.</param>
    public PlcTypeMemberNode(IPlcMemberInfo member)
      : base(PlcTypeMemberNode.ExtrapolateType(member))
    {
      ArgumentGuard.ValidateNotNull(member, nameof(member), false);
      _member = member;
      // _member has to be assigned first, because the overridden setter looks up the member by its
      // name.
      if(member is IPlcValueInfo valueType)
      {
        this.Value = valueType.InitialValue;
      }
    }
    #region properties
    /// <summary>
    /// Gibt den <see cref="IPlcMemberInfo"/> Descriptor des Typs zurück.
    /// </summary>
    public IPlcMemberInfo Member
    {
      get { return this._member; }
    }


    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    IPlcMemberInfo _member;
    /// <summary>
    /// <see cref="PlcDataNode"/>
    /// </summary>
    public override object Value
    {
      get
      {
        PlcObject entity;
        PlcMember member;
        if(this.TryGetPlcMember(out entity, out member))
        {
          var value = member.GetValue(entity);
          // If the parent member's value is null, the locally stored value is returned.
          return value ?? base.Value;
        }
        return base.Value;
      }
      set
      {
        PlcObject entity;
        PlcMember member;
        if(this.TryGetPlcMember(out entity, out member))
        {
          member.SetValue(entity, value);
        }
        // The local copy is updated even when no parent member was found.
        base.Value = value;
      }
    }

    #endregion
    #region methods
    /// <summary>
    /// Checks member before the base constructor runs, since that constructor needs member.Type.
    /// </summary>
    static PlcType ExtrapolateType(IPlcMemberInfo member)
    {
      ArgumentGuard.ValidateNotNull(member, nameof(member), false);
      return member.Type;
    }

    bool TryGetPlcMember(out PlcObject entity, out PlcMember member)
    {
      entity = null;
      member = null;
      // The parent object is either the value of a parent type node or the instance of a parent
      // object node.
      if(this.Parent is PlcTypeNode pn)
      {
        entity = pn.Value as PlcObject;
      } 
      else 
      {
        if(this.Parent is PlcObjectNode pon)
        {
          entity = pon.Instance;
        }
      }
      if(entity != null)
      {
        var name = this._member.Name;
        var members = entity.Members;
        if(members.Contains(name))
        {
          member = members[name];
        }
      }  
      return entity != null && member != null;
    }
    #endregion
  }
}
