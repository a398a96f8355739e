/// <summary>
/// Holds one static revision number, currently set to 1.
/// </summary>
internal sealed class Constants
{
    public Constants()
    {
    }

    public static readonly int Revision = 1;
}
