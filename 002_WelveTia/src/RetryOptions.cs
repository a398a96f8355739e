/// <summary>
/// Holds retry settings: an on/off switch, off by default, and three nullable limits that start at
/// 15, 3 and 5. Each limit can be set to null, and this class only stores the values without ever
/// checking their range.
/// </summary>
internal sealed class RetryOptions
{
    private bool enabled;

    private int? firstLimit;

    private int? secondLimit;

    private int? thirdLimit;

    public RetryOptions()
    {
        SetFirstLimit(15);
        SetSecondLimit(3);
        SetThirdLimit(5);
    }

    public bool GetEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    public int? GetFirstLimit()
    {
        return firstLimit;
    }

    public void SetFirstLimit(int? value)
    {
        firstLimit = value;
    }

    public int? GetSecondLimit()
    {
        return secondLimit;
    }

    public void SetSecondLimit(int? value)
    {
        secondLimit = value;
    }

    public int? GetThirdLimit()
    {
        return thirdLimit;
    }

    public void SetThirdLimit(int? value)
    {
        thirdLimit = value;
    }
}
