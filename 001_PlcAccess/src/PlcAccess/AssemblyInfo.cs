using System;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace PlcAccess
{
    /// <summary>
    ///   Specialized object for examining assembly properties.
    /// </summary>
    ///
    internal sealed class AssemblyInfo
    {
        private Func<DateTime> _commitTimestampAccessor;
        private Func<string> _commitHashAccessor;
        private Func<int> _tagVersionAccessor;
        private readonly Assembly _assembly;
        private readonly FileInfo _file;

        /// <summary>
        ///   Initializes a new instance of this type.
        /// </summary>
        ///
        /// <param name="assembly">The assembly to examine.</param>
        ///
        /// <exception cref="ArgumentNullException"><paramref name="assembly"/> is a null reference.</exception>
        ///
        public AssemblyInfo(Assembly assembly)
        {
            Guard2.EnsureNotNull(assembly, StringResources.GetString(-1445202515), false);
            this._assembly = assembly;

            var path = assembly.Location;
            if (!string.IsNullOrEmpty(path))
                this._file = new FileInfo(path);

            var type = assembly.GetType(typeof(AssemblyBuildInfoAttribute).FullName);
            if (type != null)
            {
                var attr = AttributeExtensions.GetFirstAttributeOfType(assembly, type);
                if (attr != null)
                {
                    this._commitTimestampAccessor = PropertyAccessors.GetInstanceProperty<DateTime>(attr, StringResources.GetString(-1445202510)).Getter();
                    this._commitHashAccessor = PropertyAccessors.GetInstanceProperty<string>(attr, StringResources.GetString(-1445202494)).Getter();
                    this._tagVersionAccessor = PropertyAccessors.GetInstanceProperty<int>(attr, StringResources.GetString(-1445202480)).Getter();
                }
            }
        }

        /// <summary>
        ///   The assembly being examined.
        /// </summary>
        ///
        public Assembly GetAssembly()
        {
            return this._assembly;
        }

        /// <summary>
        ///   The build date taken from the build information attribute of the assembly,
        ///   or <see langword="null"/>, if this information is not available.
        /// </summary>
        ///
        public DateTime? BuildDate()
        {
            if (this._commitTimestampAccessor != null)
                return this._commitTimestampAccessor();
            else
                return null;
        }

        /// <summary>
        ///   The build label taken from the build information attribute of the assembly,
        ///   or <see langword="null"/>, if this value is not available.
        /// </summary>
        ///
        public string BuildLabel()
        {
            if (this._commitHashAccessor != null)
                return this._commitHashAccessor();
            else
                return null;
        }

        /// <summary>
        ///   The build number taken from the build information attribute of the assembly,
        ///   or <see langword="null"/>, if this value is not available.
        /// </summary>
        ///
        public int? BuildNumber()
        {
            if (this._tagVersionAccessor != null)
                return this._tagVersionAccessor();
            else
                return null;
        }

        /// <summary>
        ///   Information about the company that produced the assembly, or
        ///   <see langword="null"/>, if the value is not available.
        /// </summary>
        ///
        public string Company()
        {
            return this.GetAttributeValue<AssemblyCompanyAttribute, string>(a => a.Company);
        }

        /// <summary>
        ///   Information about the build configuration of the assembly, or
        ///   <see langword="null"/>, if the value is not available.
        /// </summary>
        ///
        public string Configuration()
        {
            return this.GetAttributeValue<AssemblyConfigurationAttribute, string>(a => a.Configuration);
        }

        /// <summary>
        ///   Information about the copyright owner of the assembly, or
        ///   <see langword="null"/>, if the value is not available.
        /// </summary>
        ///
        public string Copyright()
        {
            return this.GetAttributeValue<AssemblyCopyrightAttribute, string>(a => a.Copyright);
        }

        /// <summary>
        ///   The culture supported by the assembly, or <see langword="null" /> if the
        ///   assembly is culture-neutral.
        /// </summary>
        ///
        public CultureInfo Culture()
        {
            var name = this.GetAttributeValue<AssemblyCultureAttribute, string>(a => a.Culture);
            if (string.IsNullOrEmpty(name))
                return null;
            else
                return CultureInfo.GetCultureInfo(name);
        }

        /// <summary>
        ///   Information that describes the assembly, or
        ///   <see langword="null"/>, if the value is not available.
        /// </summary>
        ///
        public string Description()
        {
            return this.GetAttributeValue<AssemblyDescriptionAttribute, string>(a => a.Description);
        }

        /// <summary>
        ///   Information about the file containing the assembly manifest,
        ///   or <see langword="null"/>, if the assembly has no location.
        /// </summary>
        ///
        public FileInfo AssemblyFile()
        {
            return this._file;
        }

        /// <summary>
        ///   The Win32 version ressource specification for the assembly,
        ///   or <see langword="null"/>, if this information is not available.
        /// </summary>
        ///
        public Version FileVersion()
        {
            var str = this.GetAttributeValue<AssemblyFileVersionAttribute, string>(a => a.Version);
            if (string.IsNullOrEmpty(str))
                return null;
            else
                return new Version(str);
        }

        /// <summary>
        ///   Information about the version of the assembly, or
        ///   <see langword="null"/>, if the value is not available.
        /// </summary>
        ///
        public string InformationalVersion()
        {
            return this.GetAttributeValue<AssemblyInformationalVersionAttribute, string>(a => a.InformationalVersion);
        }

        /// <summary>
        ///   A value indicating whether the informational version of the
        ///   assembly carries a suffix.
        /// </summary>
        ///
        public bool HasVersionSuffix()
        {
            return !string.IsNullOrEmpty(this.VersionSuffix());
        }

        /// <summary>
        ///   The name of the product with which the assembly is distributed, or
        ///   <see langword="null"/>, if the value is not available.
        /// </summary>
        ///
        public string Product()
        {
            return this.GetAttributeValue<AssemblyProductAttribute, string>(a => a.Product);
        }

        /// <summary>
        ///   The title of the assembly, or <see langword="null"/>, if the value
        ///   is not available.
        /// </summary>
        ///
        public string Title()
        {
            return this.GetAttributeValue<AssemblyTitleAttribute, string>(a => a.Title);
        }

        /// <summary>
        ///   Information about trademarks that apply to the assembly, or
        ///   <see langword="null"/>, if the value is not available.
        /// </summary>
        ///
        public string Trademark()
        {
            return this.GetAttributeValue<AssemblyTrademarkAttribute, string>(a => a.Trademark);
        }

        /// <summary>
        ///   Information about the version of the assembly.  Returns the version
        ///   of the assembly itself, if not available.
        /// </summary>
        ///
        public Version Version()
        {
            var str = this.GetAttributeValue<AssemblyVersionAttribute, string>(a => a.Version);
            if (string.IsNullOrEmpty(str))
                return this.GetAssembly().GetName().Version;
            else
                return new Version(str);
        }

        /// <summary>
        ///   Gets the suffix of the informational version of this assembly, if specified.
        /// </summary>
        ///
        public string VersionSuffix()
        {
            var version = this.InformationalVersion();
            var index = version?.IndexOf(StringResources.GetString(-1445202462), StringComparison.Ordinal) ?? -1;

            if (index != -1)
                return version.Substring(index + 1);
            else
                return null;
        }

        private TValue GetAttributeValue<T, TValue>(Func<T, TValue> operation) where T : Attribute
        {
            var attribute = AttributeExtensions.GetAttribute<T>(this.GetAssembly());
            if (attribute != null)
                return operation.Invoke(attribute);
            else
                return default(TValue);
        }
    }
}
