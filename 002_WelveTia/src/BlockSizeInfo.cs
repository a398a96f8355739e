/*
 * Holds the size of one block on a Welrator device. Load opens a connection and reads the size,
 * SetSize stores a known value without contacting the device, and HasSize tells whether either has
 * happened.
 */
#region Using directives

using Welrator.Advanced;

#endregion


/// <summary>
/// Defines class for managing the block size of a PLC connection
/// </summary>
internal sealed class BlockSizeInfo : BlockBase {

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
  public BlockSizeInfo(WelratorDevice device, BlockAddress block)
      : base(device, block) {
  }
  #endregion

  public override bool HasSize() {
    return _size != null;
  }

  public override int GetSize() {
    // Returns 0 before Load or SetSize, so use HasSize to tell an unknown size from a real zero.
    return _size.GetValueOrDefault();
  }

  /// <summary>
  ///  Reads the block size from the device.
  /// </summary>
  public override void Load() {
    // The using block disposes the connection even if Open or GetBlockSize throws; in that case
    // _size keeps its earlier value.
    using (WelratorDeviceConnection conn = (WelratorDeviceConnection)GetDevice().CreateConnection(true)) {
      conn.Open();
      _size = conn.GetBlockSize(GetBlock());
    }
  }
  int? _size;


  internal void SetSize(int value) {
    _size = value;
  }
}
