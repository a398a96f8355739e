using System;
using System.Diagnostics;
using System.Reflection;
using WelveTia.Advanced;

/// <summary>
/// A PLC member whose value is stored in a .NET field and read and written through reflection.
/// </summary>
internal sealed class FieldPlcMember : PlcMember
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FieldInfo field;

    public FieldPlcMember(PlcName name, PlcType type, FieldInfo field)
        : base(name, type)
    {
        ArgumentGuard.ValidateNotNull(field, StringResolver.GetString(1596909317));
        this.field = field;
        var attribute = field.GetAttributeOf<PlcMemberAttribute>();
        // Without PlcMemberAttribute, CanRead and CanWrite keep the base class values.
        if (attribute != null)
        {
            CanRead = attribute.CanRead;
            CanWrite = attribute.CanWrite;
        }
    }

    public FieldInfo GetFieldInfo()
    {
        return field;
    }

    public override IPlcMemberInfo MakeAbsoluteMember(PlcIdentity identity)
    {
        ArgumentGuard.ValidateNotNull(identity, StringResolver.GetString(1596911728));
        // An absolute type is returned unchanged. Otherwise a new member with the same name and
        // field is built.
        if (Type.IsAbsolute)
        {
            return this;
        }

        return new FieldPlcMember(Name, Type.MakeAbsoluteType(identity), field);
    }

    public override string ToString()
    {
        return field.ToString();
    }

    protected override object GetValueCore(PlcObject obj)
    {
        return field.GetValue(obj);
    }

    protected override bool HasValueCore(PlcObject obj)
    {
        // Depends on membership in the object's member list, not on the field's value.
        return obj.Members.Contains(this);
    }

    protected override PlcMember RelocateCore(PlcAddress address)
    {
        return new FieldPlcMember(Name, Type.Relocate(address), field);
    }

    protected override void SetValueCore(PlcObject obj, object value)
    {
        field.SetValue(obj, value);
    }
}
