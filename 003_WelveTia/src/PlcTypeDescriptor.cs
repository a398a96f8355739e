/*
 * Describes a PLC data type by pairing a type code with a CLR type, an identity, a name, an
 * optional size, a layout and an ordered member list. The constructors with a size and a member
 * list share one path: it null-checks the inputs, copies the members, then runs Normalize and
 * Validate in that order, so the checks see the adjusted CLR type and size. Instances are read
 * only through getters. Equality and hashing use the same fields and leave the layout out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelveTia.Advanced;

internal sealed class PlcTypeDescriptor
{
    /// <summary>
    /// Normalize may replace this with its array type, so it can differ from the constructor
    /// argument.
    /// </summary>
    private Type clrType;

    private PlcIdentity identity;

    /// <summary>
    /// -1 means unsized. For strings the value bounds a length. For other codes a non-negative
    /// value makes the CLR type an array.
    /// </summary>
    private int size;

    private PlcTypeLayout layout;

    /// <summary>
    /// A private copy of the caller's members, which Normalize may swap for absolute members.
    /// </summary>
    private IPlcMemberInfo[] members;

    private PlcName name;

    private PlcTypeCode typeCode;

    /// <summary>
    /// Passes -1 as the size, so the descriptor starts unsized unless its CLR type is already an
    /// array.
    /// </summary>
    public PlcTypeDescriptor(PlcTypeCode typeCode, Type clrType, PlcIdentity identity, PlcName name, PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
        : this(typeCode, clrType, identity, name, -1, layout, members)
    {
    }

    public PlcTypeDescriptor(PlcTypeCode typeCode, Type clrType, PlcIdentity identity, PlcName name, PlcTypeLayout layout, params IPlcMemberInfo[] members)
        : this(typeCode, clrType, identity, name, -1, layout, members)
    {
    }

    public PlcTypeDescriptor(PlcTypeCode typeCode, Type clrType, PlcIdentity identity, PlcName name, int size, PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
    {
        ArgumentGuard.ValidateNotNull(clrType, StringResolver.GetString(1596910118), false);
        ArgumentGuard.ValidateNotNull(identity, StringResolver.GetString(1596911728), false);
        ArgumentGuard.ValidateNotNull(name, StringResolver.GetString(1596909195), false);
        ArgumentGuard.ValidateNotNull(layout, StringResolver.GetString(1596910154), false);
        ArgumentGuard.ValidateNotNull(members, StringResolver.GetString(1596910100), false);

        // Copying enumerates the sequence once and keeps later changes to the caller's collection
        // out of this descriptor.
        this.members = members.ToArray();

        for (int index = 0; index < this.members.Length; index++)
        {
            // Each entry is checked on its own, with its index formatted into the parameter name
            // so the null element can be identified.
            ArgumentGuard.ValidateNotNull(this.members[index], string.Format(StringResolver.GetString(1596910149), index), false);
        }

        this.typeCode = typeCode;
        this.clrType = clrType;
        this.identity = identity;
        this.name = name;
        this.size = size;
        this.layout = layout;

        // Normalize must come first, because Validate inspects the array-ness of clrType and the
        // size that Normalize adjusts.
        this.Normalize();
        this.Validate();
    }

    public PlcTypeDescriptor(PlcTypeCode typeCode, Type clrType, PlcIdentity identity, PlcName name, int size, PlcTypeLayout layout, params IPlcMemberInfo[] members)
        : this(typeCode, clrType, identity, name, size, layout, (IEnumerable<IPlcMemberInfo>)members)
    {
    }

    public Type GetClrType()
    {
        return this.clrType;
    }

    public PlcIdentity GetIdentity()
    {
        return this.identity;
    }

    public PlcTypeLayout GetLayout()
    {
        return this.layout;
    }

    public int GetSize()
    {
        return this.size;
    }

    public IPlcMemberInfo[] GetMembers()
    {
        // Returns a fresh array, so callers cannot change the stored members.
        return this.members.ToArray();
    }

    public PlcName GetName()
    {
        return this.name;
    }

    public PlcTypeCode GetTypeCode()
    {
        return this.typeCode;
    }

    public override bool Equals(object obj)
    {
        return this.EqualsDescriptor(obj as PlcTypeDescriptor);
    }

    /// <summary>
    /// Members are compared pairwise in order, by name and type only, so the same members in a
    /// different order make two descriptors unequal. Layout is not compared.
    /// </summary>
    public bool EqualsDescriptor(PlcTypeDescriptor other)
    {
        if (other == null)
        {
            return false;
        }

        bool result = this.members.Length == other.members.Length;

        if (result)
        {
            for (int index = 0; index < this.members.Length; index++)
            {
                IPlcMemberInfo member = this.members[index];
                IPlcMemberInfo otherMember = other.members[index];

                if (!member.Name.Equals(otherMember.Name) || !member.Type.Equals(otherMember.Type))
                {
                    result = false;
                    break;
                }
            }
        }

        return result
            && this.typeCode.Equals(other.typeCode)
            && this.clrType.Equals(other.clrType)
            && this.name.Equals(other.name)
            && this.identity.Equals(other.identity)
            && this.size.Equals(other.size);
    }

    /// <summary>
    /// Each step multiplies the running value by 33 (shift left by five, plus itself) and XORs in
    /// the next value; the seed 7 becomes 231 before the type code is XORed in. The fields match
    /// those in EqualsDescriptor, layout excluded, so equal descriptors hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        int membersHash = 3;

        for (int index = 0; index < this.members.Length; index++)
        {
            IPlcMemberInfo member = this.members[index];
            membersHash = ((membersHash << 5) + membersHash) ^ member.Name.GetHashCode();
            membersHash = ((membersHash << 5) + membersHash) ^ member.Type.GetHashCode();
        }

        int hash = 7;
        hash = ((hash << 5) + hash) ^ (int)this.typeCode;
        hash = ((hash << 5) + hash) ^ this.clrType.GetHashCode();
        hash = ((hash << 5) + hash) ^ this.name.GetHashCode();
        hash = ((hash << 5) + hash) ^ this.identity.GetHashCode();
        hash = ((hash << 5) + hash) ^ this.size.GetHashCode();
        hash = ((hash << 5) + hash) ^ membersHash;
        hash = ((hash << 5) + hash) ^ this.members.Length;

        return hash;
    }

    private void Normalize()
    {
        // For any code except String, a set size or an array CLR type means an array of the
        // element type. For example, element type T with size 10 turns clrType into T[]. For
        // String, the size stays a length and clrType is left alone.
        if ((this.clrType.IsArray || this.size >= 0) && this.typeCode != PlcTypeCode.String)
        {
            if (!this.clrType.IsArray)
            {
                this.clrType = this.clrType.MakeArrayType();
            }
        }
        else if (this.typeCode != PlcTypeCode.String)
        {
            // A non-array, non-string descriptor drops a negative size to the -1 marker; -5
            // becomes -1.
            this.size = -1;
        }

        var address = this.identity as PlcAddress;
        var operand = this.identity as PlcOperand;

        // && binds tighter than ||, so the test passes for an address, or for an operand that is
        // not a user-defined type. In either case an Object-coded descriptor gets its members
        // resolved against the identity and layout.
        if (address != null || operand != null && operand.Type != PlcOperandType.UserDefinedType)
        {
            if (this.typeCode == PlcTypeCode.Object)
            {
                this.members = PlcType.GetAbsoluteMembers(this.identity, this.layout, this.members).ToArray();
            }
        }
    }

    private void Validate()
    {
        Type elementType = this.clrType;

        if (elementType.IsArray)
        {
            // Jagged arrays are rejected, so only one level of array is allowed.
            if (elementType.GetElementType().IsArray)
            {
                throw new ArgumentException(ResourceStrings.GetLocalizedText7());
            }

            // Multi-dimensional arrays are rejected as well, which leaves only single-rank arrays.
            if (elementType.GetArrayRank() > 1)
            {
                throw new ArgumentException(ResourceStrings.GetLocalizedText8());
            }

            elementType = elementType.GetElementType();
        }

        // The element type must equal the CLR type mapped from the code, except that the Object
        // code also accepts subclasses of that type.
        Type expectedType = PlcType.GetType(this.typeCode);

        if (elementType != expectedType)
        {
            if (this.typeCode == PlcTypeCode.Object)
            {
                if (!elementType.IsSubclassOf(expectedType))
                {
                    throw new ArgumentException(StringResolver.GetString(1596910186));
                }
            }
            else
            {
                throw new ArgumentException(StringResolver.GetString(1596910186));
            }
        }

        // Empty, the date and time codes, and Object accept no size at all. Strings are checked
        // against the bounds 0 and 254, every other code against 0 and 65535.
        if (this.size != -1)
        {
            if (this.typeCode == PlcTypeCode.Empty
                || this.typeCode == PlcTypeCode.Date
                || this.typeCode == PlcTypeCode.DateTime
                || this.typeCode == PlcTypeCode.DateTimeLong
                || this.typeCode == PlcTypeCode.S5Time
                || this.typeCode == PlcTypeCode.Time
                || this.typeCode == PlcTypeCode.TimeOfDay
                || this.typeCode == PlcTypeCode.Object)
            {
                throw new ArgumentException(StringResolver.GetString(1596910554));
            }

            if (this.typeCode == PlcTypeCode.String)
            {
                ArgumentGuard.ValidateInRange<int>(this.size, StringResolver.GetString(1596909003), 0, 254);
            }
            else
            {
                ArgumentGuard.ValidateInRange<int>(this.size, StringResolver.GetString(1596909003), 0, 65535);
            }
        }

        var address = this.identity as PlcAddress;
        var operand = this.identity as PlcOperand;

        if (address != null)
        {
            // The address's raw type may not be larger than the descriptor's type code. Empty and
            // Object skip this check.
            if (this.typeCode != PlcTypeCode.Empty && this.typeCode != PlcTypeCode.Object)
            {
                int typeSize = PlcType.GetSize(this.typeCode, false);

                if (PlcType.GetSize(address.RawType, false) > typeSize)
                {
                    throw new ArgumentException(ResourceStrings.GetLocalizedText5());
                }
            }
        }
        else if (operand != null && this.typeCode != PlcTypeCode.Object)
        {
            // An operand identity that is not an address is accepted only with the Object code.
            throw new ArgumentException(StringResolver.GetString(1596909963));
        }
    }
}
