using System;
using System.Collections.ObjectModel;
namespace WelveTia.Advanced
{
  /// <summary>
  /// Stellt eine Auflistung von <see cref="PlcType"/> Objekten dar.
  /// </summary>
  public class PlcTypeCollection : KeyedCollection<PlcName,PlcType>
  {
    /// <summary>
    /// Initialisiert eine neue Instanz der <see cref="PlcTypeCollection"/> Klasse.
    /// </summary>
    public PlcTypeCollection() 
      : base() {}

    #region static

    /// <summary>
    /// Stellt eine schreibgeschützte, leere Auflistung von <see cref="PlcType"/>-Objekten dar.
    /// </summary>
    public static PlcTypeCollection Empty = new PlcTypeCollection();
    #endregion
    #region methods
    /// <summary>
    /// Gibt an, ob die auflistung einen Eintrag mit der angegebenen Identität beinhaltet.
    /// </summary>
    /// <param name="identity">Die zu prüfende Identität.</param>
    /// <param name="type">Die gegebenenfalls im den Namen passenden Typ.</param>
    /// <returns>Gibt <see langword="true"/> zurück, wenn ein passender Eintrag in der Auflistung existiert, andernfalls <see langword="false"/>.</returns>
    public bool TryGet(PlcIdentity identity, out PlcType type)
    {
      // The out value starts as null, so every path that finds no match returns false with a null
      // type.
      type = null;
      // Only a PlcName can be used as a key. Any other identity is never found, even if a type
      // carries that identity.
      if(identity is PlcName name)
      {
        if(this.Contains(name))
        {
          type = this[name];
        }
      }
      // Logs misses as well as hits. On a miss the logged type is null.
      PlcTrace.LogInformationFormat("TryGet({0}) = {1}", new object[]{identity, type});
      return type != null;
    }


    #endregion
    #region overrides
    /// <summary>
    /// Fügt an der angegebenen Stelle im Listenfeld ein Element ein.
    /// </summary>
    /// <param name="index">Die Position (nullbasierter Index), an der das Element eingefügt werden soll.</param>
    /// <param name="item">Das einzufügende Element.</param>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="index"/> ist kleiner als 0 oder größer als <see cref="Collection{T}.Count"/>.</exception>
    ///<exception cref="ArgumentNullException"><paramref name="item"/> ist <see langword="null"/>.</exception>
    protected override void InsertItem(int index, PlcType item)
    {
      // Empty is one shared instance. Rejecting inserts here keeps it empty for every caller that
      // uses it.
      if(this == PlcTypeCollection.Empty)
      {
        throw new InvalidOperationException();
      }
      base.InsertItem(index, item);
    }

    /// <summary>
    /// Ruft den Schlüssel für das angegebene Element ab.
    /// </summary>
    /// <param name="item"> Ein Element, aus dem der Schlüssel vom Typ <see cref="PlcName"/> abgerufen werden soll.</param>
    /// <exception cref="ArgumentNullException"><paramref name="item"/> ist <see langword="null"/>.</exception>
    /// <returns>Der Schlüssel für das angegebene Element.</returns>
    protected override PlcName GetKeyForItem(PlcType item)
    {
      // The key is the type's Name. Adding a second type with the same name makes KeyedCollection
      // throw an ArgumentException.
      ArgumentGuard.ValidateNotNull(item, nameof(item), false);
      return item.Name;
    }
    #endregion
  }
}
