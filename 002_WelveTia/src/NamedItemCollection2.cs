/*
 * Keys variables by their Name. Adding a second variable with an equal name makes Add throw
 * ArgumentException, and a null item is rejected.
 */
#region Using directives

using System.Collections.ObjectModel;

#endregion

/// <summary>
///  Defines the collection of variables keyed by name.
/// </summary>
internal sealed class NamedItemCollection2 : KeyedCollection<TrimmedName, IPlcVariable> {
  public NamedItemCollection2() {
  }

  protected override TrimmedName GetKeyForItem(IPlcVariable item) {
    ArgumentGuard.ValidateNotNull(item, StringTable.GetString(1156722680), false);
    return item.Name;
  }
}
