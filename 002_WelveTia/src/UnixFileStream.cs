/*
 * Exposes a Unix file descriptor as a Stream by calling libc directly through P/Invoke. Open
 * obtains the descriptor and derives read and write permission from the flags. Reads, writes,
 * seeks, truncation and fsync each make a native call and turn a -1 result into a Win32Exception
 * carrying the last OS error. Position, Length and CanSeek are all built on lseek, so they move or
 * probe the descriptor's real offset. The descriptor is closed once, by Dispose or by the
 * finalizer.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

internal sealed class UnixFileStream : Stream
{
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly int fd;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly bool canRead;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private readonly bool canWrite;
  [DebuggerBrowsable(DebuggerBrowsableState.Never)]
  private bool disposed;

  private UnixFileStream(int fd, bool canRead, bool canWrite)
  {
    this.fd = fd;
    this.canRead = canRead;
    this.canWrite = canWrite;
  }

  ~UnixFileStream() => this.Dispose(false);

  public override bool CanRead => this.canRead;

  public override bool CanWrite => this.canWrite;

  /// <summary>
  /// Probes with a zero-length seek from the current offset; a descriptor that lseek rejects
  /// surfaces as false, while a disposed stream throws instead.
  /// </summary>
  public override bool CanSeek
  {
    get
    {
      this.ThrowIfDisposed();
      try
      {
        this.Seek(0L, SeekOrigin.Current);
        return true;
      }
      catch (Win32Exception)
      {
        return false;
      }
    }
  }

  /// <summary>
  /// Seeking to the end returns the file size, and the saved offset is restored afterwards so the
  /// caller's position is unchanged.
  /// </summary>
  public override long Length
  {
    get
    {
      this.ThrowIfDisposed();
      long position = this.Position;
      long num = this.Seek(0L, SeekOrigin.End);
      this.Position = position;
      return num;
    }
  }

  public override long Position
  {
    get => this.Seek(0L, SeekOrigin.Current);
    set => this.Seek(value, SeekOrigin.Begin);
  }

  /// <summary>
  /// Only the exact values None, ReadWrite and Write set the permission flags; any other flags
  /// value yields a stream with both CanRead and CanWrite false.
  /// </summary>
  public static UnixFileStream Open(string path, OpenFlags flags)
  {
    int num = UnixFileStream.LibcNative.Open(path, (int) flags);
    UnixFileStream.CheckResult((long) num);
    return new UnixFileStream(num, flags == OpenFlags.None || flags == OpenFlags.ReadWrite, flags == OpenFlags.Write || flags == OpenFlags.ReadWrite);
  }

  public override void Flush()
  {
    this.ThrowIfDisposed();
    UnixFileStream.CheckResult((long) UnixFileStream.LibcNative.Fsync(this.fd));
    // Keeps this object reachable until the native call has returned, so the finalizer cannot
    // close the descriptor mid-call; the same call follows each native call below.
    GC.KeepAlive((object) this);
  }

  public override int Read(byte[] buffer, int offset, int count)
  {
    this.ThrowIfDisposed();
    if (offset < 0 || count < 0 || count > buffer.Length - offset)
      throw new ArgumentOutOfRangeException(StringTable.Get(1156713404));
    // Pinning stops the GC from moving the array while libc fills it through the raw pointer. The
    // result is the byte count read: 0 at end of file, and possibly less than count.
    GCHandle gcHandle = GCHandle.Alloc((object) buffer, GCHandleType.Pinned);
    try
    {
      int num = UnixFileStream.LibcNative.Read2(this.fd, Marshal.UnsafeAddrOfPinnedArrayElement(buffer, offset), count);
      UnixFileStream.CheckResult((long) num);
      GC.KeepAlive((object) this);
      return num;
    }
    finally
    {
      gcHandle.Free();
    }
  }

  public override long Seek(long offset, SeekOrigin origin)
  {
    this.ThrowIfDisposed();
    long num = UnixFileStream.LibcNative.Lseek(this.fd, offset, (int) origin);
    UnixFileStream.CheckResult(num);
    GC.KeepAlive((object) this);
    return num;
  }

  public override void SetLength(long value)
  {
    this.ThrowIfDisposed();
    if (value < 0L)
      throw new ArgumentOutOfRangeException(StringTable.Get(1156713385));
    if (!this.canWrite)
      throw new InvalidOperationException();
    // The offset is moved to the new length before ftruncate and put back afterwards. If the old
    // offset lay past the new end, it lands at the new end instead: offset 100 with SetLength(40)
    // ends at 40, while offset 10 stays 10. A failed truncate restores the old offset.
    long position = this.Position;
    if (position != value)
      this.Seek(value, SeekOrigin.Begin);
    bool truncated = false;
    try
    {
      UnixFileStream.CheckResult((long) UnixFileStream.LibcNative.Ftruncate(this.fd, value));
      GC.KeepAlive((object) this);
      truncated = true;
    }
    finally
    {
      if (position != value)
      {
        if (!truncated || position < value)
          this.Seek(position, SeekOrigin.Begin);
        else
          this.Seek(0L, SeekOrigin.End);
      }
    }
  }

  public override void Write(byte[] buffer, int offset, int count)
  {
    this.ThrowIfDisposed();
    if (offset < 0 || count < 0 || count > buffer.Length - offset)
      throw new ArgumentOutOfRangeException(StringTable.Get(1156713302));
    if (!this.canWrite)
      throw new InvalidOperationException();
    GCHandle gcHandle = GCHandle.Alloc((object) buffer, GCHandleType.Pinned);
    try
    {
      int written = 0;
      // write may accept fewer bytes than asked, so the loop resends the remainder from offset +
      // written until count bytes are out; count 0 makes no native call.
      while (written < count)
      {
        int num = UnixFileStream.LibcNative.Write2(this.fd, Marshal.UnsafeAddrOfPinnedArrayElement(buffer, offset + written), count - written);
        UnixFileStream.CheckResult((long) num);
        GC.KeepAlive((object) this);
        written += num;
      }
    }
    finally
    {
      gcHandle.Free();
    }
  }

  /// <summary>
  /// On 64-bit processes the int is widened through uint, so negative values are zero-extended
  /// rather than sign-extended: -1 is passed as 0xFFFFFFFF, not with all 64 bits set.
  /// </summary>
  public int IoctlInt(int request, int arg)
  {
    IntPtr value;
    if (IntPtr.Size == 8)
      value = new IntPtr((long) (uint) arg);
    else
      value = new IntPtr(arg);
    return this.IoctlPointer(request, value);
  }

  public int IoctlBuffer(int request, byte[] arg, int offset)
  {
    // offset may equal arg.Length, which passes a pointer just past the last element; the array
    // stays pinned only for the duration of the call.
    if (offset < 0 || offset > arg.Length)
      throw new ArgumentOutOfRangeException(StringTable.Get(1156713283));
    GCHandle gcHandle = GCHandle.Alloc((object) arg, GCHandleType.Pinned);
    try
    {
      return this.IoctlPointer(request, Marshal.UnsafeAddrOfPinnedArrayElement(arg, offset));
    }
    finally
    {
      gcHandle.Free();
    }
  }

  /// <summary>
  /// Returns the raw ioctl result without CheckResult, so a -1 failure reaches the caller as a
  /// value rather than an exception.
  /// </summary>
  public int IoctlPointer(int request, IntPtr arg)
  {
    this.ThrowIfDisposed();
    int num = UnixFileStream.LibcNative.Ioctl(this.fd, request, arg);
    GC.KeepAlive((object) this);
    return num;
  }

  protected override void Dispose(bool disposing)
  {
    // The base stream is disposed first; the disposed flag then guards the close, so repeated
    // Dispose calls and a later finalizer close the descriptor only once.
    base.Dispose(disposing);
    if (this.disposed)
      return;
    try
    {
      UnixFileStream.CheckResult((long) UnixFileStream.LibcNative.Close(this.fd));
      GC.KeepAlive((object) this);
    }
    finally
    {
      this.disposed = true;
    }
  }

  /// <summary>
  /// Every libc call used here signals failure with -1; the parameterless Win32Exception takes its
  /// code from the last error recorded by the SetLastError imports.
  /// </summary>
  private static void CheckResult(long result)
  {
    if (result == -1L)
      throw new Win32Exception();
  }

  private void ThrowIfDisposed()
  {
    if (this.disposed)
      throw new ObjectDisposedException(StringTable.Get(1156713288));
  }

  private static class LibcNative
  {
    [DllImport("libc", EntryPoint = "close", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    public static extern int Close(int fd);

    [DllImport("libc", EntryPoint = "ioctl", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    public static extern int Ioctl(int fd, int request, IntPtr arg);

    [DllImport("libc", EntryPoint = "read", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    public static extern int Read2(int fd, IntPtr buf, int count);

    [DllImport("libc", EntryPoint = "write", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    public static extern int Write2(int fd, IntPtr buf, int count);

    [DllImport("libc", EntryPoint = "fsync", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    public static extern int Fsync(int fd);

    [DllImport("libc", EntryPoint = "open", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    public static extern int Open(string pathname, int flags);

    [DllImport("libc", EntryPoint = "open64", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    private static extern int Open64(string pathname, int flags);

    [DllImport("libc", EntryPoint = "lseek", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    public static extern long Lseek(int fd, long offset, int whence);

    [DllImport("libc", EntryPoint = "lseek64", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    private static extern long Lseek64(int fd, long offset, int whence);

    [DllImport("libc", EntryPoint = "ftruncate", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    public static extern int Ftruncate(int fd, long length);

    [DllImport("libc", EntryPoint = "ftruncate64", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
    private static extern int Ftruncate64(int fd, long length);
  }
}
