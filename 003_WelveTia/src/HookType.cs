/// <summary>
/// Windows hook kind handed to user32's SetWindowsHookEx (NativeCallbackHandle). No caller names a
/// member; Windows hooks are not available off Windows.
/// </summary>
internal enum HookType
{
}
