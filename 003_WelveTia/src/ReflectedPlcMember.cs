/*
 * A PLC member whose values live on the PlcObject itself. Reads and writes go to a property or
 * field with the member's name on the object's runtime type, found by reflection. When neither
 * exists, they fall back to a lock-guarded dictionary keyed by object. The accessor lookup runs
 * lazily, once per instance, from the first object passed to a get or set. Relocation and absolute
 * conversion wrap the transformed member info in a new instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using WelveTia.Advanced;

internal sealed class ReflectedPlcMember : PlcMember
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Dictionary<PlcObject, object> values;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private object syncRoot;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IPlcMemberInfo memberInfo;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PropertyInfo property;

    /// <summary>
    /// Set once the property lookup has run, even when it found nothing, so the lookup is not
    /// repeated.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool propertyResolved;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private FieldInfo field;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool fieldResolved;

    /// <summary>
    /// The static helpers run before the base constructor receives the name and type, so a null
    /// member info is rejected there first.
    /// </summary>
    public ReflectedPlcMember(IPlcMemberInfo memberInfo) : base(GetMemberName(memberInfo), GetMemberType(memberInfo))
    {
        ArgumentGuard.ValidateNotNull(memberInfo, StringResolver.GetString(1596909307), false);
        this.memberInfo = memberInfo;
        this.values = new Dictionary<PlcObject, object>();
        this.syncRoot = new object();
    }

    private static PlcName GetMemberName(IPlcMemberInfo memberInfo)
    {
        ArgumentGuard.ValidateNotNull(memberInfo, StringResolver.GetString(1596909307), false);
        return memberInfo.Name;
    }

    private static PlcType GetMemberType(IPlcMemberInfo memberInfo)
    {
        ArgumentGuard.ValidateNotNull(memberInfo, StringResolver.GetString(1596909307), false);
        return memberInfo.Type;
    }

    /// <summary>
    /// Only the first object's runtime type is used; later calls reuse the cached accessors
    /// whatever their object's type. When that object is exactly PlcObject, neither accessor is
    /// looked up, which forces the dictionary path.
    /// </summary>
    private void ResolveAccessors(PlcObject plcObject)
    {
        var objectType = plcObject.GetType();

        if (this.propertyResolved == false)
        {
            var propertyFlags = BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.SetProperty;

            if (objectType != typeof(PlcObject))
            {
                this.property = objectType.GetProperty(this.Name.Value, propertyFlags);
            }

            this.propertyResolved = true;
        }

        // Fields are searched only when no property was found, so a property wins over a field of
        // the same name.
        if (this.fieldResolved == false && this.property == null)
        {
            var fieldFlags = BindingFlags.GetField | BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.SetField;

            if (objectType != typeof(PlcObject))
            {
                this.field = objectType.GetField(this.Name.Value, fieldFlags);
            }

            this.fieldResolved = true;
        }
    }

    public IPlcMemberInfo GetMemberInfo()
    {
        return this.memberInfo;
    }

    public override IPlcMemberInfo MakeAbsoluteMember(PlcIdentity plcIdentity)
    {
        ArgumentGuard.ValidateNotNull(plcIdentity, StringResolver.GetString(1596911728), false);

        // A member that is already absolute is returned as is. Otherwise the new instance starts
        // with an empty value dictionary.
        if (this.Type.IsAbsolute)
        {
            return this;
        }

        return new ReflectedPlcMember(this.memberInfo.MakeAbsoluteMember(plcIdentity));
    }

    public override string ToString()
    {
        return this.memberInfo.ToString();
    }

    protected override object GetValueCore(PlcObject plcObject)
    {
        this.ResolveAccessors(plcObject);

        if (this.property != null)
        {
            return this.property.GetValue(plcObject, null);
        }
        else if (this.field != null)
        {
            return this.field.GetValue(plcObject);
        }
        else
        {
            // A missing dictionary entry yields null rather than an error.
            lock (this.syncRoot)
            {
                if (this.values.ContainsKey(plcObject))
                {
                    return this.values[plcObject];
                }
            }

            return null;
        }
    }

    protected override bool HasValueCore(PlcObject plcObject)
    {
        lock (this.syncRoot)
        {
            // Property and field values are not consulted here. Only membership in the object's
            // Members or a stored dictionary entry counts.
            return plcObject.Members.Contains(this) || this.values.ContainsKey(plcObject);
        }
    }

    protected override PlcMember RelocateCore(PlcAddress plcAddress)
    {
        return new ReflectedPlcMember(this.memberInfo.Relocate(plcAddress));
    }

    protected override void SetValueCore(PlcObject plcObject, object value)
    {
        this.ResolveAccessors(plcObject);

        if (this.property != null)
        {
            this.property.SetValue(plcObject, value, null);
            // Only the property path raises a change notification; field and dictionary writes do
            // not.
            plcObject.RaisePropertyChanged(this.property.Name);
        }
        else if (this.field != null)
        {
            this.field.SetValue(plcObject, value);
        }
        else
        {
            lock (this.syncRoot)
            {
                this.values[plcObject] = value;
            }
        }
    }
}
