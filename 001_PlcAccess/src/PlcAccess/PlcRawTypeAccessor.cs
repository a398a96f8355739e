/*
 * Thin static forwarders that give a raw type's code character, size and name through
 * RawTypeHelpers, with ToInt always passing true as the flag.
 */
using WelveTia.Advanced;

namespace PlcAccess
{
	internal static class PlcRawTypeAccessor
	{
		public static char ToChar(PlcRawType type)
		{
			return RawTypeHelpers.GetTypeCode(type);
		}

		public static int ToInt(PlcRawType type)
		{
			return PlcRawTypeAccessor.ToIntWithFlag(type, true);
		}

		public static int ToIntWithFlag(PlcRawType type, bool flag)
		{
			return RawTypeHelpers.GetSize(type, flag);
		}

		public static string ToText(PlcRawType type)
		{
			return RawTypeHelpers.GetTypeName(type);
		}
	}
}
