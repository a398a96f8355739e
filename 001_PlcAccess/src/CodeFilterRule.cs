/*
 * Rule that answers Yes only when the operation's ReadFlag, cast to int, is one of the codes given
 * at construction; an empty code list always yields No.
 */
using System;

#region Internal Classes

[System.Reflection.Preserve]
internal sealed class CodeFilterRule : LicenseToken
{
    private readonly int[] codes;

    public CodeFilterRule(params int[] parFCodes) : this((ExceptionFactory)null, parFCodes)
    {

    }

    public CodeFilterRule(ExceptionFactory parConverter, params int[] parFCodes) : base(parConverter)
    {
        codes = parFCodes;
    }

    public override RuleResult Evaluate(RuleTarget parOperation)
    {
        return codes.Length == 0 || !Array.Exists(codes, x => x == (int)(parOperation.ReadFlag)) ? RuleResult.No : RuleResult.Yes;
    }
}
#endregion
