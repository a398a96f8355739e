using System.Collections.Generic;
using System.Reflection;

namespace PlcAccess
{
    /// <summary>
    /// The settings a License reads from its licence's attributes, keyed as the core's
    /// DictionaryMetadata keys them: by the name of the getter that reads them.
    /// </summary>
    [Preserve]
    internal sealed class PlcConfiguration : ModuleMetadata
    {
        private readonly Dictionary<string, string> settings;

        public PlcConfiguration(Dictionary<string, string> settings)
        {
            Guard2.EnsureNotNull(settings, nameof(settings), false);
            this.settings = settings;
        }

        /// <summary>
        /// Falls back to the raw text stored under the GetBoolSetting key, unparsed.
        /// </summary>
        public string GetFirstAvailableSetting() => settings.TryGetValue(nameof(GetFirstAvailableSetting), out var value) ? value : (settings.TryGetValue(nameof(GetBoolSetting), out value) ? value : null);

        /// <summary>
        /// False when the entry is missing or is not a valid bool string.
        /// </summary>
        public bool GetBoolSetting() => settings.TryGetValue(nameof(GetBoolSetting), out var value) && bool.TryParse(value, out var result) ? result : false;

        /// <summary>
        /// Returns 1 when the entry is missing, unparsable, zero or negative.
        /// </summary>
        public int GetPositiveIntSetting() => settings.TryGetValue(nameof(GetPositiveIntSetting), out var value) && int.TryParse(value, out var result) && result > 0 ? result : 1;
    }
}
