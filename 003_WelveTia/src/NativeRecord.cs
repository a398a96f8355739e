/// <summary>
/// The SECURITY_ATTRIBUTES record that RegistryApi.CreateRegistryKey hands to RegCreateKeyEx;
/// left empty it gives the new key the default security and a handle that is not inherited.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
internal sealed class NativeRecord {
    public int Length = System.Runtime.InteropServices.Marshal.SizeOf(typeof(NativeRecord));
    public nint SecurityDescriptor;
    public bool InheritHandle;
}
