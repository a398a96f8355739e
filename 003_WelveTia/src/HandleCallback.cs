#pragma warning disable 1591

/// <summary>
/// Callback taking a code plus two pointer-sized message arguments.
/// </summary>
internal delegate void HandleCallback( int code, nint wParam, nint lParam );
