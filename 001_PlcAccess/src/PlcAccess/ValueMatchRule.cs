/*
 * Licence rule that is valid only when the engine has every listed feature; an empty list is
 * always valid, and any one missing feature gives MissingFeature.
 */
using System.Linq;
using System.Reflection;

namespace PlcAccess
{
	[Preserve]
	internal sealed class ValueMatchRule : LicenseValidator
	{
		private readonly int[] features;

		public ValueMatchRule(params int[] features)
			: this(null, features)
		{
		}

		public ValueMatchRule(LicenseCallback callback, params int[] features)
			: base(callback)
		{
			this.features = features;
		}

		public override LicenseCheckInfo DetermineStatus(PlcEngine engine)
		{
			if (features.Length == 0 || !features.Any((int feature) => !engine.HasFeature(feature)))
			{
				return LicenseCheckInfo.Valid;
			}
			return LicenseCheckInfo.MissingFeature;
		}
	}
}
