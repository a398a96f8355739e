/*
 * Binds a PLC member to a CLR property, reading and writing values by reflection on the PlcObject
 * instance and raising a change notification after each write. The absolute and relocated variants
 * are new members that share the same name and PropertyInfo but carry a transformed type.
 */
#nullable enable

using System.Diagnostics;
using System.Reflection;
using WelveTia.Advanced;

internal sealed class PlcPropertyMember : PlcMember
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PropertyInfo property;

    public PlcPropertyMember(PlcName name, PlcType type, PropertyInfo property) : base(name, type)
    {
        ArgumentGuard.ValidateNotNull(property, nameof(property), false);
        this.property = property;
        // A PlcMemberAttribute on the property overrides readability and writability; without one,
        // CanRead and CanWrite keep whatever the base sets.
        var attr = AttributeExtensions.GetAttributeOf<PlcMemberAttribute>(property);
        if (attr != null)
        {
            CanRead = attr.CanRead;
            CanWrite = attr.CanWrite;
        }
    }

    public PropertyInfo GetProperty() => property;

    public override IPlcMemberInfo MakeAbsoluteMember(PlcIdentity identity)
    {
        ArgumentGuard.ValidateNotNull(identity, nameof(identity), false);
        // An already-absolute member is returned as is rather than copied.
        if (Type.IsAbsolute) return this;
        return new PlcPropertyMember(Name, Type.MakeAbsoluteType(identity), property);
    }

    public override string ToString() => property.ToString();

    protected override object? GetValueCore(PlcObject instance) => property.GetValue(instance);

    /// <summary>
    /// Presence is decided by membership in the instance's Members collection, not by the
    /// property's current value.
    /// </summary>
    protected override bool HasValueCore(PlcObject instance) => instance.Members.Contains(this);

    protected override PlcMember? RelocateCore(PlcAddress relocated) => new PlcPropertyMember(Name, Type.Relocate(relocated), property);

    protected override void SetValueCore(PlcObject instance, object? value)
    {
        property.SetValue(instance, value);
        // The notification carries the CLR property name and is raised only after SetValue returns
        // without throwing.
        instance.RaisePropertyChanged(property.Name);
    }
}
