using System.Reflection;
using System;

#pragma warning disable 1591

/// <summary>
/// Builds the exception to throw for a failed rule result, given its context.
/// </summary>
[Preserve]
internal delegate Exception ExceptionFactory( LicenseContext context, RuleResult result );
