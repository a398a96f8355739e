/// <summary>
/// A select-graphic-rendition parameter that AnsiConsole.Sgr writes as its number.
/// </summary>
internal enum SgrCode
{
}
