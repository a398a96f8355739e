/*
 * Describes the controller's S5 time type, carried as TimeSpan, with a range from zero to 9990
 * seconds. Of, Relative and CreateEntity follow the same pattern as the other value types. Of is a
 * factory lookup tied to a target, Relative is a description created lazily with no target, and
 * CreateEntity makes an S5TimeValue bound to this description.
 */
using System;
using PlcAccess;

namespace WelveTia.Advanced
{
	#region Types

	/// <summary>
	/// Representa os metadados do tipo de dado temporizador em formato S5 do PLC.
	/// </summary>
	internal class PlcS5TimeType : PlcValueType
	{
		#region | Constructors |

		internal PlcS5TimeType(TagDefinition metadata)
			: base(metadata)
		{
		}

		#endregion

		#region | Fields |

		private static PlcS5TimeType relative;
		private static object syncRoot = new object();

		#endregion

		#region | Fields |

		/// <summary>
		/// 9990 seconds is 2 hours, 46 minutes and 30 seconds.
		/// </summary>
		public static readonly TimeSpan MaxValue = TimeSpan.FromSeconds(9990);
		public static readonly TimeSpan MinValue = TimeSpan.Zero;

		#endregion

		#region | Properties |

		/// <summary>
		/// Obtém um tipo de dado relativo indeterminado em um leiaute físico do PLC.
		/// </summary>
		/// <remarks>
		/// Um tipo de dado relativo só é útil na composição de matrizes.
		/// </remarks>
		public static PlcS5TimeType Relative
		{
			get
			{
				lock (syncRoot)
				{
					if (relative == null)
					{
						// Created once under syncRoot with no target, then reused.
						relative = (PlcS5TimeType)PlcType.Of(PlcTypeCode.S5Time, typeof(TimeSpan));
					}
				}

				return relative;
			}
		}

		public override object DefaultValue
		{
			get
			{
				// The default is the lower bound, a zero duration.
				return PlcS5TimeType.MinValue;
			}
		}

		#endregion

		#region | Methods |

		public static PlcS5TimeType Of(PlcTarget identity)
		{
			return (PlcS5TimeType)PlcType.Of(PlcTypeCode.S5Time, typeof(TimeSpan), identity);
		}

		public static PlcS5TimeType Of(PlcTarget identity, PlcIdentifier name)
		{
			return (PlcS5TimeType)PlcType.Of(PlcTypeCode.S5Time, typeof(TimeSpan), identity, name);
		}

		public override IHasPlcType CreateEntity()
		{
			return new S5TimeValue(this);
		}

		#endregion
	}

	#endregion
}
