namespace Lorvirix
{
    using System;
    using System.IO;
    using System.Reflection;

    /// <summary>
    /// Provides functionality to resolve assemblies.
    /// </summary>
    /// <remarks>
    /// The calling assembly is expected to have embedded libraries in the format 'ResourceName.AssemblyName.dll'.
    /// </remarks>
    internal static class AssemblyResolver
    {
        /// <summary>
        /// Gets a value indicating whether the assembly resolver is active.
        /// </summary>
        /// <value>
        /// True if the assembly resolver is active; otherwise, false.
        /// </value>
        public static bool IsActive => AssemblyResolver.isActive;

        /// <summary>
        /// Activates the assembly resolver.
        /// </summary>
        public static void Activate()
        {
            // The lock together with the flag means that repeated or concurrent Activate calls
            // subscribe the handler only once.
            lock (AssemblyResolver.syncRoot)
            {
                if (!AssemblyResolver.isActive)
                {
                    AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolver.HandleAssemblyResolve);
                    AssemblyResolver.isActive = true;
                }
            }
        }

        /// <summary>
        /// Deactivates the assembly resolver.
        /// </summary>
        public static void Deactivate()
        {
            lock (AssemblyResolver.syncRoot)
            {
                if (AssemblyResolver.isActive)
                {
                    // A new delegate built from the same static method compares equal to the one
                    // that was added, so this removes the existing subscription.
                    AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(AssemblyResolver.HandleAssemblyResolve);
                    AssemblyResolver.isActive = false;
                }
            }
        }

        #region Event Handling
#pragma warning disable SA1600 // Elements should be documented

        /// <summary>
        /// The handler looks through the resources of the executing assembly, not the assembly that
        /// requested the load. It matches on the simple name alone, so version and culture are not
        /// checked. If several resource names match, each one is loaded and the last one wins.
        /// Returning null lets the runtime go on with its normal failure.
        /// </summary>
        private static Assembly HandleAssemblyResolve(object sender, ResolveEventArgs args)
        {
            Assembly result = null;
            AssemblyName asmName = new AssemblyName(args.Name);
            Assembly callingAssembly = Assembly.GetExecutingAssembly();
            string[] resNames = callingAssembly.GetManifestResourceNames();

            for (int i = 0; i < resNames.Length; i++)
            {
                string resName = resNames[i];
                if (resName == asmName.Name + ".dll" || resName.EndsWith("." + asmName.Name + ".dll"))
                {
                    using (Stream stm = callingAssembly.GetManifestResourceStream(resName))
                    {
                        // The array is sized from the stream length, so the whole resource is held
                        // in memory before loading.
                        byte[] bytes = new byte[stm.Length];
                        int readBytes = stm.Read(bytes, 0, bytes.Length);
                        // An assembly loaded from bytes has no file location, and each call loads
                        // a separate copy.
                        result = Assembly.Load(bytes);
                    }
                }
            }

            return result;
        }

#pragma warning restore SA1600 // Elements should be documented
        #endregion // Event Handling

        #region Fields
        private static bool isActive = false;

        private static object syncRoot = new object();
        #endregion // Fields
    }
}
