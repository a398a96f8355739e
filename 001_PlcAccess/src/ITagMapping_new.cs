/// <summary>
/// Declares relocation by byte offset, by byte and bit offset, by those plus a group index, or onto
/// a Connection.
/// </summary>
internal interface IRelocatable
{
    IRelocatable Relocate(int byteOffset);
    IRelocatable Relocate(int byteOffset, int bitOffset);
    IRelocatable Relocate(int byteOffset, int bitOffset, int groupIndex);
    IRelocatable Relocate(Connection connection);
}

/// <summary>
/// The self-referencing constraint lets each implementer return its own type instead of the base
/// interface.
/// </summary>
internal interface ISelfRelocatable<T> : IRelocatable
    where T : ISelfRelocatable<T>
{
    new T Relocate(int byteOffset);
    new T Relocate(int byteOffset, int bitOffset);
    new T Relocate(int byteOffset, int bitOffset, int groupIndex);
    new T Relocate(Connection connection);
}
