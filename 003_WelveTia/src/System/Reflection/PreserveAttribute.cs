using System;

namespace System.Reflection {
	/// <summary>
	/// An attribute to specify a purpose.
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
	internal sealed class PreserveAttribute : Attribute {

		/// <summary>
		/// The constructor.
		/// </summary>
		public PreserveAttribute() { }
	}
}
