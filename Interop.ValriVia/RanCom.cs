/*
 * Declares the interop surface of a COM component: a coclass interface that merges IRanCom with a
 * managed event interface, two empty struct shells, and an event provider that connects one sink
 * to the component on first use. Adding or removing a NewCall2 or CallStateChanged2 handler first
 * makes sure the provider has found the component's connection point for _IRanComEvents and
 * advised a _IRanComEvents_SinkHelper on it. The component then calls the sink's methods. The two
 * "2" callbacks go on to the multicast delegate fields that the provider's event accessors edit,
 * and the sink's other methods have empty bodies. Dispose unadvises with the cookie stored at
 * Advise.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace ValriVia
{
  [ComImport, Guid("976F744A-3962-46D7-BB17-46D8D4CCCB86"), CoClass(typeof(RanComClass))]
  public interface RanCom : IRanCom, _IRanComEvents_Event
  {
  }

  /// <summary>
  /// The managed events of _IRanComEvents that the client subscribes to.
  /// </summary>
  [ComEventInterface(typeof(_IRanComEvents), typeof(_IRanComEvents_EventProvider)), ComVisible(false)]
  public interface _IRanComEvents_Event
  {
    event _IRanComEvents_NewCall2EventHandler NewCall2;
    event _IRanComEvents_CallStateChanged2EventHandler CallStateChanged2;
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct CallInfo
  {
  }

  [StructLayout(LayoutKind.Sequential, Pack = 4)]
  public struct DialPlan
  {
  }

  /// <summary>
  /// Joins the managed events to the component's connection point through one sink.
  /// </summary>
  internal sealed class _IRanComEvents_EventProvider : _IRanComEvents_Event, IDisposable
  {
    /// <summary>
    /// The component object itself; the cast in the constructor throws if the source object does
    /// not expose IConnectionPointContainer.
    /// </summary>
    private readonly IConnectionPointContainer _container;
    /// <summary>
    /// Null until the first subscription, and again after Dispose; Sink() uses this as its only
    /// "not yet advised" test.
    /// </summary>
    private IConnectionPoint _connectionPoint;
    private _IRanComEvents_SinkHelper _sink;
    /// <summary>
    /// Handed out by Advise and needed by Unadvise to detach the same sink.
    /// </summary>
    private int _cookie;

    public _IRanComEvents_EventProvider(object source)
    {
      _container = (IConnectionPointContainer)source;
    }

    /// <summary>
    /// The first call finds the connection point and advises a new sink, and later calls return
    /// that same sink; callers hold lock(this) so two first subscribers cannot advise twice.
    /// </summary>
    private _IRanComEvents_SinkHelper Sink()
    {
      if (_connectionPoint == null)
      {
        var iid = typeof(_IRanComEvents).GUID;
        _container.FindConnectionPoint(ref iid, out _connectionPoint);
        _sink = new _IRanComEvents_SinkHelper();
        _connectionPoint.Advise(_sink, out _cookie);
      }
      return _sink;
    }

    public event _IRanComEvents_NewCall2EventHandler NewCall2
    {
      add { lock (this) Sink().m_NewCall2Delegate += value; }
      // Removing also goes through Sink(), so a remove before any add still connects a sink to the
      // component.
      remove { lock (this) Sink().m_NewCall2Delegate -= value; }
    }

    public event _IRanComEvents_CallStateChanged2EventHandler CallStateChanged2
    {
      add { lock (this) Sink().m_CallStateChanged2Delegate += value; }
      remove { lock (this) Sink().m_CallStateChanged2Delegate -= value; }
    }

    public void Dispose()
    {
      // After Dispose, a new subscription finds the connection point again and advises a fresh
      // sink, which holds none of the handlers added earlier.
      if (_connectionPoint == null) return;
      _connectionPoint.Unadvise(_cookie);
      Marshal.ReleaseComObject(_connectionPoint);
      _connectionPoint = null;
    }
  }

  [ClassInterface(ClassInterfaceType.None)]
  public sealed class _IRanComEvents_SinkHelper : _IRanComEvents
  {
    public _IRanComEvents_NewCall2EventHandler m_NewCall2Delegate;
    public _IRanComEvents_CallStateChanged2EventHandler m_CallStateChanged2Delegate;

    /// <summary>
    /// With no handler attached, the null-conditional call makes the callback a no-op.
    /// </summary>
    public void NewCall2(int line_id, int call_id) { m_NewCall2Delegate?.Invoke(line_id, call_id); }
    /// <summary>
    /// The arguments keep the component's order, call id first, which is the reverse of NewCall2's
    /// line id first.
    /// </summary>
    public void CallStateChanged2(int call_id, int line_id, CallState call_state) { m_CallStateChanged2Delegate?.Invoke(call_id, line_id, call_state); }
    public void NewCall(int call_id) { }
    public void CallInfoChanged(int call_id) { }
    public void CallStateChanged(int call_id, CallState call_state) { }
    public void PbxConnectionStatusChanged(bool status) { }
    public void ServerConnectionStatusChanged(bool status) { }
    public void DigitDetected(int call_id, int digit) { }
    public void OperationComplete(int request_id, int result, string message) { }
    public void CallStateChangedInt(int line_id, int call_id, int call_state) { }
  }
}
