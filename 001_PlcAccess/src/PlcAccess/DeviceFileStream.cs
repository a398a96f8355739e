/*
 * Exposes a file descriptor opened through libc as a .NET Stream, so device files can be read,
 * written, seeked, truncated and sent ioctl requests. Open is the only way to create one. Every
 * later call passes the stored descriptor to a NativeMethods wrapper and turns a -1 result into a
 * Win32Exception built from the last native error. Position, Length and CanSeek are all built on
 * Seek, so they fail the same way Seek does. Dispose or the finalizer closes the descriptor once;
 * after that, every member that checks the disposed flag throws ObjectDisposedException.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

namespace PlcAccess
{
    internal sealed class DeviceFileStream : Stream
    {
        /// <summary>
        /// Only Open calls this, and only after the descriptor has passed the -1 check, so handle
        /// always holds a descriptor that the native open returned.
        /// </summary>
        private DeviceFileStream(int handle, bool canRead, bool canWrite)
        {
            this.handle = handle;
            this.canRead = canRead;
            this.canWrite = canWrite;
        }

        /// <summary>
        /// Runs when a stream is dropped without Dispose. It passes false, yet Dispose(bool) still
        /// closes the descriptor, because closing does not depend on that flag.
        /// </summary>
        ~DeviceFileStream()
        {
            this.Dispose(false);
        }

        public override bool CanRead
        {
            get
            {
                return this.canRead;
            }
        }

        public override bool CanWrite
        {
            get
            {
                return this.canWrite;
            }
        }

        public override bool CanSeek
        {
            get
            {
                // Answers by trying a zero-length seek from the current offset: a descriptor that
                // rejects lseek makes Seek throw Win32Exception, which becomes false. A disposed
                // stream throws instead of answering false.
                this.EnsureNotDisposed();
                bool result;
                try
                {
                    this.Seek(0L, SeekOrigin.Current);
                    result = true;
                }
                catch (Win32Exception)
                {
                    result = false;
                }
                return result;
            }
        }

        public override long Length
        {
            get
            {
                this.EnsureNotDisposed();
                // Seeks to the end to learn the size, then restores the old offset. For example,
                // at offset 10 in a 100-byte file it returns 100 and leaves the offset at 10. If
                // the seek to the end throws, the offset is untouched.
                long position = this.Position;
                long num = this.Seek(0L, SeekOrigin.End);
                this.Position = position;
                return num;
            }
        }

        public override long Position
        {
            get
            {
                // Reads the current offset without moving it, by seeking zero bytes from Current.
                return this.Seek(0L, SeekOrigin.Current);
            }
            set
            {
                // Sets an absolute offset; a negative value reaches lseek as it is and fails there
                // with Win32Exception.
                this.Seek(value, SeekOrigin.Begin);
            }
        }

        public static DeviceFileStream Open(string path, Ri access)
        {
            // The Ri value is passed as the native open flags as it stands. The same value decides
            // CanRead and CanWrite: Read or ReadWrite allows reading, and Write or ReadWrite
            // allows writing.
            int num = DeviceFileStream.NativeMethods.OpenFile(path, (int)access);
            // A failed open returns -1, so the exception is thrown before any stream object
            // exists, and no finalizer ever runs for an invalid descriptor.
            DeviceFileStream.ThrowOnError((long)num);
            return new DeviceFileStream(num, access == Ri.Read || access == Ri.ReadWrite, access == Ri.Write || access == Ri.ReadWrite);
        }

        public override void Flush()
        {
            this.EnsureNotDisposed();
            DeviceFileStream.ThrowOnError((long)DeviceFileStream.NativeMethods.Fsync(this.handle));
            // Keeps the stream reachable until the native call has returned, so the finalizer
            // cannot close the descriptor while the call is still using it. Every native call in
            // this class is followed by the same step.
            GC.KeepAlive(this);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            this.EnsureNotDisposed();
            // Accepts any range inside the buffer, including count 0. The subtraction form cannot
            // overflow: offset 2 with count int.MaxValue would wrap as a sum, but here it fails
            // because count is greater than Length - 2.
            if (offset < 0 || count < 0 || count > buffer.Length - offset)
            {
                throw new ArgumentOutOfRangeException(StringResources.GetString(-1445227544));
            }
            // Pins the array so its address cannot move while native read fills it; finally frees
            // the pin even when the read throws.
            GCHandle gchandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            int result;
            try
            {
                int num = DeviceFileStream.NativeMethods.Read2(this.handle, Marshal.UnsafeAddrOfPinnedArrayElement<byte>(buffer, offset), count);
                DeviceFileStream.ThrowOnError((long)num);
                GC.KeepAlive(this);
                // The byte count may be smaller than count, and 0 means end of data, as the Stream
                // contract allows.
                result = num;
            }
            finally
            {
                gchandle.Free();
            }
            return result;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            this.EnsureNotDisposed();
            // SeekOrigin's Begin, Current and End (0, 1, 2) line up with the whence values
            // SEEK_SET, SEEK_CUR and SEEK_END, so the cast needs no mapping. The result is the new
            // absolute offset.
            long result = DeviceFileStream.NativeMethods.Seek2(this.handle, offset, (int)origin);
            DeviceFileStream.ThrowOnError(result);
            GC.KeepAlive(this);
            return result;
        }

        public override void SetLength(long value)
        {
            this.EnsureNotDisposed();
            if (value < 0L)
            {
                throw new ArgumentOutOfRangeException(StringResources.GetString(-1445227523));
            }
            if (!this.canWrite)
            {
                throw new InvalidOperationException();
            }
            // Remembers the caller's offset so that finally can decide where to leave the file
            // pointer.
            long position = this.Position;
            if (position != value)
            {
                this.Seek(value, SeekOrigin.Begin);
            }
            bool flag = false;
            try
            {
                DeviceFileStream.ThrowOnError((long)DeviceFileStream.NativeMethods.Truncate(this.handle, value));
                GC.KeepAlive(this);
                // Records success, so finally can tell a failed truncation from a completed one.
                flag = true;
            }
            finally
            {
                // If the truncation failed, or the old offset still lies inside the new length,
                // the offset returns to its old place; if the file shrank below the old offset, it
                // moves to the new end. Example: offset 50 with SetLength(20) ends at 20, and
                // offset 10 with SetLength(20) ends at 10.
                if (position != value)
                {
                    if (!flag || position < value)
                    {
                        this.Seek(position, SeekOrigin.Begin);
                    }
                    else
                    {
                        this.Seek(0L, SeekOrigin.End);
                    }
                }
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            this.EnsureNotDisposed();
            if (offset < 0 || count < 0 || count > buffer.Length - offset)
            {
                throw new ArgumentOutOfRangeException(StringResources.GetString(-1445225466));
            }
            if (!this.canWrite)
            {
                throw new InvalidOperationException();
            }
            GCHandle gchandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            try
            {
                int num = 0;
                // A native write may accept fewer bytes than asked, so the loop resubmits the rest
                // from offset + num until all count bytes are written. A -1 result throws
                // mid-loop, and bytes already written stay written.
                while (num < count)
                {
                    int num2 = DeviceFileStream.NativeMethods.Write2(this.handle, Marshal.UnsafeAddrOfPinnedArrayElement<byte>(buffer, offset + num), count - num);
                    DeviceFileStream.ThrowOnError((long)num2);
                    GC.KeepAlive(this);
                    num += num2;
                }
            }
            finally
            {
                gchandle.Free();
            }
        }

        /// <summary>
        /// Passes the integer itself as the ioctl argument, rather than a pointer to it.
        /// </summary>
        public int IoControlValue(int request, int value)
        {
            IntPtr arg;
            // In a 64-bit process the value is widened through uint, so it is zero-extended: -1
            // becomes 0x00000000FFFFFFFF rather than all ones. In a 32-bit process it fills the
            // pointer as it is.
            if (IntPtr.Size == 8)
            {
                arg = new IntPtr((long)((ulong)((uint)value)));
            }
            else
            {
                arg = new IntPtr(value);
            }
            return this.IoControlPointer(request, arg);
        }

        /// <summary>
        /// Passes the address of data[offset], so the request reads or fills the array from that
        /// element onward; offset may equal data.Length. The request alone decides how many bytes
        /// follow that address.
        /// </summary>
        public int IoControlBuffer(int request, byte[] data, int offset)
        {
            if (offset < 0 || offset > data.Length)
            {
                throw new ArgumentOutOfRangeException(StringResources.GetString(-1445225461));
            }
            GCHandle gchandle = GCHandle.Alloc(data, GCHandleType.Pinned);
            int result;
            try
            {
                result = this.IoControlPointer(request, Marshal.UnsafeAddrOfPinnedArrayElement<byte>(data, offset));
            }
            finally
            {
                gchandle.Free();
            }
            return result;
        }

        /// <summary>
        /// Returns the raw ioctl result without ThrowOnError, so callers must treat -1 as failure
        /// themselves.
        /// </summary>
        public int IoControlPointer(int request, IntPtr argument)
        {
            this.EnsureNotDisposed();
            int result = DeviceFileStream.NativeMethods.Ioctl(this.handle, request, argument);
            GC.KeepAlive(this);
            return result;
        }

        /// <summary>
        /// Base disposal runs first. The close happens only on the first call, and disposed is set
        /// in finally, so a close that throws is never attempted again by a later Dispose or by the
        /// finalizer.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!this.disposed)
            {
                try
                {
                    int result = DeviceFileStream.NativeMethods.Close(this.handle);
                    if (disposing)
                    {
                        DeviceFileStream.ThrowOnError((long)result);
                    }
                    GC.KeepAlive(this);
                }
                finally
                {
                    this.disposed = true;
                }
            }
        }

        /// <summary>
        /// -1 is the libc failure result for every wrapped call, and int results are widened to
        /// long so one check serves all of them. The parameterless Win32Exception reads the last
        /// native error, which SetLastError on each import preserves.
        /// </summary>
        private static void ThrowOnError(long result)
        {
            if (result == -1L)
            {
                throw new Win32Exception();
            }
        }

        private void EnsureNotDisposed()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(StringResources.GetString(-1445225444));
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int handle;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool canRead;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly bool canWrite;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool disposed;

        private static class NativeMethods
        {
            /// <summary>
            /// Shared by all streams. It is set the first time any 64-bit entry point is missing,
            /// after which open, lseek and ftruncate all go straight to the plain variants.
            /// volatile makes the change visible across threads, and it is never reset.
            /// </summary>
            private static volatile bool largeFileApiMissing;

            [DllImport("libc", EntryPoint = "close", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
            public static extern int Close(int fd);

            [DllImport("libc", EntryPoint = "ioctl", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
            public static extern int Ioctl(int fd, int request, IntPtr argument);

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
            /// Tries open64 first. EntryPointNotFoundException arises only when the library lacks
            /// that symbol; an ordinary open failure still comes back as -1 for the caller to
            /// check.
            /// </summary>
            public static int OpenFile(string path, int flags)
            {
                if (!DeviceFileStream.NativeMethods.largeFileApiMissing)
                {
                    try
                    {
                        return DeviceFileStream.NativeMethods.Open64(path, flags);
                    }
                    catch (EntryPointNotFoundException)
                    {
                        DeviceFileStream.NativeMethods.largeFileApiMissing = true;
                    }
                }
                return DeviceFileStream.NativeMethods.Open(path, flags);
            }

            /// <summary>
            /// Same fallback as OpenFile, choosing between lseek64 and lseek.
            /// </summary>
            public static long Seek2(int fd, long offset, int whence)
            {
                if (!DeviceFileStream.NativeMethods.largeFileApiMissing)
                {
                    try
                    {
                        return DeviceFileStream.NativeMethods.Lseek64(fd, offset, whence);
                    }
                    catch (EntryPointNotFoundException)
                    {
                        DeviceFileStream.NativeMethods.largeFileApiMissing = true;
                    }
                }
                return DeviceFileStream.NativeMethods.Lseek(fd, offset, whence);
            }

            /// <summary>
            /// Same fallback as OpenFile, choosing between ftruncate64 and ftruncate.
            /// </summary>
            public static int Truncate(int fd, long length)
            {
                if (!DeviceFileStream.NativeMethods.largeFileApiMissing)
                {
                    try
                    {
                        return DeviceFileStream.NativeMethods.Ftruncate64(fd, length);
                    }
                    catch (EntryPointNotFoundException)
                    {
                        DeviceFileStream.NativeMethods.largeFileApiMissing = true;
                    }
                }
                return DeviceFileStream.NativeMethods.Ftruncate(fd, length);
            }
        }
    }
}
