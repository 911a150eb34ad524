using System;

namespace CommBrake
{
  /// <summary>This interface is implemented for use in COM visible environments.
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true),
   System.Runtime.InteropServices.Guid("AD2C44CF-5235-4F30-A81E-F1FBB1737897")]
  public interface IFlashUpdate
  {
    /// <summary>
    /// Dispatch ids give COM script callers fixed member numbers; changing them breaks late-bound
    /// clients.
    /// </summary>
    [System.Runtime.InteropServices.DispId(1)]
    Int32 StartFlashUpdateBremsCtrl(HexLoader hexloader);
    /// <summary>
    /// Display update takes a HexLoader like the brake controller update.
    /// </summary>
    [System.Runtime.InteropServices.DispId(2)]
    Int32 StartFlashUpdateDisplay(HexLoader hexloader);
  }
}
