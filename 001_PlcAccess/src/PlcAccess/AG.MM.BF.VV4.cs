/*
 * Supplies application details for license checks from an assembly's metadata, each falling back
 * to the AppHost value when no assembly information is available.
 */
using System;
using System.CodeDom.Compiler;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace PlcAccess
{
    internal abstract class AssemblyLicenseContext : AppHost
    {
        private readonly AssemblyInfo _configuration;

        private readonly PlcEngine _operator;

        protected AssemblyLicenseContext()
        {
            // The entry assembly is null when managed code is hosted by an unmanaged process, so
            // the calling assembly is used instead; if both are null, _configuration stays null.
            Assembly assembly = Assembly.GetEntryAssembly();
            if (assembly == null)
            {
                assembly = Assembly.GetCallingAssembly();
            }
            if (assembly != null)
            {
                _configuration = new AssemblyInfo(assembly);
            }
        }

        public static new AssemblyLicenseContext Shutdown()
        {
            // Returns null when the current thread's instance is not an AssemblyLicenseContext.
            return AppHost.GetCurrentThreadInstance() as AssemblyLicenseContext;
        }

        public static new PlcEngine Exit()
        {
            return (AppHost.GetInstance() as AssemblyLicenseContext)?.GetLicense2();
        }

        [SpecialName]
        public override string ReadExecutablePath()
        {
            // If TrimToNull yields null, the path is built instead from the assembly's CodeBase.
            string text = StringExtensions.TrimToNull(base.ReadExecutablePath());
            if (text == null && _configuration != null)
            {
                text = System.IO.Path.GetFullPath(_configuration.GetAssembly().CodeBase);
            }
            return text;
        }

        [SpecialName]
        public override string GetAppName()
        {
            return _configuration?.Company() ?? base.GetAppName();
        }

        public virtual PlcEngine GetLicense2()
        {
            return _operator;
        }

        [SpecialName]
        public override string ReadProductName()
        {
            return _configuration.Product() ?? base.ReadProductName();
        }

        [SpecialName]
        public override Version ReadVersion()
        {
            return _configuration?.FileVersion() ?? base.ReadVersion();
        }
    }
}
