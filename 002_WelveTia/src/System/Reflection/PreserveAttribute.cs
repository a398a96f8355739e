/*
 * Member-less marker attribute, allowed once on any target and not inherited.
 */
using System;

namespace System.Reflection
{
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
    internal sealed class PreserveAttribute : Attribute
    {
        public PreserveAttribute()
        {
        }
    }
}
