/*
 * Describes a fixed-length array of the controller's real type, mapped to float. The Of overloads
 * check the length and get the description from the PlcType.Of factory. DefaultValue gives a
 * zero-filled array of that length, and CreateEntity builds a PlcRealArray bound to this
 * description.
 */
using PlcAccess;

namespace WelveTia.Advanced
{
	#region Types

	/// <summary>
	/// Representa os metadados do tipo de dado matriz do PLC.
	/// </summary>
	internal class PlcRealArrayType : PlcArrayType
	{
		#region | Constructors |

		internal PlcRealArrayType(TagDefinition metadata)
			: base(metadata)
		{
		}

		#endregion

		#region | Properties |

		public override object DefaultValue
		{
			get
			{
				// A new array on every read, so callers can fill it without changing other
				// defaults. A length of 3 gives {0, 0, 0}.
				return new float[this.Length];
			}
		}

		#endregion

		#region | Methods |

		public static PlcRealArrayType Of(int length)
		{
			// Lengths from 0 to MaxLength pass; anything else is rejected before the factory is
			// called.
			Guard2.EnsureInRange<int>(length, nameof(length), 0, MaxLength);
			// The cast relies on PlcType.Of returning this class for the Real code with a length.
			return (PlcRealArrayType)PlcType.Of(PlcTypeCode.Real, typeof(float), length);
		}

		public static PlcRealArrayType Of(PlcTarget identity, int length)
		{
			Guard2.EnsureInRange<int>(length, nameof(length), 0, MaxLength);
			return (PlcRealArrayType)PlcType.Of(PlcTypeCode.Real, typeof(float), identity, length);
		}

		public static PlcRealArrayType Of(PlcTarget identity, PlcIdentifier name, int length)
		{
			Guard2.EnsureInRange<int>(length, nameof(length), 0, MaxLength);
			return (PlcRealArrayType)PlcType.Of(PlcTypeCode.Real, typeof(float), identity, name, length);
		}

		public override IHasPlcType CreateEntity()
		{
			return new PlcRealArray(this);
		}

		#endregion
	}

	#endregion
}
