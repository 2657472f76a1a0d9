using System.Runtime.InteropServices;

namespace ValriVia
{
  /// <summary>
  /// States the phone system reports through CallStateChanged2.
  /// </summary>
  public enum CallState
  {
    CS_IDLE = 0,
    CS_DIALING = 1,
    CS_RINGING = 2,
    CS_CONNECTED = 3,
    CS_LOCAL_HOLD = 4
  }

  /// <summary>
  /// What GetCallInfo2 returns; Phone is the other party's number.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct CallInfo2
  {
    [MarshalAs(UnmanagedType.BStr)]
    public string Phone;
  }
}
