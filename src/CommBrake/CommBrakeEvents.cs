using System;

namespace CommBrake
{
  /// <summary>
  /// This is the interface that must be supported by anyone who wants to capture
  /// events that are fired by the CommBrake.dll.
  ///
  /// An event is nothing else than an error in this application, all exceptions
  /// are ignored because the communication with the device should never stop because
  /// of exceptions in the onMessage application or host.
  /// However, if a onError event is inside the host applicaiton 
  /// there is some exception handling and output so that the
  /// message is visible during execution.
  ///
  /// For COM visibilty: This Interface must be visible according to the
  /// requirements for securityPermission
  /// http://msdn.microsoft.com/en-us/library/system.security.permissions.securitypermission.controlevidence.aspx
  /// </summary>
  [System.Runtime.InteropServices.ComVisible(true)]
  [System.Runtime.InteropServices.Guid("91261495-E6E4-4F66-86C4-779FC63F5BB0")]
  [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIDispatch)]
  public interface CommBrakeEvents
  {
    /// <summary>
    /// An error occurred inside the CommBrake.dll.
    /// </summary>
    /// <param name="errorMsg">The text message describing the error.</param>
    void OnError(string errorMsg);

    /// <summary>Is execrted when the communication state machine detects an error
    /// </summary>
    /// <param name="errorState">The communication state machine is reset after 
    /// the OnStatus event</param>
    void OnStatus(ePacketError errorState);

    /// <summary>
    /// Fired when a message is sent.
    /// </summary>
    void OnSend(CommBrakeMsg commBrakeMsg);

    /// <summary>
    /// Fired when a message is received.
    /// </summary>
    void OnReceive(CommBrakeMsg recvMsg);

    /// <summary>
    /// Fired after a received message is processed; Calibration uses this to step its command
    /// sequence.
    /// </summary>
    void OnAfterReceive(CommBrakeMsg recvMsg);

    /// <summary>
    /// Returns text for the message about to be sent and reports through crcWrong whether its CRC
    /// is flagged as wrong.
    /// </summary>
    string OnBeforeSend(CommBrakeMsg CommBrakeMsg, out bool crcWrong);
    
    /// <summary>
    /// Carries progress and result of flash update and calibration runs.
    /// </summary>
    void OnFlashUpdateInfo(FlashUpdateInfo updateInfo);
  }
}
