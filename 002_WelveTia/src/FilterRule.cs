/*
 * Rule that reports Matched when any of its ids passes EvaluationContext.Matches against the given
 * license manager, and reports None otherwise.
 */
using System.Linq;
using System.Reflection;

/// <summary>
/// Rule matching a set of ids against the license manager.
/// </summary>
[Preserve]
internal sealed partial class FilterRule : ArgumentTag
{
    private readonly int[] ids;

    public FilterRule(params int[] ids)
        : this(null, ids)
    {
    }

    public FilterRule(ExceptionFactory factory, params int[] ids)
        : base(factory)
    {
        this.ids = ids;
    }

    public override CheckResult Evaluate(LicenseManager manager)
    {
        var context = new EvaluationContext();
        context.Input = manager;
        // An empty id list never matches, and Any stops at the first id that does.
        if (this.ids.Length == 0 || !this.ids.Any(context.Matches))
        {
            return CheckResult.None;
        }

        return CheckResult.Matched;
    }

    private sealed partial class EvaluationContext
    {
        public LicenseManager Input;
    }
}
