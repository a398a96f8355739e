/*
 * Serves a single environment variable as a read-only store, falling back to another store when
 * the variable is unset. The variable is read once in the constructor, so later changes to the
 * process environment are not seen. When the variable has a value, the fallback is discarded and
 * all writes throw; otherwise reads and writes are forwarded to the fallback, and writes with no
 * fallback throw as well.
 */
using System.Reflection;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

[Preserve]
internal sealed class EnvironmentVariableSource : IFilterableStore {
    private readonly string value;
    private readonly IFilterableStore fallback;

    public EnvironmentVariableSource(string variableName, IFilterableStore fallback = null) {
        ArgumentGuard.ValidateNotEmpty(variableName, StringResolver.GetString(1596903975));

        string variableValue = Environment.GetEnvironmentVariable(variableName);
        // An empty or whitespace-only value counts as unset, leaving value null and selecting the
        // fallback path.
        if (!string.IsNullOrWhiteSpace(variableValue)) {
            this.value = variableValue;
            return;
        }

        this.fallback = fallback;
    }

    public IEnumerable<string> FindAll(Func<string, bool> predicate) {
        // The predicate is ignored here: the variable's value is returned as the only entry
        // whether or not it would match.
        if (this.value != null) { return new[] { this.value }; }

        return
            this.fallback != null ? this.fallback.FindAll(predicate) :
            Array.Empty<string>();
    }

    public void ReplaceMatching(Func<string, bool> predicate, string replacement, string comment = null) {
        if (this.value != null) { throw new InvalidOperationException(); }

        if (this.fallback != null) { this.fallback.ReplaceMatching(predicate, replacement, comment); return; }

        throw new InvalidOperationException();
    }

    public void RemoveWhere(Func<string, bool> predicate) {
        if (this.value != null) { throw new InvalidOperationException(); }

        if (this.fallback != null) { this.fallback.RemoveWhere(predicate); return; }

        throw new InvalidOperationException();
    }
}
