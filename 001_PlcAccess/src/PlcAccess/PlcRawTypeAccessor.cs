/*
 * Thin static forwarders that give a raw type's code character, size and name through
 * RawTypeHelpers, with GetByteSize always passing true for inBytes.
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

		public static int GetByteSize(PlcRawType type)
		{
			return PlcRawTypeAccessor.GetSize(type, true);
		}

		public static int GetSize(PlcRawType type, bool inBytes)
		{
			return RawTypeHelpers.GetSize(type, inBytes);
		}

		public static string ToText(PlcRawType type)
		{
			return RawTypeHelpers.GetTypeName(type);
		}
	}
}
