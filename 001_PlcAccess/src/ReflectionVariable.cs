/*
 * A member variable backed by a reflected field: reads and writes go straight through FieldInfo on
 * the target container, and WithName and RelocateMember make new variables that keep the same
 * field and name but carry a moved data type.
 */
#nullable disable
internal sealed partial class ReflectionVariable : MemberVariable
{
    private System.Reflection.FieldInfo field;

    public System.Reflection.FieldInfo GetFieldInfo()
    {
        return field;
    }

    public override IPlcOperand WithName(Address address)
    {
        ArgumentGuard.NotNull((object)address, StringResolver.GetString(1496447577), false);
        if (GetDataType().IsFixed())
        {
            return this;
        }

        return new ReflectionVariable(GetName(), GetDataType().AtAddress(address), field);
    }

    public override string ToString()
    {
        return field.ToString();
    }

    protected override object GetMemberValue(MemberContainer target)
    {
        return field.GetValue((object)target);
    }

    protected override bool IsMemberOf(MemberContainer target)
    {
        // Membership is a Contains lookup in the target's Members, so it depends on how
        // MemberVariable defines equality.
        return target.Members.Contains((MemberVariable)this);
    }

    protected override MemberVariable RelocateMember(Connection connection)
    {
        return new ReflectionVariable(GetName(), GetDataType().Relocate(connection), field);
    }

    protected override void SetMemberValue(MemberContainer target, object value)
    {
        field.SetValue((object)target, value);
    }
}
#nullable restore
