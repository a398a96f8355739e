/*
 * Wraps a raw file descriptor as a .NET Stream, calling the C library directly for open, read,
 * write, seek, truncate, fsync, ioctl and close. Open is the only way to build one, and the open
 * mode fixes CanRead and CanWrite for the stream's lifetime. Every Stream member checks the
 * disposed flag first, then makes one or more native calls and turns a -1 result into a
 * Win32Exception. Length, CanSeek and SetLength are all built on Seek, so they move the file
 * offset and then put it back.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

internal sealed partial class DescriptorStream : Stream
{
    /// <summary>
    /// Descriptor returned by open; it stays valid until Dispose closes it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int fd;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool canRead;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool canWrite;
    /// <summary>
    /// Set once close has been attempted, even if close failed, so the descriptor is never closed
    /// twice by Dispose and the finalizer.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool disposed;

    private DescriptorStream(int fd, bool canRead, bool canWrite)
    {
        this.fd = fd;
        this.canRead = canRead;
        this.canWrite = canWrite;
    }

    ~DescriptorStream()
    {
        Dispose(false);
    }

    public override bool CanRead
    {
        get { return canRead; }
    }

    public override bool CanWrite
    {
        get { return canWrite; }
    }

    public override bool CanSeek
    {
        get
        {
            // Seekability is probed by a zero-length seek from the current offset; a descriptor
            // that rejects lseek throws Win32Exception, which becomes false.
            ThrowIfDisposed();
            try
            {
                Seek(0L, SeekOrigin.Current);
                return true;
            }
            catch (Win32Exception)
            {
                return false;
            }
        }
    }

    public override long Length
    {
        get
        {
            ThrowIfDisposed();
            // The end offset is found by seeking to the end and then restoring the saved offset,
            // so reading Length leaves Position unchanged.
            long current = Position;
            long end = Seek(0L, SeekOrigin.End);
            Position = current;
            return end;
        }
    }

    public override long Position
    {
        get { return Seek(0L, SeekOrigin.Current); }
        set { Seek(value, SeekOrigin.Begin); }
    }

    /// <summary>
    /// The numeric value of the mode is passed unchanged as the open flags. The read and write
    /// capabilities are derived from it, so ReadWrite sets both.
    /// </summary>
    public static DescriptorStream Open(string path, OpenMode mode)
    {
        int descriptor = LibC.Open(path, (int)mode);
        ThrowIfError(descriptor);
        return new DescriptorStream(
            descriptor,
            mode == OpenMode.ReadOnly || mode == OpenMode.ReadWrite,
            mode == OpenMode.WriteOnly || mode == OpenMode.ReadWrite);
    }

    public override void Flush()
    {
        ThrowIfDisposed();
        ThrowIfError(LibC.FSync(fd));
        // Keeps the finalizer from closing the descriptor while the native call is still using it;
        // the later KeepAlive calls serve the same purpose.
        GC.KeepAlive(this);
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        ThrowIfDisposed();
        if (offset < 0 || count < 0 || count > buffer.Length - offset)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(-1955390729));
        }
        // The buffer is pinned so the garbage collector cannot move it while native code writes
        // into it through the raw address.
        GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
        try
        {
            // May return fewer than count bytes; 0 is returned when no more data is available.
            int read = LibC.Read2(fd, Marshal.UnsafeAddrOfPinnedArrayElement<byte>(buffer, offset), count);
            ThrowIfError(read);
            GC.KeepAlive(this);
            return read;
        }
        finally
        {
            handle.Free();
        }
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        ThrowIfDisposed();
        long position = LibC.Seek(fd, offset, (int)origin);
        ThrowIfError(position);
        GC.KeepAlive(this);
        return position;
    }

    public override void SetLength(long value)
    {
        ThrowIfDisposed();
        if (value < 0L)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(-1955390744));
        }
        if (!canWrite)
        {
            throw new InvalidOperationException();
        }
        // Truncation happens with the offset at the new length. The finally block then restores a
        // sensible offset.
        long position = Position;
        if (position != value)
        {
            Seek(value, SeekOrigin.Begin);
        }
        bool truncated = false;
        try
        {
            ThrowIfError(LibC.Truncate(fd, value));
            truncated = true;
        }
        finally
        {
            // For example, with position 100 and a new length of 50, the offset ends at the new
            // end (50). If truncation failed, or the old position was below the new length
            // (position 10, length 50), the offset goes back to the old position.
            if (position != value)
            {
                if (!truncated || position < value)
                {
                    Seek(position, SeekOrigin.Begin);
                }
                else
                {
                    Seek(0L, SeekOrigin.End);
                }
            }
            GC.KeepAlive(this);
        }
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        ThrowIfDisposed();
        if (offset < 0 || count < 0 || count > buffer.Length - offset)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(-1955390755));
        }
        if (!canWrite)
        {
            throw new InvalidOperationException();
        }
        GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
        try
        {
            int written = 0;
            // A single write call may accept only part of the data, so the loop resubmits the
            // unwritten tail until all count bytes are written.
            while (written < count)
            {
                int result = LibC.Write2(fd, Marshal.UnsafeAddrOfPinnedArrayElement<byte>(buffer, offset + written), count - written);
                ThrowIfError(result);
                written += result;
                GC.KeepAlive(this);
            }
        }
        finally
        {
            handle.Free();
        }
    }

    public int IoctlWithInt(int request, int value)
    {
        IntPtr argument;
        if (IntPtr.Size == 8)
        {
            // On 64-bit, going through uint zero-extends the value, so -1 becomes
            // 0x00000000FFFFFFFF rather than being sign-extended to all ones.
            argument = new IntPtr((long)(uint)value);
        }
        else
        {
            argument = new IntPtr(value);
        }
        return Ioctl(request, argument);
    }

    public int IoctlWithBuffer(int request, byte[] buffer, int offset)
    {
        // Offset may equal the buffer length. The buffer stays pinned only for the duration of the
        // ioctl call.
        if (offset < 0 || offset > buffer.Length)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(-1955390762));
        }
        GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
        try
        {
            return Ioctl(request, Marshal.UnsafeAddrOfPinnedArrayElement<byte>(buffer, offset));
        }
        finally
        {
            handle.Free();
        }
    }

    public int Ioctl(int request, IntPtr argument)
    {
        ThrowIfDisposed();
        // Unlike the Stream members, the raw ioctl result is returned without an error check, so
        // callers must test it for -1 themselves.
        int result = LibC.Ioctl(fd, request, argument);
        GC.KeepAlive(this);
        return result;
    }

    protected override void Dispose(bool disposing)
    {
        // The finalizer reaches this method with disposing false, so both paths close the
        // descriptor at most once.
        base.Dispose(disposing);
        if (!disposed)
        {
            try
            {
                ThrowIfError(LibC.Close(fd));
            }
            finally
            {
                disposed = true;
            }
        }
    }

    private static void ThrowIfError(long result)
    {
        if (result == -1L)
        {
            // The parameterless Win32Exception picks up the last error code, which the
            // SetLastError imports capture from errno.
            throw new Win32Exception();
        }
    }

    private void ThrowIfDisposed()
    {
        if (disposed)
        {
            throw new ObjectDisposedException(ResourceStrings2.GetString(-1955390773));
        }
    }

    private static partial class LibC
    {
        private static volatile bool use64BitCalls;

        [DllImport("libc", EntryPoint = "close", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Close(int fd);

        [DllImport("libc", EntryPoint = "ioctl", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Ioctl(int fd, int request, IntPtr argument);

        [DllImport("libc", EntryPoint = "read", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Read2(int fd, IntPtr buffer, int count);

        [DllImport("libc", EntryPoint = "write", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Write2(int fd, IntPtr buffer, int count);

        [DllImport("libc", EntryPoint = "fsync", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int FSync(int fd);

        [DllImport("libc", EntryPoint = "open", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern int OpenNative(string path, int flags);

        [DllImport("libc", EntryPoint = "open64", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern int Open64Native(string path, int flags);

        [DllImport("libc", EntryPoint = "lseek", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern long LSeek(int fd, long offset, int whence);

        [DllImport("libc", EntryPoint = "lseek64", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern long LSeek64(int fd, long offset, int whence);

        [DllImport("libc", EntryPoint = "ftruncate", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern int FTruncate(int fd, long length);

        [DllImport("libc", EntryPoint = "ftruncate64", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern int FTruncate64(int fd, long length);
    }
}
