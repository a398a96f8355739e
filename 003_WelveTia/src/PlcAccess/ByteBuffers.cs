/*
 * Immutable holder of a count and up to two optional read-only byte regions. The constructor
 * stores all three as given, and nothing here ties count to the regions' lengths or requires
 * either region to be present.
 */
using System;
using System.Diagnostics;

namespace PlcAccess {
  internal readonly struct ByteBuffers {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int count;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ReadOnlyMemory<byte>? first;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ReadOnlyMemory<byte>? second;

    public ByteBuffers(int count, ReadOnlyMemory<byte>? first, ReadOnlyMemory<byte>? second) {
      this.count = count;
      this.first = first;
      this.second = second;
    }

    public int GetCount() {
      return this.count;
    }

    public ReadOnlyMemory<byte>? GetFirst() {
      return this.first;
    }

    public ReadOnlyMemory<byte>? GetSecond() {
      return this.second;
    }
  }
}
