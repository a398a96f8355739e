/*
 * Describes the controller's time-of-day type, carried as a TimeSpan measured from midnight. Its
 * range runs from 00:00:00.000 to 23:59:59.999. Relative is a description created lazily with no
 * target, the Of overloads fetch descriptions tied to a target, and CreateEntity makes a
 * TimeOfDayTag.
 */
using System;
using PlcAccess;

namespace WelveTia.Advanced
{
	#region Types

	/// <summary>
	/// Representa os metadados do tipo de dado hora do dia do PLC.
	/// </summary>
	internal class PlcTimeOfDayType : PlcValueType
	{
		#region | Constructors |

		internal PlcTimeOfDayType(TagDefinition metadata)
			: base(metadata)
		{
		}

		#endregion

		#region | Fields |

		private static PlcTimeOfDayType relative;
		private static object syncRoot = new object();

		#endregion

		#region | Fields |

		/// <summary>
		/// One millisecond before midnight: 0 days, 23 hours, 59 minutes, 59 seconds and 999
		/// milliseconds.
		/// </summary>
		public static readonly TimeSpan MaxValue = new TimeSpan(0, 23, 59, 59, 999);
		public static readonly TimeSpan MinValue = TimeSpan.Zero;

		#endregion

		#region | Properties |

		/// <summary>
		/// Obtém um tipo de dado relativo indeterminado em um leiaute físico do PLC.
		/// </summary>
		/// <remarks>
		/// Um tipo de dado relativo só é útil na composição de matrizes.
		/// </remarks>
		public static PlcTimeOfDayType Relative
		{
			get
			{
				lock (syncRoot)
				{
					if (relative == null)
					{
						// Created once under syncRoot with no target, then reused.
						relative = (PlcTimeOfDayType)PlcType.Of(PlcTypeCode.TimeOfDay, typeof(TimeSpan));
					}
				}

				return relative;
			}
		}

		public override object DefaultValue
		{
			get
			{
				// Midnight, the lower bound.
				return PlcTimeOfDayType.MinValue;
			}
		}

		#endregion

		#region | Methods |

		public static PlcTimeOfDayType Of(PlcTarget identity)
		{
			return (PlcTimeOfDayType)PlcType.Of(PlcTypeCode.TimeOfDay, typeof(TimeSpan), identity);
		}

		public static PlcTimeOfDayType Of(PlcTarget identity, PlcIdentifier name)
		{
			return (PlcTimeOfDayType)PlcType.Of(PlcTypeCode.TimeOfDay, typeof(TimeSpan), identity, name);
		}

		public override IHasPlcType CreateEntity()
		{
			return new TimeOfDayTag(this);
		}

		#endregion
	}

	#endregion
}
