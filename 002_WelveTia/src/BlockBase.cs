/*
 * Base for one property of a block on a PLC device. The constructor rejects a null device or block
 * address and stores both. Subclasses supply HasSize, GetSize and Load, and ToString formats only
 * the block address through a string-table pattern.
 */
#region Using directives

using System;

#endregion


/// <summary>
/// Defines a common abstract base class for block properties of a PLC device
/// </summary>
internal abstract class BlockBase {

  #region Constructor
  /// <summary>
  ///  Creates a new instance with specified <paramref name="device"/>
  ///  and <paramref name="block"/>
  /// </summary>
  /// <param name="device">
  ///  The PLC device.
  /// </param>
  /// <param name="block">
  ///  The address of the block.
  /// </param>
  /// <exception cref="System.ArgumentNullException">
  ///  Thrown when <paramref name="device"/> is <see langword="null"/> reference.
  /// </exception>
  protected BlockBase(IPlcDevice2 device, BlockAddress block) {
    // Both checks run before any field is assigned, so an instance never holds a null device or a
    // null block address.
    ArgumentGuard.ValidateNotNull(device, StringTable.GetString(1156720309), false);
    ArgumentGuard.ValidateNotNull(block, StringTable.GetString(1156720288), false);
    this._device = device;
    this._block = block;
  }
  #endregion

  /// <summary>
  /// Subclasses report here whether GetSize holds a value; BlockSizeInfo answers from a nullable
  /// field that its Load or SetSize fills.
  /// </summary>
  public abstract Boolean HasSize();

  public abstract int GetSize();

  public abstract void Load();

  /// <summary>
  ///  Returns the PLC device.
  /// </summary>
  public IPlcDevice2 GetDevice() { return _device; }
  private IPlcDevice2 _device;

  /// <summary>
  ///  Returns the address of the block.
  /// </summary>
  public BlockAddress GetBlock() { return _block; }
  private BlockAddress _block;


  /// <summary>
  ///  Returns the string representation of the block.
  /// </summary>
  public override String ToString() {
    // Only the block address goes into the text; the device plays no part in it.
    return String.Format(StringTable.GetString(1156722635), _block);
  }
}
