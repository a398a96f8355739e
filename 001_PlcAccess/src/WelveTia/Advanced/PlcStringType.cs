/*
 * Describes the controller's string type, carried as a .NET string with a declared length. The Of
 * overloads pass the length straight to the PlcType.Of factory. DefaultValue is an empty string,
 * and CreateEntity makes a PlcString bound to the description.
 */
using PlcAccess;

namespace WelveTia.Advanced
{
	#region Types

	/// <summary>
	/// Representa os metadados do tipo de dado string do PLC.
	/// </summary>
	internal class PlcStringType : PlcValueType
	{
		#region | Constructors |

		internal PlcStringType(TagDefinition metadata)
			: base(metadata)
		{
		}

		#endregion

		#region | Fields |

		/// <summary>
		/// Length bounds of 0 to 254 characters. The Of overloads here pass the length on without
		/// checking it against them.
		/// </summary>
		public const int MaxLength = 254;
		public const int MinLength = 0;

		#endregion

		#region | Properties |

		public override object DefaultValue
		{
			get
			{
				return string.Empty;
			}
		}

		#endregion

		#region | Methods |

		public static PlcStringType Of(int length)
		{
			// The cast relies on the factory returning this class for the String code.
			return (PlcStringType)PlcType.Of(PlcTypeCode.String, typeof(string), length);
		}

		public static PlcStringType Of(PlcTarget identity, int length)
		{
			return (PlcStringType)PlcType.Of(PlcTypeCode.String, typeof(string), identity, length);
		}

		public static PlcStringType Of(PlcTarget identity, PlcIdentifier name, int length)
		{
			return (PlcStringType)PlcType.Of(PlcTypeCode.String, typeof(string), identity, name, length);
		}

		public override IHasPlcType CreateEntity()
		{
			return new PlcString(this);
		}

		#endregion
	}


	#endregion
}
