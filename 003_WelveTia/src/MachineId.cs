/*
 * Derives byte identifiers for the host machine from hardware facts and keeps them for the life of
 * the process. On Windows, WMI instances for boards, disks and processors are each hashed with
 * SHA-256, and every combination is XORed into one packet. On Linux, hashed network addresses,
 * disk IDs and a processor ID from a native library are combined the same way, while Arm hosts
 * first try a single device request for platform records. GetHardwareId is the only path into
 * computation: it picks one of two cached sets under a lock, so after the first success callers
 * get the same arrays. Linux container detection caches its own result separately, and hardware
 * collection refuses to run inside a detected container.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Management.Infrastructure;
using WelveTia.Advanced;

internal static class MachineId
{
    /// <summary>
    /// Lock shared by both caches. Computation runs while it is held, so a slow native call or
    /// external process blocks every other caller until it finishes.
    /// </summary>
    private static readonly object Guard = new object();

    /// <summary>
    /// Stays null until the first successful computation of the narrower set; a computation that
    /// throws leaves it null, so the next call retries.
    /// </summary>
    private static byte[][] hardwareIdWithoutPrimaryDisks;

    /// <summary>
    /// Cached wider set, consulted by MatchesAnyId.
    /// </summary>
    private static byte[][] hardwareIdWithPrimaryDisks;

    /// <summary>
    /// Gets the machine IDs of this system from the default set of sources.
    /// </summary>
    public static IEnumerable<byte[]> GetMachineIds()
    {
        // Uses the narrower set: on Linux only slot 1 is built, and on Windows the processor
        // filter stays active.
        return GetHardwareId(false);
    }

    /// <summary>
    /// Determines whether the host of this process is a Linux-based operating system.
    /// </summary>
    public static bool IsLinux()
    {
        return RuntimeInformation.IsOSPlatform(OSPlatform.Linux);
    }

    /// <summary>
    /// Determines whether this process is running inside a container.
    /// Always <c>false</c> if <see cref="IsLinux"/> is <c>false</c>.
    /// </summary>
    public static bool IsLinuxContainer()
    {
        // The short-circuit keeps Linux-only detection, which reads Linux paths and process files,
        // from running on other systems.
        return IsLinux() && LinuxIdSources.ContainerDetector.IsContainerized();
    }

    /// <summary>
    /// Gets the type of container or virtual environment this process is running in.
    /// Throws <see cref="NotSupportedException"/> if <see cref="IsLinux"/> is <c>false</c>.
    /// </summary>
    public static string GetContainerType()
    {
        // ContainerDetector caches its result, so repeated calls return the same kind without
        // scanning again.
        if (IsLinux())
            return LinuxIdSources.ContainerDetector.DetectContainer().ToString();

        throw new NotSupportedException(StringResolver.GetString(1596900962));
    }

    /// <summary>
    /// Determines whether the host of this process is OSX.
    /// </summary>
    public static bool IsMacOs()
    {
        return RuntimeInformation.IsOSPlatform(OSPlatform.OSX);
    }

    public static bool MatchesAnyId(byte[] id)
    {
        // Compares against the wider set, so an ID from GetMachineIds or from either Linux slot
        // can match; the first call computes and caches that set.
        foreach (var knownId in GetHardwareId(true))
        {
            if (IdsEqual(id, knownId))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Determines whether the host of this process is a Windows-based operating system.
    /// </summary>
    public static bool IsWindows()
    {
        return RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
    }

    private static bool IdsEqual(byte[] id, byte[] knownId)
    {
        return (id.Length == 0) || ((id.Length == knownId.Length) && id.SequenceEqual(knownId));
    }

    /// <summary>
    /// The caller owns the algorithm and disposes it; an empty string still yields a full-length
    /// digest.
    /// </summary>
    private static byte[] Hash(HashAlgorithm algorithm, string value)
    {
        var values = Encoding.UTF8.GetBytes(value);
        return algorithm.ComputeHash(values);
    }

    /// <summary>
    /// Chooses the platform collector and turns each packet into bytes through Serialize, keeping
    /// the collector's order. On Windows the flag reaches WMI as the processor-filter bypass; on
    /// Linux it chooses between one slot and all slots.
    /// </summary>
    private static byte[][] ComputeHardwareId(bool includePrimaryDisk)
    {
        Packet[] identifiers = null;

        if (IsWindows())
        {
            identifiers = WmiIdSources.CollectWmiIds(includePrimaryDisk);
        }
        else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
            // With the flag, slots 0 and 1 are concatenated: slot 0 uses the looser disk filter
            // and slot 1 the stricter one. On Arm a successful platform read ignores the slot, so
            // the same packets appear once for each slot.
            if (includePrimaryDisk)
            {
                var hardwareIdsWithPrimaryDisks = new List<Packet>();
                foreach (var slot in LinuxIdSources.GetIdSlots())
                    hardwareIdsWithPrimaryDisks.AddRange(LinuxIdSources.BuildIdSet(slot));

                identifiers = hardwareIdsWithPrimaryDisks.ToArray();
            }
            else
            {
                // Without the flag only slot 1 is built, and the wider set contains that slot too.
                identifiers = LinuxIdSources.BuildIdSet(1);
            }
        }
        else
        {
            // Hosts other than Windows and Linux, OSX included, get no identifiers. The exception
            // leaves GetHardwareId with nothing cached.
            throw new PlatformNotSupportedException();
        }

        var hardwareIds = new List<byte[]>();
        foreach (var identifier in identifiers)
            hardwareIds.Add(identifier.Serialize());

        return hardwareIds.ToArray();
    }

    private static IEnumerable<byte[]> GetHardwareId(bool includePrimaryDisk)
    {
        byte[][] result;
        // Reading and filling the cache under one lock stops two threads from both computing and
        // overwriting each other; the cached arrays go to callers by reference.
        lock (Guard)
        {
            // Cache the current hardware ID.
            if (includePrimaryDisk)
                result = hardwareIdWithPrimaryDisks;
            else
                result = hardwareIdWithoutPrimaryDisks;

            if (result == null)
            {
                result = ComputeHardwareId(includePrimaryDisk);

                if (includePrimaryDisk)
                    hardwareIdWithPrimaryDisks = result;
                else
                    hardwareIdWithoutPrimaryDisks = result;
            }
        }

        return result;
    }

    /// <summary>
    /// Provides accessors for Linux-specific systems information.
    /// </summary>
    private static class LinuxIdSources
    {
        /// <summary>
        /// Slot numbers accepted by BuildIdSet; this order puts the slot 0 packets first in the
        /// combined list.
        /// </summary>
        public static IEnumerable<int> GetIdSlots()
        {
            return new[] { 0, 1 };
        }

        /// <summary>
        /// x86 and x64 go straight to native collection. Arm and Arm64 first try PlatformInfoReader
        /// and return its packets as they are when it succeeds; on any exception they fall back to
        /// native collection tagged Arm or Arm64. Other architectures throw.
        /// </summary>
        public static Packet[] BuildIdSet(int slot)
        {
            IdSourceKind kind;
            if (RuntimeInformation.ProcessArchitecture == Architecture.X64 || RuntimeInformation.ProcessArchitecture == Architecture.X86)
                kind = IdSourceKind.X86;
            else if (RuntimeInformation.ProcessArchitecture == Architecture.Arm || RuntimeInformation.ProcessArchitecture == Architecture.Arm64)
            {
                try
                {
                    return PlatformInfoReader.ReadPlatformInfoIds();
                }
                catch (Exception)
                {
                    if (RuntimeInformation.ProcessArchitecture == Architecture.Arm64)
                        kind = IdSourceKind.Arm64;
                    else
                        kind = IdSourceKind.Arm;
                }
            }
            else
                throw new PlatformNotSupportedException();

            // If we are in a container, we can't check physical disks.
            if (ContainerDetector.IsContainerized())
                throw new PlatformNotSupportedException();

            // The native library must report interface version 1, and any other value throws with
            // both numbers in the message. The container check above runs only after the
            // platform-info attempt, so a containerized Arm host whose device read works still
            // returns those packets.
            int version = NativeMachineApi.nma_getVersion();
            if (version != 1)
                throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, StringResolver.GetString(1596906076), version, 1));

            // Slot 0 maps to PhysicalDrives (looser disk filter) and slot 1 to ProcessorModels
            // (stricter filter); any other slot throws ArgumentOutOfRangeException.
            if (slot == 0)
                return PhysicalDrives(kind).ToArray();
            if (slot == 1)
                return ProcessorModels(kind).ToArray();

            throw new ArgumentOutOfRangeException(StringResolver.GetString(1596905879));
        }

        /// <summary>
        /// Builds the cross product of hashed network addresses, strictly filtered disks and
        /// processor hashes, XORing the three 32-byte digests byte by byte into one packet for each
        /// combination. For example, 2 addresses × 1 disk × 1 processor gives 2 packets. The
        /// address and processor helpers throw rather than return empty.
        /// </summary>
        private static List<Packet> ProcessorModels(IdSourceKind kind)
        {
            var identifiers = new List<Packet>();

            var networkAddresses = NetworkAddresses();
            var disks = PrimaryDisks(false);
            var processors = Processors();

            // No disks aborts on x86. On Arm and Arm64 the list is replaced by one 32-byte array
            // of zeros, so the loops still run and XOR leaves the address and processor bytes
            // unchanged.
            if (disks.Length == 0)
            {
                if (kind != IdSourceKind.Arm && kind != IdSourceKind.Arm64)
                    throw new NotSupportedException(StringResolver.GetString(1596905900));

                disks = new[] { new byte[32] };
            }

            foreach (var networkAddress in networkAddresses)
            {
                foreach (var disk in disks)
                {
                    foreach (var processor in processors)
                    {
                        // The length comes from the address hash. All three inputs are 32-byte
                        // SHA-256 outputs from HashComponent, or the 32-byte zero array, so
                        // disk[i] and processor[i] stay in range.
                        var xorBytes = new byte[networkAddress.Length];
                        for (int i = 0; i != xorBytes.Length; ++i)
                            xorBytes[i] = (byte)(networkAddress[i] ^ disk[i] ^ processor[i]);

                        identifiers.Add(new Packet(xorBytes, 0, kind));
                    }
                }
            }

            return identifiers;
        }

        /// <summary>
        /// Same combination as ProcessorModels, but disks are listed with includeAll set. No
        /// architecture tolerates an empty disk list here: it throws NotSupportedException.
        /// </summary>
        private static List<Packet> PhysicalDrives(IdSourceKind kind)
        {
            var identifiers = new List<Packet>();

            var networkAddresses = NetworkAddresses();
            var disks = PrimaryDisks(true);
            var processors = Processors();
            if (disks.Length == 0)
                throw new NotSupportedException(StringResolver.GetString(1596905900));

            foreach (var networkAddress in networkAddresses)
            {
                foreach (var disk in disks)
                {
                    foreach (var processor in processors)
                    {
                        var xorBytes = new byte[networkAddress.Length];
                        for (int i = 0; i != xorBytes.Length; ++i)
                            xorBytes[i] = (byte)(networkAddress[i] ^ disk[i] ^ processor[i]);

                        identifiers.Add(new Packet(xorBytes, 0, kind));
                    }
                }
            }

            return identifiers;
        }

        /// <summary>
        /// A non-empty value is prefixed with its length in bits, formatted invariantly through the
        /// resolved format string, and the UTF-8 text is hashed with SHA-256. For example, a
        /// 12-character value gets 96. Null or empty input hashes the empty string, so every result
        /// is 32 bytes.
        /// </summary>
        private static byte[] HashComponent(string value)
        {
            var builder = new StringBuilder();
            if (!string.IsNullOrEmpty(value))
            {
                builder.AppendFormat(CultureInfo.InvariantCulture, StringResolver.GetString(1596905921), value.Length << 3);
                builder.Append(value);
            }

            using (SHA256 sha256 = AesHmacCipher.sha256Factory())
                return Hash(sha256, builder.ToString());
        }

        /// <summary>
        /// Gets the hashed identifiers of the disks of this machine.
        /// </summary>
        /// <param name="includeAll">A value indicating whether disks rejected by the stricter filter are included as well.</param>
        private static byte[][] PrimaryDisks(bool includeAll)
        {
            var result = new List<byte[]>();

            // Runs only when both the directory and the executable exist; otherwise it returns an
            // empty array and the caller decides whether that is fatal.
            if (Directory.Exists(StringResolver.GetString(1596905950)) && File.Exists(StringResolver.GetString(1596905952)))
            {
                var diskDrives = Directory.EnumerateFiles(StringResolver.GetString(1596905950));
                var diskIdentifiers = new List<string[]>();

                foreach (var diskDrive in diskDrives)
                {
                    // Runs the executable once for each directory entry, passing the entry path
                    // between two resolved argument fragments, and keeps its stdout as lines.
                    // ReadToEnd comes before WaitForExit so a full output pipe cannot stall the
                    // wait, and the finally disposes the process even if Start throws.
                    var cmd = new Process();
                    try
                    {
                        cmd.StartInfo.UseShellExecute = false;
                        cmd.StartInfo.FileName = StringResolver.GetString(1596905952);
                        cmd.StartInfo.Arguments = StringResolver.GetString(1596905972) + diskDrive + StringResolver.GetString(1596910999);
                        cmd.StartInfo.CreateNoWindow = true;
                        cmd.StartInfo.RedirectStandardOutput = true;
                        cmd.Start();

                        // Collect output
                        var output = cmd.StandardOutput.ReadToEnd();
                        cmd.WaitForExit();

                        // Splitting on Environment.NewLine keeps empty lines.
                        diskIdentifiers.Add(output.Split(new[] { Environment.NewLine }, StringSplitOptions.None));
                    }
                    finally
                    {
                        cmd.Dispose();
                    }
                }

                // The filters are lazy and run in the foreach below. They keep outputs that have a
                // line containing the first term, drop any output containing the second, and when
                // includeAll is false also drop any containing the third.
                IEnumerable<string[]> possibleDisks = diskIdentifiers;

                possibleDisks = possibleDisks.Where(output => output.Any(line => StringExtensions.ContainsIgnoreCase(line, StringResolver.GetString(1596906817))));
                possibleDisks = possibleDisks.Where(output =>
                        {
                            foreach (var line in output)
                            {
                                if (StringExtensions.ContainsIgnoreCase(line, StringResolver.GetString(1596906838)))
                                    return false;
                            }

                            return true;
                        });

                if (!includeAll)
                {
                    possibleDisks = possibleDisks.Where(output =>
                            {
                                foreach (var line in output)
                                {
                                    if (StringExtensions.ContainsIgnoreCase(line, StringResolver.GetString(1596906853)))
                                        return false;
                                }

                                return true;
                            });
                }

                foreach (var lines in possibleDisks)
                {
                    // Only the first line containing the ID term counts, and only the text between
                    // its first and second '=' is hashed. An output without such a line adds
                    // nothing.
                    var idLine = lines.Where(line => StringExtensions.ContainsIgnoreCase(line, StringResolver.GetString(1596906864))).FirstOrDefault();
                    if (idLine != null)
                    {
                        var diskId = idLine.Split(new[] { '=' }, StringSplitOptions.None)[1];
                        result.Add(HashComponent(diskId));
                    }
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Asks the native library for the interface's permanent address into a pinned 32-byte
        /// buffer, passing a pinned copy of a fresh session key. A return of zero or less goes out
        /// through errorCode with false; a positive length is checked by VerifyHash before the
        /// bytes are formatted.
        /// </summary>
        private static bool TryGetPermanentAddress(NetworkInterface networkAdapter, out string address, out int errorCode)
        {
            var buffer = new byte[32];
            GCHandle bufferHandle = GCHandle.Alloc(buffer, GCHandleType.Pinned);
            var secret = new SessionSecret();
            var key = secret.CopyKey();
            GCHandle keyHandle = GCHandle.Alloc(key, GCHandleType.Pinned);
            // The interface ID is marshalled as unmanaged ANSI text and freed in finally together
            // with both pinned handles, so every exit path releases them.
            IntPtr interfaceName = Marshal.StringToHGlobalAnsi(networkAdapter.Id);
            address = string.Empty;
            errorCode = 0;
            try
            {
                var length = NativeMachineApi.nma_getPermanentMacAddress(interfaceName, bufferHandle.AddrOfPinnedObject(), buffer.Length, keyHandle.AddrOfPinnedObject());
                if (length <= 0)
                {
                    errorCode = length;
                    return false;
                }

                // The check passes only if the native call replaced the key copy with the digest
                // VerifyHash computes over the returned bytes, the session key and the salt. A
                // mismatch throws instead of returning false.
                if (!secret.VerifyHash(key, buffer, length))
                    throw new InvalidOperationException(StringResolver.GetString(1596905775));

                var sb = new StringBuilder();
                for (var i = 0; i < length; ++i)
                    sb.AppendFormat(CultureInfo.InvariantCulture, StringResolver.GetString(1596905819), buffer[i]);

                var value = sb.ToString();
                // If the formatted text is made only of '0' characters, the managed
                // PhysicalAddress string is used instead.
                if (value.Trim('0').Length == 0)
                    value = networkAdapter.GetPhysicalAddress().ToString();

                address = value;
                return true;
            }
            finally
            {
                bufferHandle.Free();
                keyHandle.Free();
                Marshal.FreeHGlobal(interfaceName);
            }
        }

        /// <summary>
        /// Collects one SHA-256 hash for each usable non-loopback interface. Interface states come
        /// from a single run of an external command. Connected interfaces are tried first, and
        /// disconnected ones only when none gave an address. If both passes find nothing, a
        /// NotSupportedException lists the interfaces whose native calls failed.
        /// </summary>
        private static byte[][] NetworkAddresses()
        {
            var result = new List<byte[]>();
            var networkAdapters = NetworkInterface.GetAllNetworkInterfaces().ToList();
            var disconnectedAdapters = new List<NetworkInterface>();
            var badAddressAdapters = new List<InterfaceError>();

            string[] lines;
            // The command runs once, and its lines are searched for each interface below.
            var process = new Process();
            try
            {
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.FileName = StringResolver.GetString(1596905814);
                process.StartInfo.Arguments = StringResolver.GetString(1596905824);
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.Start();

                var stdout = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                lines = stdout.Split(new[] { Environment.NewLine }, StringSplitOptions.None);
            }
            finally
            {
                process.Dispose();
            }

            foreach (var networkAdapter in networkAdapters)
            {
                if (networkAdapter.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                    continue;

                var interfaceId = networkAdapter.Id;
                // First() throws InvalidOperationException when no output line contains the
                // interface ID, and element [1] needs the resolved separator on that line.
                var state = lines.Where(line => StringExtensions.ContainsIgnoreCase(line, interfaceId)).First()
                    .Split(new[] { StringResolver.GetString(1596905608) }, StringSplitOptions.None)[1].Trim(' ');
                // Interfaces whose state text starts with the resolved prefix are kept for the
                // second pass, not dropped.
                if (state.StartsWith(StringResolver.GetString(1596905607), StringComparison.Ordinal))
                {
                    disconnectedAdapters.Add(networkAdapter);
                    continue;
                }

                string address;
                int errorCode;
                // A failed read records the interface ID and native error code for the diagnostic
                // message.
                if (TryGetPermanentAddress(networkAdapter, out address, out errorCode))
                    result.Add(HashComponent(address));
                else
                    badAddressAdapters.Add(new InterfaceError(interfaceId, errorCode));
            }

            // The second pass runs only if the first found nothing. Here an address made only of
            // '0' characters is skipped rather than hashed.
            if (result.Count == 0)
            {
                foreach (var networkAdapter in disconnectedAdapters)
                {
                    string address;
                    int errorCode;
                    if (TryGetPermanentAddress(networkAdapter, out address, out errorCode))
                    {
                        if (address.Trim('0').Length != 0)
                            result.Add(HashComponent(address));
                    }
                    else
                    {
                        badAddressAdapters.Add(new InterfaceError(networkAdapter.Id, errorCode));
                    }
                }
            }

            // No interface produced an address. The message begins with a resolved header and then
            // lists each failed interface with its code.
            if (result.Count == 0)
            {
                // Gather diagnostic information about what interfaces are in the system.
                var diagnostics = new StringBuilder(StringResolver.GetString(1596905635));
                if (badAddressAdapters.Count > 0)
                {
                    diagnostics.Append(StringResolver.GetString(1596905692));
                    var lastAdapter = badAddressAdapters.Last();
                    foreach (var adapter in badAddressAdapters)
                    {
                        diagnostics.Append(string.Format(StringResolver.GetString(1596905703), adapter.GetInterfaceId(), adapter.GetErrorCode()));

                        if (lastAdapter != null && adapter.GetInterfaceId() != lastAdapter.GetInterfaceId() &&
                            adapter.GetErrorCode() != lastAdapter.GetErrorCode())
                            diagnostics.Append(StringResolver.GetString(1596910833));
                    }
                }

                throw new NotSupportedException(diagnostics.ToString());
            }

            return result.ToArray();
        }

        /// <summary>
        /// Reads up to 8 processor ID bytes from the native library with the same key-and-verify
        /// exchange as TryGetPermanentAddress. It formats each byte through the resolved format and
        /// hashes the text, so the result holds one 32-byte entry. A length of zero or less throws
        /// with that code in the message.
        /// </summary>
        private static byte[][] Processors()
        {
            var processorId = new byte[8];
            var result = new List<byte[]>();
            var secret = new SessionSecret();
            var key = secret.CopyKey();

            GCHandle gh = GCHandle.Alloc(key, GCHandleType.Pinned);
            GCHandle gi = GCHandle.Alloc(processorId, GCHandleType.Pinned);
            try
            {
                var length = NativeMachineApi.nma_getProcessorId(gi.AddrOfPinnedObject(), 8, gh.AddrOfPinnedObject());
                if (length <= 0)
                    throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, StringResolver.GetString(1596905712), length));
                if (!secret.VerifyHash(key, processorId, length))
                    throw new InvalidOperationException(StringResolver.GetString(1596905775));

                var sb = new StringBuilder();
                for (var i = 0; i < length; ++i)
                    sb.AppendFormat(CultureInfo.InvariantCulture, StringResolver.GetString(1596905819), processorId[i]);
                result.Add(HashComponent(sb.ToString()));
            }
            finally
            {
                gi.Free();
                gh.Free();
            }

            if (result.Count == 0)
                throw new NotSupportedException(StringResolver.GetString(1596905511));

            return result.ToArray();
        }

        /// <summary>
        /// Holds a random key for one native request. The request gets a copy, and VerifyHash
        /// recomputes SHA-256 over the returned data, the original key and a fixed ASCII salt, then
        /// compares it with what was written back into that copy.
        /// </summary>
        private sealed class SessionSecret
        {
            /// <summary>
            /// Shared by all instances; it is the resolved string encoded as ASCII.
            /// </summary>
            private static readonly byte[] Salt = Encoding.ASCII.GetBytes(StringResolver.GetString(1596906624));

            private readonly byte[] key;

            public SessionSecret()
            {
                this.key = CreateKey();
            }

            /// <summary>
            /// Returns a new array, so the native call can overwrite it without touching the key
            /// that VerifyHash uses.
            /// </summary>
            public byte[] CopyKey()
            {
                return this.key.ToArray();
            }

            public bool VerifyHash(byte[] expected, byte[] data, int length)
            {
                using (SHA256 algorithm = AesHmacCipher.sha256Factory())
                {
                    // The order of the hash input matters: the first length bytes of data, then
                    // the key, then the salt. ConstantTimeEquals then compares the expected bytes
                    // with the final hash.
                    algorithm.TransformBlock(data, 0, length, null, 0);
                    algorithm.TransformBlock(this.key, 0, this.key.Length, null, 0);
                    algorithm.TransformFinalBlock(Salt, 0, Salt.Length);
                    return AesHmacCipher.ConstantTimeEquals(new ArraySegment<byte>(expected), new ArraySegment<byte>(algorithm.Hash));
                }
            }

            private static byte[] CreateKey()
            {
                // Fills 32 fresh bytes from the cryptographic generator each time an instance is
                // created.
                var bytes = new byte[32];
                using (var random = RandomNumberGenerator.Create())
                    random.GetBytes(bytes);
                return bytes;
            }
        }

        /// <summary>
        /// Cdecl imports from the native library. Callers treat a return of zero or less from the
        /// two ID functions as failure, and a positive return as the number of bytes written.
        /// </summary>
        private sealed class NativeMachineApi
        {
            [DllImport("libnma.so", EntryPoint = "nma_getPermanentMacAddress", CallingConvention = CallingConvention.Cdecl)]
            public static extern int nma_getPermanentMacAddress(IntPtr interfaceName, IntPtr buffer, int bufferLength, IntPtr key);

            [DllImport("libnma.so", EntryPoint = "nma_getProcessorId", CallingConvention = CallingConvention.Cdecl)]
            public static extern int nma_getProcessorId(IntPtr buffer, int bufferLength, IntPtr key);

            [DllImport("libnma.so", EntryPoint = "nma_getVersion", CallingConvention = CallingConvention.Cdecl)]
            public static extern int nma_getVersion();
        }

        /// <summary>
        /// Holds an interface ID and its native error code, kept for the diagnostic message.
        /// </summary>
        public sealed class InterfaceError
        {
            private readonly string interfaceId;
            private readonly int errorCode;

            public InterfaceError(string interfaceId, int errorCode)
            {
                this.interfaceId = interfaceId;
                this.errorCode = errorCode;
            }

            public string GetInterfaceId()
            {
                return this.interfaceId;
            }

            public int GetErrorCode()
            {
                return this.errorCode;
            }
        }

        /// <summary>
        /// Provides accessors for Linux-specific containerization types and detection thereof.
        /// </summary>
        public static class ContainerDetector
        {
            /// <summary>
            /// The cached container type for the current process.
            /// </summary>
            private static ContainerKind? type;

            /// <summary>
            /// The known container names.
            /// </summary>
            private static readonly Dictionary<string, ContainerKind> KnownTypes = new Dictionary<string, ContainerKind>
            {
                [StringResolver.GetString(1596906681)] = ContainerKind.Lxc,
                [StringResolver.GetString(1596906679)] = ContainerKind.LxcLibvirt,
                [StringResolver.GetString(1596906693)] = ContainerKind.SystemdNSpawn,
                [StringResolver.GetString(1596906728)] = ContainerKind.Docker,
                [StringResolver.GetString(1596906747)] = ContainerKind.Podman,
                [StringResolver.GetString(1596906742)] = ContainerKind.Rkt,
                [StringResolver.GetString(1596906508)] = ContainerKind.Wsl,
                [StringResolver.GetString(1596906522)] = ContainerKind.PRoot
            };

            /// <summary>
            /// Returns the cached kind without detecting; null means no detection has stored a
            /// result yet. The cache is a plain static field with no lock, so concurrent first
            /// calls may each run detection and store their result.
            /// </summary>
            public static ContainerKind? GetCachedContainer()
            {
                return type;
            }

            private static void SetCachedContainer(ContainerKind? value)
            {
                type = value;
            }

            /// <summary>
            /// Detects the container type of the current process and caches it.
            /// </summary>
            public static ContainerKind DetectContainer()
            {
                // Checks run in a fixed order, and the first match wins and is cached: two marker
                // files give OpenVZ, a file containing either resolved term gives Wsl, and a
                // tracer whose link text starts with the PRoot name gives PRoot. After that come
                // the environment variable when this process has ID 1, then a file naming the
                // type, then process 1's environment, and finally the kernel version text.
                var cached = GetCachedContainer();
                if (cached.HasValue)
                    return cached.Value;

                if (File.Exists(StringResolver.GetString(1596906518)) && File.Exists(StringResolver.GetString(1596906535)))
                {
                    SetCachedContainer(ContainerKind.OpenVZ);
                    return ContainerKind.OpenVZ;
                }

                if (File.Exists(StringResolver.GetString(1596906544)))
                {
                    try
                    {
                        // Read failures are swallowed, so detection falls through to the next
                        // check.
                        var value = File.ReadAllText(StringResolver.GetString(1596906544));
                        if (StringExtensions.ContainsIgnoreCase(value, StringResolver.GetString(1596906583)) || StringExtensions.ContainsIgnoreCase(value, StringResolver.GetString(1596906599)))
                        {
                            SetCachedContainer(ContainerKind.Wsl);
                            return ContainerKind.Wsl;
                        }
                    }
                    catch
                    {
                    }
                }

                if (File.Exists(StringResolver.GetString(1596906621)))
                {
                    // The value after the tracer key, parsed as an integer, names the tracing
                    // process. Its link file is read and compared with the same string that
                    // KnownTypes maps to PRoot.
                    var tracerPid = ReadProcessStatusValue(StringResolver.GetString(1596906621), StringResolver.GetString(1596906373));
                    int pid;
                    if (tracerPid.Length > 0 && TryParseProcessId(tracerPid, out pid))
                    {
                        var tracerLink = LinkPath(pid, StringResolver.GetString(1596906389));
                        if (File.Exists(tracerLink))
                        {
                            try
                            {
                                if (File.ReadAllText(tracerLink).StartsWith(StringResolver.GetString(1596906522), StringComparison.OrdinalIgnoreCase))
                                {
                                    SetCachedContainer(ContainerKind.PRoot);
                                    return ContainerKind.PRoot;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }

                // As process 1, an unset variable falls back to the kernel-version check, an empty
                // value means None, and any other value goes through ParseTypeName.
                if (CurrentProcessId() == 1)
                {
                    var environment = Environment.GetEnvironmentVariable(StringResolver.GetString(1596906402));
                    if (environment == null)
                    {
                        var detected = DetectFromKernelVersion();
                        SetCachedContainer(detected);
                        return detected;
                    }

                    if (environment.Length == 0)
                    {
                        SetCachedContainer(ContainerKind.None);
                        return ContainerKind.None;
                    }

                    var parsed = ParseTypeName(environment);
                    SetCachedContainer(parsed);
                    return parsed;
                }

                // The file's contents are mapped through ParseTypeName, so unknown names become
                // OtherContainer; read errors fall through.
                if (File.Exists(StringResolver.GetString(1596906418)))
                {
                    try
                    {
                        var parsed = ParseTypeName(File.ReadAllText(StringResolver.GetString(1596906418)));
                        SetCachedContainer(parsed);
                        return parsed;
                    }
                    catch
                    {
                    }
                }

                string foundContainerName;
                // Reads the variable of process 1. The case where this process is 1 already
                // returned above, so this path parses process 1's environment file.
                if (TryGetHardEnvironmentVariable(1, StringResolver.GetString(1596906402), out foundContainerName))
                {
                    var parsed = ParseTypeName(foundContainerName);
                    SetCachedContainer(parsed);
                    return parsed;
                }

                var fallback = DetectFromKernelVersion();
                SetCachedContainer(fallback);
                return fallback;
            }

            /// <summary>
            /// Determines whether the current process runs in a known or unknown container.
            /// </summary>
            public static bool IsContainerized()
            {
                // Makes sure detection has run, then reads the cache. Only kinds 1 to 10 count as
                // containers: Wsl (8) and OtherContainer (10) do, None does not. DetectContainer
                // never yields a kind above OtherContainer.
                if (!GetCachedContainer().HasValue)
                    DetectContainer();

                var kind = GetCachedContainer();
                return kind.HasValue && kind.Value != ContainerKind.None && kind.Value <= ContainerKind.OtherContainer;
            }

            /// <summary>
            /// Looks at the kernel version text from its last '(' onward. If that part does not
            /// start with the resolved prefix, the result is OtherContainer. A missing file, a read
            /// error or text without '(' gives None; the last happens because Substring(-1) throws
            /// and is caught.
            /// </summary>
            private static ContainerKind DetectFromKernelVersion()
            {
                if (File.Exists(StringResolver.GetString(1596906234)))
                {
                    try
                    {
                        var procVersion = File.ReadAllText(StringResolver.GetString(1596906234));
                        if (!procVersion.Substring(procVersion.LastIndexOf('(')).StartsWith(StringResolver.GetString(1596905998), StringComparison.OrdinalIgnoreCase))
                            return ContainerKind.OtherContainer;
                    }
                    catch
                    {
                    }
                }

                return ContainerKind.None;
            }

            /// <summary>
            /// Attempts to read a value from a known Linux process status file.
            /// </summary>
            /// <param name="processStatus">The file to scan.</param>
            /// <param name="keyName">The name of the key to obtain.</param>
            /// <returns>The contents of the key, if found, otherwise an empty string if no key was found or there was an access issue.</returns>
            private static string ReadProcessStatusValue(string processStatus, string keyName)
            {
                try
                {
                    // Returns the trimmed text from the first occurrence of the resolved marker,
                    // on the first line that starts with keyName, ignoring case. An unreadable
                    // file or no matching line yields an empty string.
                    foreach (var line in File.ReadAllLines(processStatus))
                    {
                        if (line.StartsWith(keyName, StringComparison.OrdinalIgnoreCase))
                        {
                            var startPosition = line.IndexOf(StringResolver.GetString(1596905988), StringComparison.OrdinalIgnoreCase);
                            return line.Substring(startPosition, line.Length - startPosition).Trim();
                        }
                    }
                }
                catch
                {
                }

                return string.Empty;
            }

            private static bool TryParseProcessId(string processIdText, out int processId)
            {
                // NumberStyles.Integer allows surrounding whitespace and a leading sign; text that
                // is not a number returns false.
                return int.TryParse(processIdText, NumberStyles.Integer, CultureInfo.InvariantCulture, out processId);
            }

            private static string LinkPath(int processId, string linkName)
            {
                // ID 0 uses one resolved prefix directly. Any other ID is placed between two
                // resolved fragments, and linkName is appended.
                string path;
                if (processId == 0)
                    path = StringResolver.GetString(1596906012) + linkName;
                else
                    path = StringResolver.GetString(1596906018) + processId.ToString(CultureInfo.InvariantCulture) + StringResolver.GetString(1596906045) + linkName;

                return path;
            }

            private static int CurrentProcessId()
            {
                // Used by both the ID-1 check and TryGetHardEnvironmentVariable.
                return Process.GetCurrentProcess().Id;
            }

            /// <summary>
            /// Converts a container name to a known type, otherwise <see cref="ContainerKind.OtherContainer"/>.
            /// </summary>
            private static ContainerKind ParseTypeName(string typeName)
            {
                ContainerKind kind;
                // Surrounding whitespace is trimmed before an exact, case-sensitive dictionary
                // lookup, so the same name in other letter case maps to OtherContainer.
                if (KnownTypes.TryGetValue(typeName.Trim(), out kind))
                    return kind;

                return ContainerKind.OtherContainer;
            }

            /// <summary>
            /// Attempts to get an environment variable of the given process, or of the current process.
            /// </summary>
            /// <param name="pid">The process ID, or 0 for the current process.</param>
            /// <param name="variableName">The name of the variable to fetch.</param>
            /// <param name="value">The value of the environment variable, or an empty string.</param>
            /// <returns><c>true</c> if the variable was found.</returns>
            private static bool TryGetHardEnvironmentVariable(int pid, string variableName, out string value)
            {
                // The current process reads its own environment directly; other positive IDs go
                // through that process's environment file.
                if (pid == 0 || pid == CurrentProcessId())
                {
                    var environment = Environment.GetEnvironmentVariable(variableName);
                    if (environment == null)
                    {
                        value = string.Empty;
                        return false;
                    }

                    value = environment;
                    return true;
                }

                if (pid < 0)
                    throw new ArgumentOutOfRangeException(StringResolver.GetString(1596906037));

                var environPath = LinkPath(pid, StringResolver.GetString(1596906050));
                if (File.Exists(environPath))
                {
                    try
                    {
                        // The text is split on spaces, and each piece with exactly one '=' becomes
                        // an entry; pieces with more '=' signs are skipped. A repeated name makes
                        // Add throw, and the catch turns that into a false result.
                        var environment = File.ReadAllText(environPath).Split(new[] { ' ' });
                        var currentEnvironment = new Dictionary<string, string>();
                        foreach (var variable in environment)
                        {
                            var parts = variable.Split(new[] { '=' });
                            if (parts.Length == 2)
                                currentEnvironment.Add(parts[0], parts[1]);
                        }

                        string environmentValue;
                        if (currentEnvironment.TryGetValue(variableName, out environmentValue))
                        {
                            value = environmentValue;
                            return true;
                        }
                    }
                    catch
                    {
                    }
                }

                value = string.Empty;
                return false;
            }
        }

        /// <summary>
        /// IsContainerized counts only values 1 to 10 (SystemdNSpawn through OtherContainer); the
        /// virtual machine kinds from Kvm (11) to OtherVirtualMachine (24) lie above that bound.
        /// </summary>
        public enum ContainerKind
        {
            None = 0,
            SystemdNSpawn = 1,
            LxcLibvirt = 2,
            Lxc = 3,
            OpenVZ = 4,
            Docker = 5,
            Podman = 6,
            Rkt = 7,
            Wsl = 8,
            PRoot = 9,
            OtherContainer = 10,
            Kvm = 11,
            Qemu = 12,
            Bochs = 13,
            Xen = 14,
            Uml = 15,
            VmWare = 16,
            Oracle = 17,
            Microsoft = 18,
            Zvm = 19,
            Parallels = 20,
            Bhyve = 21,
            Qnx = 22,
            Acrn = 23,
            OtherVirtualMachine = 24,
        }
    }

    /// <summary>
    /// Reads platform information records through the device interface.
    /// </summary>
    private static class PlatformInfoReader
    {
        /// <summary>
        /// IntPtr.Size shifted left by 16 is ORed into the constant, giving 8 &lt;&lt; 16 = 524288
        /// in a 64-bit process and 4 &lt;&lt; 16 = 262144 in a 32-bit one.
        /// </summary>
        private static readonly int RequestCode = -1073716224 | (IntPtr.Size << 16);

        /// <summary>
        /// Builds a request with four records, sends it pinned to the device in one control call,
        /// then validates the reply and reads back the payloads. It hashes a length-prefixed text
        /// of every payload word into one PlatformInfo packet. Any failure throws, and BuildIdSet
        /// catches that to fall back.
        /// </summary>
        public static Packet[] ReadPlatformInfoIds()
        {
            var identifiers = new List<Packet>();

            var builder = new PlatformRecordBuilder();
            // Keys and sizes are fixed, and this order is also the order the reply is validated
            // and hashed in. Layout: 8 header bytes + 20 + 16 + 20 + 16 = 80 bytes, padded to 128
            // bytes, which is 32 ints.
            builder.AddRecord(new PlatformRecord(65539, 8));
            builder.AddRecord(new PlatformRecord(65537, 4));
            builder.AddRecord(new PlatformRecord(65540, 8));
            builder.AddRecord(new PlatformRecord(65538, 4));

            var buffer = builder.BuildBuffer();

            using (DeviceHandle device = DeviceHandle.Open(StringResolver.GetString(1596901262), default(DeviceOpenMode)))
            {
                var gi = GCHandle.Alloc(buffer, GCHandleType.Pinned);
                try
                {
                    // A negative return throws Win32Exception, which takes the last platform
                    // error. The using releases the device and the finally releases the pin.
                    if (device.IoControlPointer(RequestCode, gi.AddrOfPinnedObject()) < 0)
                        throw new Win32Exception();
                }
                finally
                {
                    gi.Free();
                }
            }

            // Validation works on the same array the device filled, copying each payload into its
            // record.
            builder.ValidateBuffer(buffer, 0);
            var argvsb = new StringBuilder();
            foreach (var record in builder.GetRecords())
            {
                // Each payload word is formatted through the resolved format. An empty text adds
                // nothing; otherwise it gets the same bit-length prefix as HashComponent.
                var sb = new StringBuilder(record.GetPayload().Length * 8);
                foreach (var value in record.GetPayload())
                    sb.AppendFormat(CultureInfo.InvariantCulture, StringResolver.GetString(1596901278), value);

                var prepack = sb.ToString();
                if (!string.IsNullOrEmpty(prepack))
                {
                    argvsb.AppendFormat(CultureInfo.InvariantCulture, StringResolver.GetString(1596905921), prepack.Length << 3);
                    argvsb.Append(prepack);
                }
            }

            using (SHA256 sha256 = AesHmacCipher.sha256Factory())
            {
                var packedIdentity = Hash(sha256, argvsb.ToString());
                identifiers.Add(new Packet(packedIdentity, 0, IdSourceKind.PlatformInfo));
            }

            return identifiers.ToArray();
        }

        /// <summary>
        /// Lays out the request: two header words (padded length and a reserved zero), then each
        /// record's three header words and payload space, with the total rounded up to a multiple
        /// of 64 bytes.
        /// </summary>
        private sealed class PlatformRecordBuilder
        {
            private readonly uint reserved;
            private uint paddedLength;
            private readonly List<PlatformRecord> records = new List<PlatformRecord>();
            /// <summary>
            /// Starts at 8 for the two header words and grows by each record's full byte size, its
            /// three header words included.
            /// </summary>
            private uint headerLength = 8;

            public void AddRecord(PlatformRecord record)
            {
                this.records.Add(record);
                this.headerLength += (uint)record.GetByteLength();
            }

            public IEnumerable<PlatformRecord> GetRecords()
            {
                return this.records;
            }

            public int[] BuildBuffer()
            {
                this.paddedLength = this.headerLength;
                // For example, 80 & 63 = 16, so 64 − 16 = 48 is added to give 128; a length
                // already a multiple of 64 stays unchanged.
                if ((this.paddedLength & 63u) > 0u)
                    this.paddedLength += 64u - (this.headerLength & 63u);

                var result = new int[this.paddedLength / 4u];

                result[0] = (int)this.paddedLength;
                result[1] = (int)this.reserved;
                int index = 2;
                foreach (var record in this.records)
                {
                    // ToWords leaves the payload words at zero, so the request carries only keys
                    // and sizes; the words after the last record stay zero as padding.
                    Array.Copy(record.ToWords(), 0, result, index, record.GetWordCount());
                    index += record.GetWordCount();
                }

                return result;
            }

            public void ValidateBuffer(int[] values, int index)
            {
                // The reply must echo the padded length in word 0 and hold int.MinValue in word 1.
                // Each record is then checked and read in order, advancing the shared index.
                if (values[index++] != this.paddedLength)
                    throw new InvalidDataException();
                if (values[index++] != int.MinValue)
                    throw new InvalidDataException(StringResolver.GetString(1596905567));

                foreach (var record in this.records)
                    record.ReadFrom(values, ref index);
            }
        }

        /// <summary>
        /// Holds a key, a declared byte size, a reserved word and a payload of byteLength / 4 ints.
        /// For example, byteLength 8 gives 2 payload words and a word count of 5.
        /// </summary>
        private sealed class PlatformRecord
        {
            private readonly int key;
            private readonly int byteLength;
            private readonly int reserved;
            private readonly int[] payload;

            public PlatformRecord(int key, int byteLength)
            {
                this.key = key;
                this.reserved = 0;
                this.byteLength = byteLength;
                this.payload = new int[byteLength / 4];
            }

            public int[] GetPayload()
            {
                return this.payload;
            }

            public int GetByteLength()
            {
                // Counts the three header words as well, so a 4-byte record reports 16 bytes.
                return this.GetWordCount() * 4;
            }

            public int GetWordCount()
            {
                return 3 + this.payload.Length;
            }

            public int[] ToWords()
            {
                var result = new int[3 + this.payload.Length];

                result[0] = this.key;
                result[1] = this.byteLength;
                result[2] = this.reserved;

                return result;
            }

            /// <summary>
            /// Checks that the key and size were echoed and that the reserved word has its top bit
            /// set, then copies byteLength / 4 payload words and moves the index past them.
            /// </summary>
            public void ReadFrom(int[] values, ref int index)
            {
                if (values[index++] != this.key)
                    throw new InvalidDataException();
                if (values[index++] != this.byteLength)
                    throw new InvalidDataException();
                if ((values[index++] & int.MinValue) == 0)
                    throw new InvalidDataException(StringResolver.GetString(1596905567));

                Array.Copy(values, index, this.payload, 0, this.byteLength / 4);
                index = index + this.byteLength / 4;
            }
        }
    }

    private static class WmiIdSources
    {
        /// <summary>
        /// Hashes board, disk and processor instances with one SHA-256 instance and XORs every
        /// combination into a Wmi packet. Each list falls back to the empty-string hash, so at
        /// least one packet results; 1 board × 2 disks × 1 processor gives 2. includePrimaryDisk
        /// only decides whether the processor filter is bypassed.
        /// </summary>
        public static Packet[] CollectWmiIds(bool includePrimaryDisk)
        {
            var results = new List<Packet>();
            Func<SHA256> sha256Factory = AesHmacCipher.sha256Factory;

            CimSession session;
            try
            {
                // A null computer name targets the local machine. A CimException whose message
                // equals the resolved text is rewrapped as InvalidOperationException; any other
                // propagates.
                session = CimSession.Create(null);
            }
            catch (CimException ex) when (ex.Message == StringResolver.GetString(1596901163))
            {
                throw new InvalidOperationException(StringResolver.GetString(1596901158), ex);
            }

            using (session)
            {
                using (var sha256 = sha256Factory())
                {
                    // Each helper calls ToArray, so the lazy queries finish before the shared hash
                    // instance is disposed at the end of the using.
                    var motherboards = MotherboardComponents(session, sha256);
                    var primaryDisks = PrimaryDisks(session, sha256);
                    var processors = Processors(session, sha256, includePrimaryDisk);
                    foreach (var motherboard in motherboards)
                    {
                        foreach (var primaryDisk in primaryDisks)
                        {
                            foreach (var processor in processors)
                            {
                                // XOR them together to ensure the final processed value is of a fixed size.
                                var xorBytes = new byte[motherboard.Length];
                                for (int i = 0; i != xorBytes.Length; ++i)
                                    xorBytes[i] = (byte)(motherboard[i] ^ primaryDisk[i] ^ processor[i]);

                                results.Add(new Packet(xorBytes, 0, IdSourceKind.Wmi));
                            }
                        }
                    }
                }

                return results.ToArray();
            }
        }

        /// <summary>
        /// Gets an enumeration of hash identifiers based on the given WMI query.
        /// </summary>
        /// <param name="session">The CimSession to use for querying.</param>
        /// <param name="algorithm">The hash algorithm to use for hashing the resulting data.</param>
        /// <param name="className">The WMI class to query.</param>
        /// <param name="orderKey">The property to order the instances by, or <c>null</c> for no ordering.</param>
        /// <param name="instanceFilter">A filter on <see cref="CimInstance"/> objects from the WMI query.</param>
        /// <param name="propertyNames">The WMI query properties to hash.</param>
        private static IEnumerable<byte[]> GetHashIdentifiers(CimSession session, HashAlgorithm algorithm, string className, string orderKey, Func<CimInstance, bool> instanceFilter, string[] propertyNames)
        {
            // Enumerates the class in the resolved namespace, optionally ordered by one property
            // so the output order stays stable. The sequence is lazy, so the session and the
            // algorithm must stay alive until it is consumed.
            IEnumerable<CimInstance> instances = session.EnumerateInstances(StringResolver.GetString(1596901124), className);
            if (orderKey != null)
                instances = instances.OrderBy(x => x.CimInstanceProperties[orderKey].Value);

            foreach (var instance in instances)
            {
                if (!instanceFilter(instance))
                    continue;

                var combinedString = new StringBuilder();
                foreach (var propertyName in propertyNames)
                {
                    object propertyValue = null;
                    try
                    {
                        // A missing property throws on the indexer and is skipped like a null or
                        // empty value.
                        propertyValue = instance.CimInstanceProperties[propertyName].Value;
                    }
                    catch
                    {
                    }

                    if (propertyValue == null)
                        continue;

                    var propertyValueString = propertyValue.ToString();
                    if (string.IsNullOrEmpty(propertyValueString))
                        continue;

                    // Each kept value is prefixed with its bit length, e.g. "ABC" gets 24, so the
                    // combined text records where each value ends.
                    combinedString.AppendFormat(CultureInfo.InvariantCulture, StringResolver.GetString(1596905921), propertyValueString.Length << 3);
                    combinedString.Append(propertyValueString);
                }

                // An instance with no usable property yields nothing, not the empty-string hash.
                if (combinedString.Length <= 0)
                    continue;

                yield return Hash(algorithm, combinedString.ToString());
            }
        }

        private static byte[][] MotherboardComponents(CimSession session, HashAlgorithm algorithm)
        {
            // Hashes two properties of every board instance, with no filter.
            var hashes = GetHashIdentifiers(session, algorithm, StringResolver.GetString(1596901067), null, _ => true, new[] { StringResolver.GetString(1596901085), StringResolver.GetString(1596903436) }).ToArray();
            if (hashes.Length == 0)
                hashes = new[] { Hash(algorithm, string.Empty) };
            return hashes;
        }

        private static byte[][] PrimaryDisks(CimSession session, HashAlgorithm algorithm)
        {
            // Only disks accepted by IsVirtualHardware contribute, ordered by the resolved key,
            // each hashing one resolved property.
            var hashes = GetHashIdentifiers(session, algorithm, StringResolver.GetString(1596901091), StringResolver.GetString(1596901109), IsVirtualHardware, new[] { StringResolver.GetString(1596903436) }).ToArray();
            if (hashes.Length == 0)
                hashes = new[] { Hash(algorithm, string.Empty) };

            return hashes;
        }

        private static byte[][] Processors(CimSession session, HashAlgorithm algorithm, bool bypassFilter)
        {
            // Hashes one property for each processor. When bypassFilter is false, instances whose
            // ID starts with any of the resolved prefixes are skipped, and the first attempt also
            // skips one further prefix. If that leaves nothing, a second attempt runs without it.
            // With bypassFilter true the loop stops after the first attempt.
            byte[][] hashes = null;
            for (int attempt = 0; attempt < 2; attempt++)
            {
                hashes = GetHashIdentifiers(session, algorithm, StringResolver.GetString(1596900865), StringResolver.GetString(1596901109), instance =>
                {
                    if (!bypassFilter)
                    {
                        string processorId = null;
                        try
                        {
                            // A failed read or a value that is not a string leaves processorId
                            // null, and such an instance passes the filter.
                            processorId = (string)instance.CimInstanceProperties[StringResolver.GetString(1596901288)].Value;
                        }
                        catch
                        {
                        }

                        if (processorId != null)
                        {
                            if (processorId.StartsWith(StringResolver.GetString(1596901310), StringComparison.Ordinal) ||
                                processorId.StartsWith(StringResolver.GetString(1596901323), StringComparison.Ordinal))
                                return false;
                            if (processorId.StartsWith(StringResolver.GetString(1596901313), StringComparison.Ordinal))
                                return false;
                            if (processorId.StartsWith(StringResolver.GetString(1596901341), StringComparison.Ordinal))
                                return false;
                            if (attempt == 0 && processorId.StartsWith(StringResolver.GetString(1596901135), StringComparison.Ordinal))
                                return false;
                        }
                    }

                    return true;
                }, new[] { StringResolver.GetString(1596900910) }).ToArray();

                if (bypassFilter || hashes.Length != 0)
                    break;
            }

            // Still empty after the attempts, so the empty-string hash is used and the combination
            // loop still runs.
            if (hashes.Length == 0)
                hashes = new[] { Hash(algorithm, string.Empty) };

            return hashes;
        }

        internal static bool IsVirtualHardware(CimInstance instance)
        {
            // Returns true when the media type equals any of the three resolved values, ignoring
            // case.
            var mediaType = (string)instance.CimInstanceProperties[StringResolver.GetString(1596900925)].Value;
            return mediaType.Equals(StringResolver.GetString(1596900929), StringComparison.OrdinalIgnoreCase)
                || mediaType.Equals(StringResolver.GetString(1596900958), StringComparison.OrdinalIgnoreCase)
                || mediaType.Equals(StringResolver.GetString(1596900948), StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// Tag passed into each Packet, naming the collector that produced it.
    /// </summary>
    internal enum IdSourceKind : short
    {
        PlatformInfo = 1,
        X86 = 2,
        Wmi = 3,
        Arm64 = 4,
        Arm = 5,
    }
}
