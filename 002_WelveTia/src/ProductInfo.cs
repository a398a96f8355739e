/// <summary>
/// Holds descriptive product metadata as twelve strings, each read through a virtual accessor that
/// returns its stored field. The class is abstract with a protected constructor, so instances come
/// only from derived classes. A derived class can override any accessor to supply its own text.
/// Settings providers hand instances out through GetConfigValues, and the empty provider returns
/// null there, so callers must handle a missing instance.
/// </summary>
[System.Reflection.Preserve]
internal abstract class ProductInfo
{
    private readonly string title;

    private readonly string description;

    private readonly string author;

    private readonly string version;

    private readonly string copyright;

    private readonly string company;

    private readonly string product;

    private readonly string culture;

    private readonly string url;

    private readonly string comments;

    private readonly string trademark;

    private readonly string identifier;

    protected ProductInfo()
    {
    }

    public virtual string Title()
    {
        return title;
    }

    public virtual string Description()
    {
        return description;
    }

    public virtual string Author()
    {
        return author;
    }

    public virtual string Version()
    {
        return version;
    }

    public virtual string Copyright()
    {
        return copyright;
    }

    public virtual string Company()
    {
        return company;
    }

    public virtual string Product()
    {
        return product;
    }

    public virtual string Culture()
    {
        return culture;
    }

    public virtual string Url()
    {
        return url;
    }

    public virtual string Comments()
    {
        return comments;
    }

    public virtual string Trademark()
    {
        return trademark;
    }

    public virtual string Identifier()
    {
        return identifier;
    }
}
