/*
 * Declares the managed side of a telephony COM server. It has three parts: a creatable class whose
 * members forward to the server, the dispatch interface the server raises events through, and one
 * delegate per event. Creating RanComClass with new makes the COM runtime instantiate the class
 * registered under its Guid, and each extern member is routed to that object with strings
 * marshaled as BSTRs. Calls and lines are handled as plain ints. OpenLine turns a line name into
 * an int, and the line_id and call_id values taken by the other members are the ones the events
 * report.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace ValriVia
{

  /// <summary>
  /// ComImport means there is no managed body, and the Guid is the class id used to create the COM
  /// object. The ComSourceInterfaces string names the event interface by its full name and ends
  /// with two null characters, which the runtime needs to find the end of the list. ClassInterface
  /// None stops an extra class interface from being generated.
  /// </summary>
  [ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate), Guid("597FC297-FD13-4A86-9BD2-C43B97586738"), ComSourceInterfaces("ValriVia._IRanComEvents\0\0"), ClassInterface(ClassInterfaceType.None)]
  public class RanComClass : IRanCom, RanCom, _IRanComEvents_Event
  {
    /// <summary>
    /// Every extern InternalCall member is forwarded to the COM object by the runtime. DispId
    /// numbers must keep matching the server's own numbering, or late-bound calls reach the wrong
    /// member.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
    public virtual extern void ConnectUnsec([In, MarshalAs(UnmanagedType.BStr)] string server, [In, MarshalAs(UnmanagedType.BStr)] string username, [In, MarshalAs(UnmanagedType.BStr)] string password, [In, MarshalAs(UnmanagedType.BStr)] string my_line_name);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
    public virtual extern void Dial([In, MarshalAs(UnmanagedType.BStr)] string number);

    /// <summary>
    /// Takes the same three credentials as ConnectUnsec without my_line_name, and
    /// ConnectToServerOnly (DispId 44) takes the same three as well.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
    public virtual extern void Connect([In, MarshalAs(UnmanagedType.BStr)] string server, [In, MarshalAs(UnmanagedType.BStr)] string username, [In, MarshalAs(UnmanagedType.BStr)] string password);

    /// <summary>
    /// GetCallInfo2 (DispId 41) returns a CallInfo2 for the same call_id, and GetCallInfoStr
    /// (DispId 20) answers a text query about one call.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
    public virtual extern CallInfo GetCallInfo([In] int call_id);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
    public virtual extern void Disconnect();

    [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
    public virtual extern void Drop([In] int call_id);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
    public virtual extern bool IsConnectedToServer();

    [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
    public virtual extern bool IsConnectedToPbx();

    /// <summary>
    /// MarshalAs Struct turns the returned VARIANT into object, so the managed type depends on what
    /// the server stores and callers must test or cast it. GetLineNames, GetCalls, GetMWQueueList,
    /// GetLineRealNames and GetLineNames2 return the same way.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
    [return: MarshalAs(UnmanagedType.Struct)]
    public virtual extern object GetNewCalls([In] int line_id);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
    public virtual extern DialPlan GetDialPlan();

    /// <summary>
    /// Lacking [In] changes nothing here, since a by-value string is marshaled inward only.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(11)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string ToDialable([MarshalAs(UnmanagedType.BStr)] string phone_in);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
    public virtual extern void Answer([In] int call_id);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(13)]
    public virtual extern void Hold([In] int call_id);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(14)]
    public virtual extern void Unhold([In] int call_id);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(15)]
    public virtual extern void Transfer([In] int call_id, [In, MarshalAs(UnmanagedType.BStr)] string Phone);

    /// <summary>
    /// The returned int is what Dial2, SetACDMode, SetCOS, CloseLine and the other line_id members
    /// take.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(16)]
    public virtual extern int OpenLine([In, MarshalAs(UnmanagedType.BStr)] string linename);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(17)]
    public virtual extern void Dial2([In] int line_id, [In, MarshalAs(UnmanagedType.BStr)] string Phone);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(18)]
    [return: MarshalAs(UnmanagedType.Struct)]
    public virtual extern object GetLineNames();

    [MethodImpl(MethodImplOptions.InternalCall), DispId(19)]
    public virtual extern void CloseLine([In] int line_id);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(20)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string GetCallInfoStr([In] int call_id, [In, MarshalAs(UnmanagedType.BStr)] string query);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(21)]
    public virtual extern int RunTests();

    [MethodImpl(MethodImplOptions.InternalCall), DispId(22)]
    [return: MarshalAs(UnmanagedType.Struct)]
    public virtual extern object GetCalls([In] int line_id);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(23)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string GetCallsStr([In] int line_id);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(24)]
    public virtual extern void Redirect([In] int call_id, [In, MarshalAs(UnmanagedType.BStr)] string Phone);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(25)]
    public virtual extern void SetACDMode([In] int line_id, [In] int time);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(26)]
    public virtual extern void PlayOGM([In] int call_id, [In] int OGM_id);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(27)]
    public virtual extern void PlayPBXSound([In] int call_id, [In] int sound_id);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(28)]
    public virtual extern void SetClientType([In, MarshalAs(UnmanagedType.BStr)] string type);

    /// <summary>
    /// The server fills need_more_clients as a second result beside the short return value.
    /// CheckRegistrationSimple (DispId 51) returns only the short.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(29)]
    public virtual extern short CheckRegistration(out short need_more_clients);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(30)]
    public virtual extern void MonitorDigits([In] int call_id, [In] int mode);

    /// <summary>
    /// The moment is passed as separate year, month, day, hour and minute ints rather than a
    /// DateTime, so callers split the value themselves. ClearReminder takes only the line id.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(31)]
    public virtual extern void SetReminder([In] int line_id, [In] int year, [In] int month, [In] int day, [In] int hour, [In] int minute, [In] int type);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(32)]
    public virtual extern void SetCOS([In] int line_id, [In] int COS);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(33)]
    public virtual extern void SetMW([In] int line_id, [In, MarshalAs(UnmanagedType.BStr)] string number);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(34)]
    public virtual extern void ClearMW([In] int line_id, [In, MarshalAs(UnmanagedType.BStr)] string number);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(35)]
    [return: MarshalAs(UnmanagedType.Struct)]
    public virtual extern object GetMWQueueList([In] int line_id);

    /// <summary>
    /// Returns an int, unlike the void setters. GetSpeedDialResultXml takes a request_id, and the
    /// OperationComplete event also carries a request_id with a result and a message.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(36)]
    public virtual extern int GetSpeedDial([In] int line_id, [In] int start_position, [In] int entries_count, [In] int tenant);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(37)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string GetSpeedDialResultXml([In] int request_id);

    /// <summary>
    /// Also returns an int, as do SetACDDelay, SetACD and CompleteTransfer.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(38)]
    public virtual extern int SetSpeedDial([In] int line_id, [In] int position, [In, MarshalAs(UnmanagedType.BStr)] string number, [In, MarshalAs(UnmanagedType.BStr)] string name, [In] int tenant);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(39)]
    public virtual extern int SetACDDelay([In] int line_id, [In] int delay);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(40)]
    public virtual extern int SetACD([In] int line_id, [In] bool enable);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(41)]
    public virtual extern CallInfo2 GetCallInfo2([In] int call_id);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(42)]
    public virtual extern int CompleteTransfer([In] int call_id, [In] int consultation_call_id);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(43)]
    [return: MarshalAs(UnmanagedType.Struct)]
    public virtual extern object GetLineRealNames();

    [MethodImpl(MethodImplOptions.InternalCall), DispId(44)]
    public virtual extern void ConnectToServerOnly([In, MarshalAs(UnmanagedType.BStr)] string server, [In, MarshalAs(UnmanagedType.BStr)] string username, [In, MarshalAs(UnmanagedType.BStr)] string password);

    /// <summary>
    /// Takes two call ids, the active one first and the held one second; swapping the arguments
    /// reverses their roles.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(45)]
    public virtual extern void SwapHold([In] int active_call_id, [In] int held_call_id);

    /// <summary>
    /// The conference members take either a number to dial or a second call id, matching the
    /// pairing Transfer and CompleteTransfer use.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(46)]
    public virtual extern void SetupConference([In] int call_id, [In, MarshalAs(UnmanagedType.BStr)] string number);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(47)]
    public virtual extern void AddToConference([In] int conf_call_id, [In] int consult_call_id);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(48)]
    public virtual extern void PrepareAddToConference([In] int conf_call_id, [In, MarshalAs(UnmanagedType.BStr)] string number);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(49)]
    [return: MarshalAs(UnmanagedType.Struct)]
    public virtual extern object GetLineNames2();

    [MethodImpl(MethodImplOptions.InternalCall), DispId(50)]
    public virtual extern int GetCOS([In] int line_id);

    [MethodImpl(MethodImplOptions.InternalCall), DispId(51)]
    public virtual extern short CheckRegistrationSimple();

    [MethodImpl(MethodImplOptions.InternalCall), DispId(52)]
    [return: MarshalAs(UnmanagedType.BStr)]
    public virtual extern string GetVersion();

    [MethodImpl(MethodImplOptions.InternalCall), DispId(53)]
    public virtual extern void ClearReminder([In] int line_id);

    /// <summary>
    /// Only NewCall2 and CallStateChanged2 are declared as events in this class. The runtime
    /// supplies their add and remove accessors, which connect managed handlers to events raised
    /// through _IRanComEvents.
    /// </summary>
    public virtual extern event _IRanComEvents_NewCall2EventHandler NewCall2;

    /// <summary>
    /// The arguments come as call_id then line_id, the reverse of NewCall2, which gives line_id
    /// first.
    /// </summary>
    public virtual extern event _IRanComEvents_CallStateChanged2EventHandler CallStateChanged2;
  }

  /// <summary>
  /// Being IDispatch-only, the server raises each event by invoking its DispId, and the runtime
  /// uses that number to choose the handler. A changed DispId sends the event to the wrong handler
  /// or to none.
  /// </summary>
  [ComImport, Guid("EB1FE0B9-4CCD-48FA-87C9-2819354EB3C2"), TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface _IRanComEvents
  {
    [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
    void NewCall([In] int call_id);
    [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
    void CallInfoChanged([In] int call_id);
    /// <summary>
    /// call_state arrives as the CallState enum here, while CallStateChangedInt (DispId 10)
    /// delivers the state as a raw int.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(3)]
    void CallStateChanged([In] int call_id, [In] CallState call_state);
    [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
    void PbxConnectionStatusChanged([In] bool status);
    [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
    void ServerConnectionStatusChanged([In] bool status);
    [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
    void NewCall2([In] int line_id, [In] int call_id);
    [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
    void DigitDetected([In] int call_id, [In] int digit);
    [MethodImpl(MethodImplOptions.InternalCall), DispId(8)]
    void CallStateChanged2([In] int call_id, [In] int line_id, [In] CallState call_state);
    /// <summary>
    /// message is marshaled as a BSTR and arrives as a managed string.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
    void OperationComplete([In] int request_id, [In] int result, [In, MarshalAs(UnmanagedType.BStr)] string message);
    /// <summary>
    /// The order here is line_id, call_id, which differs from CallStateChanged2 (call_id, line_id),
    /// so the handlers cannot be swapped.
    /// </summary>
    [MethodImpl(MethodImplOptions.InternalCall), DispId(10)]
    void CallStateChangedInt([In] int line_id, [In] int call_id, [In] int call_state);
  }

  /// <summary>
  /// ComVisible(false) keeps these delegates out of the COM type view, since they only type managed
  /// handlers. Each parameter list copies the event method of the same name in _IRanComEvents,
  /// including its marshaling.
  /// </summary>
  [ComVisible(false)]
  public delegate void _IRanComEvents_CallInfoChangedEventHandler([In] int call_id);

  [ComVisible(false)]
  public delegate void _IRanComEvents_CallStateChanged2EventHandler([In] int call_id, [In] int line_id, [In] CallState call_state);

  [ComVisible(false)]
  public delegate void _IRanComEvents_CallStateChangedEventHandler([In] int call_id, [In] CallState call_state);

  /// <summary>
  /// Handlers must keep this exact order of line_id, call_id and an int state, or ids are read as
  /// each other.
  /// </summary>
  [ComVisible(false)]
  public delegate void _IRanComEvents_CallStateChangedIntEventHandler([In] int line_id, [In] int call_id, [In] int call_state);

  [ComVisible(false)]
  public delegate void _IRanComEvents_DigitDetectedEventHandler([In] int call_id, [In] int digit);

  /// <summary>
  /// line_id comes before call_id, unlike NewCall, which reports only the call id.
  /// </summary>
  [ComVisible(false)]
  public delegate void _IRanComEvents_NewCall2EventHandler([In] int line_id, [In] int call_id);

  [ComVisible(false)]
  public delegate void _IRanComEvents_NewCallEventHandler([In] int call_id);

  [ComVisible(false)]
  public delegate void _IRanComEvents_OperationCompleteEventHandler([In] int request_id, [In] int result, [In, MarshalAs(UnmanagedType.BStr)] string message);

  /// <summary>
  /// PBX and server connection changes arrive as separate events, in the same split as
  /// IsConnectedToPbx and IsConnectedToServer.
  /// </summary>
  [ComVisible(false)]
  public delegate void _IRanComEvents_PbxConnectionStatusChangedEventHandler([In] bool status);

  [ComVisible(false)]
  public delegate void _IRanComEvents_ServerConnectionStatusChangedEventHandler([In] bool status);
}
