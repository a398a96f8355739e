/*
 * Immutable description of a typed PLC tag: its data type, CLR value type, location container,
 * name, optional length, owning layout and child nodes. Every constructor funnels into the one
 * with an explicit length, which copies and null-checks its inputs. Normalize then brings the
 * value type, length and children into a canonical form, and Validate rejects combinations the
 * data type cannot hold, so any instance that exists has passed both. Equality and hashing cover
 * everything except the owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Welrator.Advanced;

internal sealed class TagDescriptor
{
    private System.Type valueType;
    private PlcValue2 container;
    private int length;
    private ArrayLayout owner;
    private IPlcNode[] children;
    private TrimmedName identifier;
    private PlcDataType dataType;
    /// <summary>
    /// Without a length argument, -1 is passed; Normalize and Validate treat that value as having
    /// no length.
    /// </summary>
    public TagDescriptor(PlcDataType dataType, System.Type valueType, PlcValue2 container, TrimmedName identifier, ArrayLayout owner, IEnumerable<IPlcNode> children)
        : this(dataType, valueType, container, identifier, -1, owner, children)
    {
    }
    public TagDescriptor(PlcDataType dataType, System.Type valueType, PlcValue2 container, TrimmedName identifier, ArrayLayout owner, params IPlcNode[] children)
        : this(dataType, valueType, container, identifier, -1, owner, children)
    {
    }
    public TagDescriptor(PlcDataType dataType, System.Type valueType, PlcValue2 container, TrimmedName identifier, int length, ArrayLayout owner, IEnumerable<IPlcNode> children)
    {
        ArgumentGuard.ValidateNotNull(valueType, StringTable.GetString(1156711128), false);
        ArgumentGuard.ValidateNotNull(container, StringTable.GetString(1156722583), false);
        ArgumentGuard.ValidateNotNull(identifier, StringTable.GetString(1156718983), false);
        ArgumentGuard.ValidateNotNull(owner, StringTable.GetString(1156711116), false);
        ArgumentGuard.ValidateNotNull(children, StringTable.GetString(1156711214), false);
        // Copied into a private array so later changes to the caller's sequence cannot reach the
        // descriptor. Each element is then checked for null, with its index in the message.
        this.children = children.ToArray();
        for (int index = 0; index < this.children.Length; index++)
        {
            ArgumentGuard.ValidateNotNull((object)this.children[index], string.Format(StringTable.GetString(1156711167), (object)index), false);
        }
        this.dataType = dataType;
        this.valueType = valueType;
        this.container = container;
        this.identifier = identifier;
        this.length = length;
        this.owner = owner;
        // Order matters: Validate checks the value type and length as Normalize left them, so by
        // then a scalar type with a nonnegative length is already an array type.
        Normalize();
        Validate();
        return;
    }
    public TagDescriptor(PlcDataType dataType, System.Type valueType, PlcValue2 container, TrimmedName identifier, int length, ArrayLayout owner, params IPlcNode[] children)
        : this(dataType, valueType, container, identifier, length, owner, (IEnumerable<IPlcNode>)children)
    {
    }
    public System.Type ValueType()
    {
        return valueType;
    }
    public PlcValue2 Container()
    {
        return container;
    }
    public ArrayLayout Owner()
    {
        return owner;
    }
    public int Length()
    {
        return length;
    }
    /// <summary>
    /// Returns a fresh copy on each call, so callers cannot change the stored children.
    /// </summary>
    public IPlcNode[] Children()
    {
        return children.ToArray();
    }
    public TrimmedName Identifier()
    {
        return identifier;
    }
    public PlcDataType DataType()
    {
        return dataType;
    }
    public override bool Equals(object obj)
    {
        return IsEqualTo(obj as TagDescriptor);
    }
    /// <summary>
    /// Children must match pairwise in order, by location and by IsSameAs on their data types. The
    /// owner takes no part in equality.
    /// </summary>
    public bool IsEqualTo(TagDescriptor other)
    {
        if (other == null)
        {
            return false;
        }
        bool equal = children.Length == other.children.Length;
        if (equal)
        {
            for (int index = 0; index < children.Length; index++)
            {
                IPlcNode child = children[index];
                IPlcNode otherChild = other.children[index];
                if (!child.GetLocation().Equals(otherChild.GetLocation()) || !child.GetDataType().IsSameAs(otherChild.GetDataType()))
                {
                    equal = false;
                    break;
                }
            }
        }
        return equal && dataType.Equals(other.dataType) && valueType.Equals(other.valueType) && identifier.Equals(other.identifier) && container.Equals(other.container) && length.Equals(other.length);
    }
    public override int GetHashCode()
    {
        // Each step multiplies by 33 through (h << 5) + h and then XORs in the next part, because
        // + binds tighter than ^. For example, hash starts at 7, so the first step is 231 ^
        // (int)dataType.
        int childrenHash = 3;
        int hash;
        for (int index = 0; index < children.Length; index++)
        {
            IPlcNode child = children[index];
            childrenHash = (childrenHash << 5) + childrenHash ^ child.GetLocation().GetHashCode();
            childrenHash = (childrenHash << 5) + childrenHash ^ child.GetDataType().GetHashCode();
        }
        hash = 7;
        hash = (hash << 5) + hash ^ (int)dataType;
        hash = (hash << 5) + hash ^ valueType.GetHashCode();
        hash = (hash << 5) + hash ^ identifier.GetHashCode();
        hash = (hash << 5) + hash ^ container.GetHashCode();
        hash = (hash << 5) + hash ^ length.GetHashCode();
        hash = (hash << 5) + hash ^ childrenHash;
        hash = (hash << 5) + hash ^ children.Length;
        return hash;
    }
    /// <summary>
    /// For every type except String, the value type decides whether the tag is an array. A
    /// nonnegative length or an array value type makes the value type an array; for example, Int
    /// with short and length 5 becomes short[]. A scalar value type with a negative length gets
    /// length -1, so -3 becomes -1. String keeps its value type and length unchanged.
    /// </summary>
    private void Normalize()
    {
        if (!valueType.IsArray && length < 0 ? false : !(dataType == PlcDataType.String))
        {
            if (!valueType.IsArray)
            {
                valueType = valueType.MakeArrayType();
            }
        }
        else if (dataType != PlcDataType.String)
        {
            length = -1;
        }
        var address = container as PlcAddress2;
        var blockAddress = container as BlockAddress;
        // Only an Object tag on a plain address, or on a block of known kind, has its children
        // derived again from the container and owner.
        if (address != null || blockAddress != null && blockAddress.GetKind() != BlockKind.Unknown)
        {
            if (dataType == PlcDataType.Object)
            {
                children = PlcTag.EnumerateChildren(container, owner, (IEnumerable<IPlcNode>)children).ToArray();
            }
        }
        return;
    }
    /// <summary>
    /// Throws ArgumentException for several cases: jagged or multi-dimensional value types; an
    /// element type other than the data type's CLR type (Object also allows subclasses); a length
    /// on types that cannot carry one; and a length outside 0 to 254 for String or 0 to 65535
    /// otherwise.
    /// </summary>
    private void Validate()
    {
        System.Type elementType = valueType;
        if (elementType.IsArray)
        {
            if (elementType.GetElementType().IsArray)
            {
                throw new System.ArgumentException(ResourceStrings.GetLocalizedText7());
            }
            if (elementType.GetArrayRank() > 1)
            {
                throw new System.ArgumentException(ResourceStrings.GetLocalizedText8());
            }
            elementType = elementType.GetElementType();
        }
        System.Type clrType = PlcTag.ToClrType(dataType);
        if (elementType != clrType)
        {
            if (dataType == PlcDataType.Object)
            {
                if (!elementType.IsSubclassOf(clrType))
                {
                    throw new System.ArgumentException(StringTable.GetString(1156721548));
                }
            }
            else
            {
                throw new System.ArgumentException(StringTable.GetString(1156721548));
            }
        }
        if (length != -1)
        {
            if (dataType == default(PlcDataType) || dataType == PlcDataType.Date || dataType == PlcDataType.DateTime || dataType == PlcDataType.DateTimeLong || dataType == PlcDataType.S5Time || dataType == PlcDataType.Time || dataType == PlcDataType.TimeOfDay || dataType == PlcDataType.Object)
            {
                throw new System.ArgumentException(StringTable.GetString(1156725884));
            }
            if (dataType == PlcDataType.String)
            {
                ArgumentGuard.ValidateInRange<int>(length, StringTable.GetString(1156722560), 0, 254);
            }
            else
            {
                ArgumentGuard.ValidateInRange<int>(length, StringTable.GetString(1156722560), 0, 65535);
            }
        }
        var address = container as PlcAddress2;
        var blockAddress = container as BlockAddress;
        if (address != null)
        {
            if (dataType != default(PlcDataType) && dataType != PlcDataType.Object)
            {
                int size = PlcTag.GetSizeOf(dataType, false);
                // The size of the address's own data type must not exceed the size of the tag's
                // data type.
                if (PlcTag.GetSizeOf(address.GetDataType(), false) > size)
                {
                    throw new System.ArgumentException(ResourceStrings.GetLocalizedText5());
                }
            }
        }
        else if (blockAddress != null && dataType != PlcDataType.Object)
        {
            // Reached for a block container with any data type except Object; only Object tags may
            // sit on a block address.
            throw new System.ArgumentException(StringTable.GetString(1156711148));
        }
        return;
    }
}
