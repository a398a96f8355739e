/*
 * Describes the controller's duration type, carried as a TimeSpan whose range is that of a signed
 * 32-bit count of milliseconds. Relative is a description created lazily with no target, and the
 * Of overloads fetch descriptions tied to a target. DefaultValue is a zero duration, and
 * CreateEntity makes a PlcTimeVariable.
 */
using System;
using PlcAccess;

namespace WelveTia.Advanced
{
	#region Types

	/// <summary>
	/// Representa os metadados do tipo de dado temporizador em formato Tempo do PLC.
	/// </summary>
	internal class PlcTimeType : PlcValueType
	{
		#region | Constructors |

		internal PlcTimeType(TagDefinition metadata)
			: base(metadata)
		{
		}

		#endregion

		#region | Fields |

		private static PlcTimeType relative;
		private static object syncRoot = new object();

		#endregion

		#region | Fields |

		/// <summary>
		/// int.MaxValue milliseconds is 24 days 20:31:23.647. The minimum is one millisecond
		/// further from zero, at -24 days 20:31:23.648.
		/// </summary>
		public static readonly TimeSpan MaxValue = TimeSpan.FromMilliseconds(int.MaxValue);
		public static readonly TimeSpan MinValue = TimeSpan.FromMilliseconds(int.MinValue);

		#endregion

		#region | Properties |

		/// <summary>
		/// Obtém um tipo de dado relativo indeterminado em um leiaute físico do PLC.
		/// </summary>
		/// <remarks>
		/// Um tipo de dado relativo só é útil na composição de matrizes.
		/// </remarks>
		public static PlcTimeType Relative
		{
			get
			{
				lock (syncRoot)
				{
					if (relative == null)
					{
						// Created once under syncRoot with no target, then reused.
						relative = (PlcTimeType)PlcType.Of(PlcTypeCode.Time, typeof(TimeSpan));
					}
				}

				return relative;
			}
		}

		public override object DefaultValue
		{
			get
			{
				// A zero duration, which lies inside the range rather than at its minimum.
				return TimeSpan.Zero;
			}
		}

		#endregion

		#region | Methods |

		public static PlcTimeType Of(PlcTarget identity)
		{
			return (PlcTimeType)PlcType.Of(PlcTypeCode.Time, typeof(TimeSpan), identity);
		}

		public static PlcTimeType Of(PlcTarget identity, PlcIdentifier name)
		{
			return (PlcTimeType)PlcType.Of(PlcTypeCode.Time, typeof(TimeSpan), identity, name);
		}

		public override IHasPlcType CreateEntity()
		{
			return new PlcTimeVariable(this);
		}

		#endregion
	}

	#endregion
}
