/// <summary>
/// Consume takes any object and does nothing with it.
/// </summary>
static class Sink
{
    internal static void Consume(object o)
    {
    }
}
