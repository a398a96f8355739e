/*
 * Written for this build from its callers: the static constructors of the COM SiemensDevice and
 * SiemensDeviceFactory call AssemblyInitialize so that the assembly is initialized before an inner
 * device is built. The initialization is the assembly resolver beside it (libraries embedded in
 * this assembly), which nothing else activates.
 */
namespace Lorvirix.Advanced
{
    internal static class DevInitializer
    {
        /// <summary>
        /// Activates the assembly resolver; repeated calls leave it active once.
        /// </summary>
        internal static void AssemblyInitialize()
        {
            AssemblyResolver.Activate();
        }
    }
}
