/*
 * Defines an attribute that takes one string argument and keeps nothing from it.
 */
#pragma warning disable 1591

namespace A
{
    using System;

    internal class AssemblyInfoAttribute : Attribute
    {
        /// <summary>
        /// The argument is discarded, so reflection cannot read it back.
        /// </summary>
        public AssemblyInfoAttribute(string str) { }
    }
}

#pragma warning restore 1591
