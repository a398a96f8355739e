using System.Reflection;
using System;
using System.Diagnostics;

#pragma warning disable 0649
#pragma warning disable 1591

/// <summary>
/// Meters how often the evaluation notice fires: a rule passes through to the base only when its
/// time deadline or call-count threshold is reached.
/// </summary>
[Preserve]
internal sealed class BackoffGate : PlcRuleBase
{
    /// <summary>
    /// Separate generators for the call-count threshold and the time deadline.
    /// </summary>
    readonly Random randomImpl;
    readonly Random randomPath;

    /// <summary>
    /// Monotonic clock started at construction, so deadlines ignore wall-clock changes.
    /// </summary>
    readonly Stopwatch sw;

    long attemptsCountImpl;
    /// <summary>
    /// Calls allowed before firing; stays null on the 60-minute path, which disables count-based
    /// firing.
    /// </summary>
    long? minutesNextImpl;
    /// <summary>
    /// Deadline in stopwatch milliseconds despite the name; null until the first Execute.
    /// </summary>
    long? minutesNextPath;

    public BackoffGate() : this( null )
    {
    }

    public BackoffGate( ExceptionFactory next ) : base( next )
    {
        randomImpl = new Random();
        randomPath = new Random();

        sw = Stopwatch.StartNew();
    }

    public override RuleResult GetLicenseStatus( LicenseContext repo )
    {
        var result = RuleResult.NoError;

        // Locking on the context serializes callers sharing it, keeping the counter and deadlines
        // consistent.
        lock( repo )
        {
            Report( repo );

            if ( IsTimeoutReached() )
            {
                result = base.GetLicenseStatus( repo );

                // Deadlines reset only on success, so a failing base rule is retried on every
                // following call.
                if ( result == RuleResult.NoError )
                    SetNewTimeout();
            }
        }

        return result;
    }

    bool IsTimeoutReached()
    {
        var now = sw.ElapsedMilliseconds;

        // Non-short-circuit & is fine here; a null deadline never counts as reached.
        var state = now >= minutesNextPath.GetValueOrDefault() & minutesNextPath.HasValue;

        // The counter advances only on calls that miss the time deadline.
        if ( !state && minutesNextImpl.HasValue )
            state = ++attemptsCountImpl >= minutesNextImpl.GetValueOrDefault() & minutesNextImpl.HasValue;

        return state;
    }

    void Report( LicenseContext repo )
    {
        // Runs once: after any deadline is set, later calls keep the existing schedule.
        if ( !minutesNextPath.HasValue && !minutesNextImpl.HasValue )
        {
            var now = sw.ElapsedMilliseconds;

            // A null context or IsStale() true gives one hour; otherwise 30 minutes plus a 23-call
            // threshold.
            if ( repo?.IsStale() ?? true )
            {
                minutesNextPath = now + 60L * 60L * 1000L;
            }
            else
            {
                minutesNextPath = now + 30L * 60L * 1000L;
                minutesNextImpl = 23L;
            }
        }
    }

    void SetNewTimeout()
    {
        // Upper bound is exclusive, so 53..66 minutes, e.g. 60 gives 3,600,000 ms.
        var ms = 60L * 1000L * randomPath.Next( 53, 67 );

        var now = sw.ElapsedMilliseconds;

        minutesNextPath = now + ms;

        if ( minutesNextImpl.HasValue )
        {
            // Threshold of 29..46 calls; the counter restarts from zero.
            var ms2 = randomImpl.Next( 29, 47 );

            minutesNextImpl = ms2;
            attemptsCountImpl = 0;
        }
    }
}
