/*
 * Reads properties of WMI class instances and turns each instance into a hash of its property
 * values. Query lists the instances, can order them, filters them with a predicate, joins the
 * non-empty text of the chosen properties and hashes that string with the caller's algorithm
 * through WmiQuery.ComputeHash. Results are yielded lazily, so the WMI class stays open until
 * enumeration ends or the enumerator is disposed. When an output builder is given, each instance's
 * properties are also written to it, including extra properties that are not hashed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Builds hashes of hardware properties read by WMI.
/// </summary>
internal static partial class WmiQuery
{
    /// <summary>
    /// Lock object.
    /// </summary>
    private static readonly object SyncRoot = new object();

    /// <summary>
    /// First set of cached hashes.
    /// </summary>
    private static byte[][] primaryHashes;

    /// <summary>
    /// Second set of cached hashes.
    /// </summary>
    private static byte[][] secondaryHashes;

    /// <summary>
    /// Platform the data were produced on.
    /// </summary>
    internal enum Platform : short
    {
        /// <summary>
        /// These numbers are the platform values that PlatformPayload writes to its trailer and
        /// checks on Parse; Parse refuses anything not declared here, so changing a member changes
        /// which stored data is accepted.
        /// </summary>
        Raspberry = 1,
        LinuxX86 = 2,
        Windows = 3,
        LinuxArm64 = 4,
        LinuxArm = 5,
    }

    /// <summary>
    /// WMI queries.
    /// </summary>
    private static class WmiQueries
    {
        /// <summary>
        /// Reads the given properties of all instances of a WMI class and yields a hash for each matching instance.
        /// </summary>
        /// <param name="orderKey">Property to order the instances by, or null.</param>
        /// <param name="className">WMI class to query.</param>
        /// <param name="predicate">Filter of the instances.</param>
        /// <param name="properties">Properties to hash.</param>
        /// <param name="output">Optional diagnostic output.</param>
        /// <param name="extraProperties">Additional properties written to the output only.</param>
        /// <param name="hasher">Hash algorithm.</param>
        /// <returns>Hash for each instance with any property value.</returns>
        internal static IEnumerable<byte[]> Query(string orderKey, string className, Func<ManagementBaseObject, bool> predicate, string[] properties, StringBuilder output, string[] extraProperties, HashAlgorithm hasher)
        {
            // The using block spans the iterator's loop, so the class is disposed only after the
            // caller finishes or abandons the enumeration.
            using (var managementClass = new ManagementClass(className))
            {
                IEnumerable<ManagementBaseObject> instances = managementClass.GetInstances().Cast<ManagementBaseObject>();
                if (orderKey != null)
                {
                    // Without an order key, instances come in the order WMI returns them; with
                    // one, the property values are compared with the default comparer.
                    instances = instances.OrderBy(instance => instance.GetPropertyValue(orderKey));
                }

                foreach (ManagementBaseObject instance in instances)
                {
                    // Filtering runs after ordering, so skipped instances do not change the order
                    // of the rest.
                    if (!predicate(instance))
                    {
                        continue;
                    }

                    var builder = new StringBuilder();
                    foreach (string property in properties)
                    {
                        object value = null;
                        try
                        {
                            // A property that throws when read is handled like a missing one and
                            // left out of the hash input.
                            value = instance.GetPropertyValue(property);
                        }
                        catch
                        {
                        }

                        if (value != null)
                        {
                            string text = value.ToString();
                            // Null and empty values add nothing, so an instance whose properties
                            // are all empty gets no hash at all, rather than a hash of an empty
                            // string.
                            if (!string.IsNullOrEmpty(text))
                            {
                                // text.Length << 3 is the length times eight, e.g. 6 characters
                                // give 48; it is passed as the format argument before the text
                                // itself is appended.
                                builder.AppendFormat(CultureInfo.InvariantCulture, "", text.Length << 3);
                                builder.Append(text);
                            }
                        }
                    }

                    // The diagnostic block reads each property again, and here a read error is
                    // written out with its message instead of being skipped.
                    if (output != null)
                    {
                        output.AppendLine(string.Concat("", className, ""));
                        foreach (string property in properties)
                        {
                            try
                            {
                                string text = instance.GetPropertyValue(property)?.ToString();
                                output.AppendLine(string.Concat("", property, "", text ?? "", ""));
                            }
                            catch (Exception ex)
                            {
                                output.AppendLine(string.Concat("", property, "", ex.Message));
                            }
                        }

                        if (extraProperties != null)
                        {
                            foreach (string property in extraProperties)
                            {
                                try
                                {
                                    string text = instance.GetPropertyValue(property)?.ToString();
                                    output.AppendLine(string.Concat("", property, "", text ?? "", ""));
                                }
                                catch (Exception ex)
                                {
                                    output.AppendLine(string.Concat("", property, "", ex.Message));
                                }
                            }
                        }

                        if (builder.Length > 0)
                        {
                            output.AppendLine(string.Format("", builder));
                        }
                        else
                        {
                            output.AppendLine("");
                        }

                        output.AppendLine();
                    }

                    // Only instances with at least one non-empty value yield a hash, so the
                    // sequence can be shorter than the instance count, or empty.
                    if (builder.Length > 0)
                    {
                        // The same hasher instance serves every item, so it must not be used by
                        // other concurrent work while the enumeration runs.
                        yield return WmiQuery.ComputeHash(hasher, builder.ToString());
                    }
                }
            }
        }
    }
}
