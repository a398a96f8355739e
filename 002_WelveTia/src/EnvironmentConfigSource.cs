/*
 * Supplies a license key string, taking it from an environment variable when that variable is set
 * and otherwise delegating to an optional fallback IStringFilter. The variable is read once, in
 * the constructor, so later changes to the environment are not seen.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

[Preserve]
internal sealed class EnvironmentConfigSource : IStringFilter
{
    private readonly string key;
    private readonly IStringFilter fallbackSource;

    public EnvironmentConfigSource(string envSource, IStringFilter fallbackSource = null)
    {
        ArgumentGuard.ValidateNotEmpty(envSource, nameof(envSource));
        var key = Environment.GetEnvironmentVariable(envSource);
        // Blank or whitespace-only values count as unset; when the variable is used, the fallback
        // is not kept.
        if (!string.IsNullOrWhiteSpace(key))
        {
            this.key = key;
            return;
        }
        this.fallbackSource = fallbackSource;
    }

    public IEnumerable<string> Read(Func<string, bool> pathDeclined)
    {
        if (key != null)
        {
            return new[] { this.key };
        }
        if (fallbackSource != null)
        {
            return fallbackSource.Read(pathDeclined);
        }
        return Array.Empty<string>();
    }

    public void ReplaceMatching(Func<string, bool> pathDeclined, string password, string value = null)
    {
        // A key taken from the environment cannot be changed here, and with neither a key nor a
        // fallback there is nothing to change, so both cases throw; RemoveMatching follows the
        // same rule.
        if (key != null)
        {
            throw new InvalidOperationException();
        }
        if (fallbackSource != null)
        {
            fallbackSource.ReplaceMatching(pathDeclined, password, value);
            return;
        }
        throw new InvalidOperationException();
    }

    public void RemoveMatching(Func<string, bool> pathDeclined)
    {
        if (key != null)
        {
            throw new InvalidOperationException();
        }
        if (fallbackSource != null)
        {
            fallbackSource.RemoveMatching(pathDeclined);
            return;
        }
        throw new InvalidOperationException();
    }
}
