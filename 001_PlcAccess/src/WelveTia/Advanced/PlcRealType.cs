/*
 * Describes the controller's real type, carried as float. Of returns a description tied to a
 * target, and Relative holds one created lazily with no target. DefaultValue gives 0, and
 * CreateEntity makes a PlcRealVariable for the description.
 */
using PlcAccess;

namespace WelveTia.Advanced
{
	#region Types

	/// <summary>
	/// Representa os metadados do tipo de dado real do PLC.
	/// </summary>
	internal class PlcRealType : PlcValueType
	{
		#region | Constructors |

		internal PlcRealType(TagDefinition metadata)
			: base(metadata)
		{
		}

		#endregion

		#region | Fields |

		private static PlcRealType relative;
		private static object syncRoot = new object();

		#endregion

		#region | Properties |

		/// <summary>
		/// Obtém um tipo de dado relativo indeterminado em um leiaute físico do PLC.
		/// </summary>
		/// <remarks>
		/// Um tipo de dado relativo só é útil na composição de matrizes.
		/// </remarks>
		public static PlcRealType Relative
		{
			get
			{
				lock (syncRoot)
				{
					if (relative == null)
					{
						// Created once under syncRoot with no target, then reused. This lock is
						// separate from the one in PlcOperand.
						relative = (PlcRealType)PlcType.Of(PlcTypeCode.Real, typeof(float));
					}
				}

				return relative;
			}
		}

		public override object DefaultValue
		{
			get
			{
				// Boxed as float, so the default's runtime type matches the mapped CLR type.
				return (float)0;
			}
		}

		#endregion

		#region | Methods |

		public static PlcRealType Of(PlcTarget identity)
		{
			return (PlcRealType)PlcType.Of(PlcTypeCode.Real, typeof(float), identity);
		}

		public static PlcRealType Of(PlcTarget identity, PlcIdentifier name)
		{
			return (PlcRealType)PlcType.Of(PlcTypeCode.Real, typeof(float), identity, name);
		}

		public override IHasPlcType CreateEntity()
		{
			return new PlcRealVariable(this);
		}

		#endregion
	}

	#endregion
}
