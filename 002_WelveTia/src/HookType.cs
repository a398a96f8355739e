/// <summary>
/// Windows hook kind handed to user32's SetWindowsHookEx (CallbackHandle, LicenseManager). No caller names a
/// member; Windows hooks are not available off Windows.
/// </summary>
internal enum HookType
{
}
