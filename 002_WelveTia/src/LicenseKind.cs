/// <summary>
/// Kind of licence end point a state provider reports (StateProviderBase.GetEndpointType). None
/// for an empty provider; RandomExtensions passes kind 1 by number.
/// </summary>
internal enum LicenseKind
{
    None = 0,
}
