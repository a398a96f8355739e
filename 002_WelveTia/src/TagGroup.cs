/*
 * Groups the tags of one PLC data type under a device node. GetItems builds value accessors from
 * the node's data type, and GetChildren builds filter items from the data type and the current
 * value. Both SetChildren overloads hand results to ResultWriter.WriteStatus, with this group as
 * the container.
 */
#region Using directives

using System.Collections.Generic;
using System.ComponentModel;

#endregion

/// <summary>
///  Defines a node grouping the tags of a PLC data type.
/// </summary>
internal sealed class TagGroup : DeviceNodeAdapter, IPlcTagContainer, IHasStatus, ISupportInitialize {

  #region Constructor
  /// <summary>
  ///  Creates a new instance of <see cref="TagGroup"/>.
  /// </summary>
  /// <param name="tag">
  ///  The data type of the group.
  /// </param>
  /// <param name="variable">
  ///  The variable bound to the group.
  /// </param>
  public TagGroup(PlcTag tag, IPlcVariable variable)
      : base(tag, variable) {
  }
  #endregion //Constructor

  public void SetChildren(IEnumerable<TagAccessor2> operations) {
    // The cast makes the call bind to the IPlcTagContainer overload of WriteStatus.
    ResultWriter.WriteStatus((IPlcTagContainer)this, operations);
  }

  public void SetChildren(IEnumerable<FilterItem> operations) {
    ResultWriter.WriteStatus((IPlcTagContainer)this, operations);
  }

  public IEnumerable<TagAccessor2> GetItems() {
    return TagAccessor2.CreateAll(GetDataType());
  }

  public IEnumerable<FilterItem> GetChildren() {
    return FilterItem.CreateAll(GetDataType(), GetValue());
  }
}
