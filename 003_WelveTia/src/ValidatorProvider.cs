/// <summary>
/// Hands out one shared BackoffGate instance as the PlcRuleBase validator.
/// </summary>
internal sealed class ValidatorProvider
{
    public ValidatorProvider()
    {
    }

    static readonly PlcRuleBase _validator = new BackoffGate();

    public static PlcRuleBase GetValidator()
    {
        return ValidatorProvider._validator;
    }
}
