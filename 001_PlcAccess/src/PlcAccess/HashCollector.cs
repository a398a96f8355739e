using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using WelveTia.Advanced;

namespace PlcAccess
{
    internal static partial class HashCollector
    {
        internal enum Platform : short
        {
            Raspberry = 1,
            LinuxX86 = 2,
            Windows = 3,
            LinuxArm64 = 4,
            LinuxArm = 5,
        }

        static readonly object syncRoot = new();

        static byte[][] hashes, extendedHashes;

        public static IEnumerable<byte[]> GetHashes()
        {
            return GetCachedHashes(false);
        }

        public static bool IsUnix()
        {
            return Environment.OSVersion.Platform == PlatformID.Unix;
        }

        public static bool IsNotSupported()
        {
            return false;
        }

        public static bool ContainsHash(byte[] hash)
        {
            foreach (byte[] known in GetCachedHashes(true))
            {
                bool flag;
                if (hash.Length == 0)
                {
                    flag = true;
                }
                else if (hash.Length != known.Length)
                {
                    flag = false;
                }
                else
                {
                    flag = true;
                    for (int i = 0; i < known.Length; i++)
                    {
                        if (hash[i] != known[i])
                        {
                            flag = false;
                            break;
                        }
                    }
                }
                if (flag)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsWindows()
        {
            return Environment.OSVersion.Platform == PlatformID.Win32NT;
        }

        static byte[] ComputeHash(HashAlgorithm algorithm, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            return algorithm.ComputeHash(bytes);
        }

        static byte[][] CollectHashes(bool extended, StringBuilder report)
        {
            Packet[] source = WmiHashSource.CombineHashes(extended, report);
            List<byte[]> list = [];
            foreach (Packet packet in source)
            {
                list.Add(packet.Serialize());
            }
            return list.ToArray();
        }

        static IEnumerable<byte[]> GetCachedHashes(bool extended)
        {
            byte[][] result;
            lock (syncRoot)
            {
                result = extended ? extendedHashes : hashes;
                if (result == null)
                {
                    result = CollectHashes(extended, null);
                    if (extended)
                    {
                        List<byte[]> list = null;
                        foreach (byte[] candidateHash in GetCachedHashes(false))
                        {
                            if (!result.Any(item => ArrayHelpers.AreEqual(item, candidateHash)))
                            {
                                list ??= [.. result];
                                list.Add(candidateHash);
                            }
                        }
                        extendedHashes = list?.ToArray() ?? result;
                    }
                    else
                    {
                        hashes = result;
                    }
                }
            }
            return result;
        }

        static partial class WmiHashSource
        {
            public static Packet[] CombineHashes(bool extended, StringBuilder report)
            {
                List<Packet> list = [];
                SHA256 sha256 = AuthenticatedCipher.Sha256Factory.Invoke();
                try
                {
                    byte[][] primaryHashes = GetPrimaryHashes(sha256, report);
                    byte[][] secondaryHashes = GetSecondaryHashes(sha256, report);
                    byte[][] tertiaryHashes = GetTertiaryHashes(sha256, extended, report);
                    foreach (byte[] primary in primaryHashes)
                    {
                        foreach (byte[] secondary in secondaryHashes)
                        {
                            foreach (byte[] tertiary in tertiaryHashes)
                            {
                                byte[] array = new byte[primary.Length];
                                for (int i = 0; i < array.Length; i++)
                                {
                                    array[i] = (byte)(primary[i] ^ secondary[i] ^ tertiary[i]);
                                }
                                list.Add(new Packet(array, 0, MachineId.IdSourceKind.Wmi));
                            }
                        }
                    }
                }
                finally
                {
                    sha256?.Dispose();
                }
                return list.ToArray();
            }

            static IEnumerable<byte[]> QueryHashes(HashAlgorithm algorithm, StringBuilder report, string className, string orderKey, Func<ManagementBaseObject, bool> filter, string[] requiredProperties, string[] optionalProperties)
            {
                using ManagementClass managementClass = new(className);
                IEnumerable<ManagementBaseObject> source = managementClass.GetInstances().Cast<ManagementBaseObject>();
                if (orderKey != null)
                {
                    source = source.OrderBy((ManagementBaseObject instance) => instance.GetPropertyValue(orderKey));
                }
                using IEnumerator<ManagementBaseObject> enumerator = source.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    ManagementBaseObject current = enumerator.Current;
                    if (!filter(current))
                    {
                        continue;
                    }
                    StringBuilder stringBuilder = new();
                    foreach (string name in requiredProperties)
                    {
                        object obj = null;
                        try
                        {
                            obj = current.GetPropertyValue(name);
                        }
                        catch
                        {
                        }
                        if (obj == null)
                        {
                            continue;
                        }
                        string text = obj.ToString();
                        if (!string.IsNullOrEmpty(text))
                        {
                            stringBuilder.AppendFormat(CultureInfo.InvariantCulture, StringResources.GetString(-1445229866), text.Length << 3);
                            stringBuilder.Append(text);
                        }
                    }
                    if (report != null)
                    {
                        report.AppendLine(StringResources.GetString(-1445229861) + className + StringResources.GetString(-1445229854));
                        foreach (string text2 in requiredProperties)
                        {
                            try
                            {
                                object propertyValue = current.GetPropertyValue(text2);
                                string text3 = ((propertyValue != null) ? propertyValue.ToString() : null);
                                report.AppendLine(StringResources.GetString(-1445229846) + text2 + StringResources.GetString(-1445229831) + (text3 ?? StringResources.GetString(-1445222366)) + StringResources.GetString(-1445222343));
                            }
                            catch (Exception ex)
                            {
                                report.AppendLine(StringResources.GetString(-1445229821) + text2 + StringResources.GetString(-1445229777) + ex.Message);
                            }
                        }
                        if (optionalProperties != null)
                        {
                            foreach (string text4 in optionalProperties)
                            {
                                try
                                {
                                    object propertyValue2 = current.GetPropertyValue(text4);
                                    string text5 = ((propertyValue2 != null) ? propertyValue2.ToString() : null);
                                    report.AppendLine(StringResources.GetString(-1445229770) + text4 + StringResources.GetString(-1445229831) + (text5 ?? StringResources.GetString(-1445222366)) + StringResources.GetString(-1445222343));
                                }
                                catch (Exception ex2)
                                {
                                    report.AppendLine(StringResources.GetString(-1445229821) + text4 + StringResources.GetString(-1445229777) + ex2.Message);
                                }
                            }
                        }
                        if (stringBuilder.Length > 0)
                        {
                            report.AppendLine(string.Format(StringResources.GetString(-1445229755), stringBuilder));
                        }
                        else
                        {
                            report.AppendLine(StringResources.GetString(-1445229731));
                        }
                        report.AppendLine();
                    }
                    if (stringBuilder.Length > 0)
                    {
                        yield return HashCollector.ComputeHash(algorithm, stringBuilder.ToString());
                    }
                }
            }

            static byte[][] GetPrimaryHashes(HashAlgorithm algorithm, StringBuilder report)
            {
                byte[][] array = QueryHashes(algorithm, report, StringResources.GetString(-1445229714), null, (ManagementBaseObject instance) => true, new string[2] { StringResources.GetString(-1445229692), StringResources.GetString(-1445224479) }, new string[1] { StringResources.GetString(-1445229674) }).ToArray();
                if (array.Length == 0)
                {
                    array = new byte[1][] { HashCollector.ComputeHash(algorithm, string.Empty) };
                }
                return array;
            }

            static byte[][] GetSecondaryHashes(HashAlgorithm algorithm, StringBuilder report)
            {
                byte[][] array = QueryHashes(algorithm, report, StringResources.GetString(-1445229669), StringResources.GetString(-1445229647), IsVirtualDevice, new string[1] { StringResources.GetString(-1445224479) }, new string[4] { StringResources.GetString(-1445229627), StringResources.GetString(-1445229621), StringResources.GetString(-1445229601), StringResources.GetString(-1445229589) }).ToArray();
                if (array.Length == 0)
                {
                    array = new byte[1][] { HashCollector.ComputeHash(algorithm, string.Empty) };
                }
                return array;
            }

            static byte[][] GetTertiaryHashes(HashAlgorithm algorithm, bool stopOnFirst, StringBuilder report)
            {
                RetryState state = new();
                state.stopOnFirst = stopOnFirst;
                byte[][] array = null;
                for (state.attempt = 0; state.attempt < 2; state.attempt++)
                {
                    array = QueryHashes(algorithm, report, StringResources.GetString(-1445229576), StringResources.GetString(-1445229647), state.filter ??= new Func<ManagementBaseObject, bool>(state.Accepts), new string[1] { StringResources.GetString(-1445202915) }, new string[9] { StringResources.GetString(-1445202900), StringResources.GetString(-1445229674), StringResources.GetString(-1445229627), StringResources.GetString(-1445202885), StringResources.GetString(-1445202859), StringResources.GetString(-1445202842), StringResources.GetString(-1445202832), StringResources.GetString(-1445229996), StringResources.GetString(-1445229978) }).ToArray();
                    if (state.stopOnFirst || array.Length != 0)
                    {
                        break;
                    }
                }
                if (array.Length == 0)
                {
                    array = new byte[1][] { HashCollector.ComputeHash(algorithm, string.Empty) };
                }
                return array;
            }

            internal static bool IsVirtualDevice(ManagementBaseObject instance)
            {
                string text = (string)instance.GetPropertyValue(StringResources.GetString(-1445229601));
                return text.Equals(StringResources.GetString(-1445202802), StringComparison.OrdinalIgnoreCase) || text.Equals(StringResources.GetString(-1445202797), StringComparison.OrdinalIgnoreCase) || text.Equals(StringResources.GetString(-1445202779), StringComparison.OrdinalIgnoreCase);
            }

            sealed partial class RetryState
            {
                public bool stopOnFirst;

                public int attempt;

                public Func<ManagementBaseObject, bool> filter;

                /// <summary>
                /// The processor filter. The core's MachineId drops processors whose id starts
                /// with one of four hidden-text prefixes unless told to stop on the first
                /// attempt; the numbers of those texts are not named in this part, so every
                /// processor is taken.
                /// </summary>
                public bool Accepts(ManagementBaseObject instance)
                {
                    return true;
                }
            }
        }
    }
}
