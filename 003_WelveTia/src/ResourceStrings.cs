using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

/// <summary>
///     Stellt eine stark typisierte Ressourcenklasse zum Suchen lokalisierter Zeichenfolgen usw. bereit.
/// </summary>
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
[DebuggerNonUserCode()]
internal sealed class ResourceStrings
{
    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    /// <summary>
    ///     Initialisiert eine neue Instanz der <see cref="ResourceStrings"/> Klasse.
    /// </summary>
    internal ResourceStrings()
    {
    }

    /// <summary>
    ///     Gibt die ResourceManager-Instanz der gekapselten Ressourcen zurück.
    /// </summary>
    /// <returns>
    ///     Die ResourceManager-Instanz der gekapselten Ressourcen.
    /// </returns>
    internal static ResourceManager GetResourceManager()
    {
        if (resourceMan == null)
        {
            resourceMan = new ResourceManager(NamespaceRoot.GetPrimaryText() + StringResolver.GetString(1596909969), typeof(ResourceStrings).Assembly);
        }

        return resourceMan;
    }

    /// <summary>
    ///     Liefert das Gebietsschema für Ressourcensuchen, die diese stark typisierte Ressourcenklasse verwenden.
    /// </summary>
    internal static CultureInfo GetResourceCulture()
    {
        return resourceCulture;
    }

    /// <summary>
    ///     Setzt die Gebietsschema für Ressourcensuchen außer Kraft, die diese stark typisierte Ressourcenklasse verwenden.
    /// </summary>
    internal static void SetResourceCulture(CultureInfo culture)
    {
        resourceCulture = culture;
    }

    internal static string GetLocalizedText1()
    {
        return GetResourceManager().GetString(StringResolver.GetString(1596910030), resourceCulture);
    }

    internal static string GetLocalizedText2()
    {
        return GetResourceManager().GetString(StringResolver.GetString(1596910063), resourceCulture);
    }

    internal static string GetLocalizedText3()
    {
        return GetResourceManager().GetString(StringResolver.GetString(1596909824), resourceCulture);
    }

    internal static string GetLocalizedText4()
    {
        return GetResourceManager().GetString(StringResolver.GetString(1596909863), resourceCulture);
    }

    internal static string GetLocalizedText5()
    {
        return GetResourceManager().GetString(StringResolver.GetString(1596909893), resourceCulture);
    }

    internal static string GetLocalizedText6()
    {
        return GetResourceManager().GetString(StringResolver.GetString(1596910186), resourceCulture);
    }

    internal static string GetLocalizedText7()
    {
        return GetResourceManager().GetString(StringResolver.GetString(1596909947), resourceCulture);
    }

    internal static string GetLocalizedText8()
    {
        return GetResourceManager().GetString(StringResolver.GetString(1596909722), resourceCulture);
    }

    internal static string GetLocalizedText9()
    {
        return GetResourceManager().GetString(StringResolver.GetString(1596909751), resourceCulture);
    }

    internal static string GetLocalizedText10()
    {
        return GetResourceManager().GetString(StringResolver.GetString(1596909781), resourceCulture);
    }

    internal static string GetLocalizedText11()
    {
        return GetResourceManager().GetString(StringResolver.GetString(1596909574), resourceCulture);
    }
}
