#pragma warning disable 1591

/// <summary>
/// Like HandleCallback but returns a pointer-sized result.
/// </summary>
internal delegate nint HandleResolver( int code, nint wParam, nint lParam );
