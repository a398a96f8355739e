/*
 * Stream over a raw POSIX file descriptor, with open, read, write, lseek, ftruncate, fsync, ioctl
 * and close reached through libc P/Invoke. Open passes the DeviceOpenMode as open flags and sets
 * CanRead and CanWrite from it. Each operation checks disposal, calls the native function and
 * turns a -1 result into a Win32Exception carrying the recorded errno. Position, Length, CanSeek
 * and SetLength all go through Seek, so they move the descriptor's shared file offset.
 * GC.KeepAlive after native calls keeps the finalizer, which closes the descriptor, from running
 * while a call is still using it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

internal sealed class DeviceHandle : Stream
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int descriptor;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool canRead;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly bool canWrite;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool disposed;
    private DeviceHandle(int descriptor, bool canRead, bool canWrite)
    {
        this.descriptor = descriptor;
        this.canRead = canRead;
        this.canWrite = canWrite;
    }
    static class NativeMethods
    {
        [DllImport("libc", EntryPoint = "close", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Close(int fd);
        [DllImport("libc", EntryPoint = "ioctl", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Ioctl(int fd, int request, IntPtr data);
        [DllImport("libc", EntryPoint = "read", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Read2(int fd, IntPtr buffer, int count);
        [DllImport("libc", EntryPoint = "write", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Write2(int fd, IntPtr buffer, int count);
        [DllImport("libc", EntryPoint = "fsync", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        public static extern int Fsync(int fd);
        [DllImport("libc", EntryPoint = "open", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern int Open(string path, int flags);
        [DllImport("libc", EntryPoint = "open64", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern int Open64(string path, int flags);
        [DllImport("libc", EntryPoint = "lseek", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern long Lseek(int fd, long offset, int whence);
        [DllImport("libc", EntryPoint = "lseek64", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern long Lseek64(int fd, long offset, int whence);
        [DllImport("libc", EntryPoint = "ftruncate", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern int Ftruncate(int fd, long length);
        [DllImport("libc", EntryPoint = "ftruncate64", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern int Ftruncate64(int fd, long length);
        /// <summary>
        /// Shared by all three wrappers: the first EntryPointNotFoundException for any 64-bit entry
        /// point sends every later open, seek and truncate straight to the plain variants.
        /// </summary>
        private static volatile bool largeFileEntryPointsMissing;
        /// <summary>
        /// Tries open64 first and falls back to open only when the symbol is missing; a -1 failure
        /// is not an exception and is returned to the caller unchanged.
        /// </summary>
        public static int OpenFile(string path, int flags)
        {
            if (!largeFileEntryPointsMissing)
            {
                try
                {
                    return Open64(path, flags);
                }
                catch (EntryPointNotFoundException)
                {
                    largeFileEntryPointsMissing = true;
                }
            }
            return Open(path, flags);
        }

        public static long Seek2(int fd, long offset, int whence)
        {
            if (!largeFileEntryPointsMissing)
            {
                try
                {
                    return Lseek64(fd, offset, whence);
                }
                catch (EntryPointNotFoundException)
                {
                    largeFileEntryPointsMissing = true;
                }
            }
            return Lseek(fd, offset, whence);
        }

        public static int Truncate(int fd, long length)
        {
            if (!largeFileEntryPointsMissing)
            {
                try
                {
                    return Ftruncate64(fd, length);
                }
                catch (EntryPointNotFoundException)
                {
                    largeFileEntryPointsMissing = true;
                }
            }
            return Ftruncate(fd, length);
        }
    }
    ~DeviceHandle()
    {
        // Finalizer path: disposing is false, so the descriptor is closed but a close error is not
        // thrown.
        this.Dispose(false);
    }

    public override bool CanRead => this.canRead;

    public override bool CanWrite => this.canWrite;

    public override bool CanSeek
    {
        get
        {
            this.EnsureNotDisposed();
            try
            {
                // Probes by seeking zero bytes from the current offset, which leaves the offset
                // where it was; a descriptor that can't seek makes lseek return -1, ThrowOnError
                // raises Win32Exception, and the property reports false.
                this.Seek(0L, SeekOrigin.Current);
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
            this.EnsureNotDisposed();
            // Length is found by seeking to the end and then restoring the saved offset; at offset
            // 100 in a 4096-byte file, the end seek returns 4096 and the offset goes back to 100.
            long position = this.Position;
            long length = this.Seek(0L, SeekOrigin.End);
            this.Position = position;
            return length;
        }
    }

    public override long Position
    {
        get
        {
            return this.Seek(0L, SeekOrigin.Current);
        }

        set
        {
            this.Seek(value, SeekOrigin.Begin);
        }
    }

    public static DeviceHandle Open(string path, DeviceOpenMode mode)
    {
        // The mode value is passed unchanged as the open flags, so DeviceOpenMode values must
        // match the platform's flag values; CanRead is true for ReadOnly and ReadWrite, and
        // CanWrite for WriteOnly and ReadWrite.
        int fileDescriptor = NativeMethods.OpenFile(path, (int) mode);
        ThrowOnError(fileDescriptor);
        return new DeviceHandle(fileDescriptor, mode == DeviceOpenMode.ReadOnly || mode == DeviceOpenMode.ReadWrite, mode == DeviceOpenMode.WriteOnly || mode == DeviceOpenMode.ReadWrite);
    }

    public override void Flush()
    {
        this.EnsureNotDisposed();
        ThrowOnError(NativeMethods.Fsync(this.descriptor));
        GC.KeepAlive(this);
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        this.EnsureNotDisposed();
        // Rejects ranges that run past the array: with a 10-byte buffer, offset 8 and count 3
        // throw because only 2 bytes remain.
        if (offset < 0 || count < 0 || (count > (buffer.Length - offset)))
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(1596904475));
        }

        // Pinned so the garbage collector can't move the array while native code writes through
        // the raw pointer.
        GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
        try
        {
            // A single read call, so fewer than count bytes may come back; 0 means end of file, as
            // read(2) reports it.
            int retVal = NativeMethods.Read2(this.descriptor, Marshal.UnsafeAddrOfPinnedArrayElement(buffer, offset), count);
            ThrowOnError(retVal);
            GC.KeepAlive(this);
            return retVal;
        }
        finally
        {
            handle.Free();
        }
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        this.EnsureNotDisposed();
        // SeekOrigin's Begin, Current and End (0, 1, 2) are passed straight through as whence,
        // which matches SEEK_SET, SEEK_CUR and SEEK_END on common POSIX platforms.
        long retVal = NativeMethods.Seek2(this.descriptor, offset, (int) origin);
        // ThrowOnError takes a long so the 64-bit lseek result is also compared against -1.
        ThrowOnError(retVal);
        GC.KeepAlive(this);
        return retVal;
    }

    public override void SetLength(long value)
    {
        this.EnsureNotDisposed();
        if (value < 0L)
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(1596904464));
        }
        if (!this.canWrite)
        {
            throw new InvalidOperationException();
        }

        // The offset is moved to the new length before truncating, and the finally block puts it
        // back afterwards.
        long origPosition = this.Position;
        if (origPosition != value)
        {
            this.Seek(value, SeekOrigin.Begin);
        }
        bool success = false;
        try
        {
            ThrowOnError(NativeMethods.Truncate(this.descriptor, value));
            success = true;
        }
        finally
        {
            if (origPosition != value)
            {
                // The original offset is restored if truncation failed or the file grew; if the
                // file shrank below the old offset, the offset goes to the new end instead.
                // Starting at 500, SetLength(200) leaves the offset at 200; starting at 100, it
                // goes back to 100.
                if ((!success) || (origPosition < value))
                {
                    this.Seek(origPosition, SeekOrigin.Begin);
                }
                else
                {
                    this.Seek(0L, SeekOrigin.End);
                }
            }
            GC.KeepAlive(this);
        }
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        this.EnsureNotDisposed();
        if (offset < 0 || count < 0 || (count > (buffer.Length - offset)))
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(1596904493));
        }
        if (!this.canWrite)
        {
            throw new InvalidOperationException();
        }

        GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
        try
        {
            // write may accept fewer bytes than asked, so the loop advances by each result until
            // all are written: for count 1000, a first write of 600 is followed by a write of the
            // remaining 400 starting at offset + 600.
            for (int processed = 0; processed < count;)
            {
                int retVal = NativeMethods.Write2(this.descriptor, Marshal.UnsafeAddrOfPinnedArrayElement(buffer, offset + processed), count - processed);
                ThrowOnError(retVal);
                processed += retVal;
                GC.KeepAlive(this);
            }
        }
        finally
        {
            handle.Free();
        }
    }

    public int IoControl(int request, int value)
    {
        IntPtr data;
        // On 64-bit the value is cast to uint first, so it is zero-extended: -1 becomes
        // 0x00000000FFFFFFFF, not a sign-extended 64-bit value.
        if (IntPtr.Size == 8)
        {
            data = new IntPtr((uint) value);
        }
        else
        {
            data = new IntPtr(value);
        }
        return this.IoControlPointer(request, data);
    }

    public int IoControlBuffer(int request, byte[] buffer, int offset)
    {
        // An offset equal to the buffer length is accepted. The ioctl request decides how many
        // bytes are read or written at the address, so the buffer has to cover them.
        if ((offset < 0) || (offset > buffer.Length))
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(1596904506));
        }

        GCHandle handle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
        try
        {
            return this.IoControlPointer(request, Marshal.UnsafeAddrOfPinnedArrayElement(buffer, offset));
        }
        finally
        {
            handle.Free();
        }
    }

    public int IoControlPointer(int request, IntPtr data)
    {
        this.EnsureNotDisposed();
        // The ioctl result is returned raw; -1 does not become an exception, so callers have to
        // check it themselves.
        int retVal = NativeMethods.Ioctl(this.descriptor, request, data);
        GC.KeepAlive(this);
        return retVal;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        if (!this.disposed)
        {
            try
            {
                int result = NativeMethods.Close(this.descriptor);
                // Close errors are thrown only on an explicit Dispose, so the finalizer path does
                // not throw.
                if (disposing)
                {
                    ThrowOnError(result);
                }
            }
            finally
            {
                this.disposed = true;
            }
        }
    }

    private static void ThrowOnError(long result)
    {
        if (result == -1L)
        {
            // The parameterless Win32Exception reads the last error that SetLastError captured
            // from the native call.
            throw new Win32Exception();
        }
    }

    private void EnsureNotDisposed()
    {
        if (this.disposed)
        {
            throw new ObjectDisposedException(StringResolver.GetString(1596904503));
        }
    }
}
