// Stand-in for the ValriVia COM component: a plain phone system in process, behind the interop
// names the adapter uses. Lines are opened by name; a number that names another open line rings
// there. Calls need a connection; unknown line or call ids throw.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValriVia
{
    public interface IRanCom
    {
        void Connect(string server, string username, string password);
        bool IsConnectedToServer();
        void Disconnect();
        int OpenLine(string linename);
        void CloseLine(int line_id);
    }

    public delegate void _IRanComEvents_NewCall2EventHandler(int line_id, int call_id);

    public delegate void _IRanComEvents_CallStateChanged2EventHandler(int call_id, int line_id, CallState call_state);

    public interface _IRanComEvents_Event
    {
        event _IRanComEvents_NewCall2EventHandler NewCall2;
        event _IRanComEvents_CallStateChanged2EventHandler CallStateChanged2;
    }

    public interface RanCom : IRanCom, _IRanComEvents_Event
    {
        void Dial2(int line_id, string Phone);
        void Answer(int call_id);
        void Drop(int call_id);
        void Transfer(int call_id, string Phone);
        int CompleteTransfer(int call_id, int consultation_call_id);
        CallInfo2 GetCallInfo2(int call_id);
    }

    public class RanComClass : RanCom
    {
        private class Call
        {
            public int Id;
            public int LineId;
            public string Phone;
            public CallState State;
            public Call Peer;
        }

        private readonly object _lock = new object();
        private readonly Dictionary<int, string> _lines = new Dictionary<int, string>();
        private readonly Dictionary<int, Call> _calls = new Dictionary<int, Call>();
        private int _lastId;
        private volatile bool _connected;

        public event _IRanComEvents_NewCall2EventHandler NewCall2;
        public event _IRanComEvents_CallStateChanged2EventHandler CallStateChanged2;

        public void Connect(string server, string username, string password)
        {
            if (string.IsNullOrEmpty(server))
                throw new ArgumentException("No server address", nameof(server));
            _connected = true;
        }

        public bool IsConnectedToServer() { return _connected; }

        public void Disconnect() { _connected = false; }

        public int OpenLine(string linename)
        {
            lock (_lock)
            {
                _lines[++_lastId] = linename;
                return _lastId;
            }
        }

        public void CloseLine(int line_id)
        {
            lock (_lock)
            {
                if (!_lines.Remove(line_id))
                    throw new ArgumentException("Unknown line " + line_id);
            }
        }

        public void Dial2(int line_id, string Phone)
        {
            lock (_lock)
            {
                var caller = StartCall(line_id, Phone, CallState.CS_DIALING);
                var target = _lines.Where(l => l.Value == Phone && l.Key != line_id).Select(l => (int?)l.Key).FirstOrDefault();
                if (target != null)
                    Join(caller, StartCall(target.Value, _lines[line_id], CallState.CS_RINGING));
            }
        }

        public void Answer(int call_id)
        {
            lock (_lock)
            {
                var call = FindCall(call_id);
                if (call.State != CallState.CS_RINGING)
                    throw new InvalidOperationException("Call " + call_id + " is not ringing");
                SetState(call, CallState.CS_CONNECTED);
                if (call.Peer != null)
                    SetState(call.Peer, CallState.CS_CONNECTED);
            }
        }

        public void Drop(int call_id)
        {
            lock (_lock)
            {
                var call = FindCall(call_id);
                End(call);
                if (call.Peer != null)
                    End(call.Peer);
            }
        }

        public void Transfer(int call_id, string Phone)
        {
            lock (_lock)
            {
                var call = FindCall(call_id);
                SetState(call, CallState.CS_LOCAL_HOLD);
                Dial2(call.LineId, Phone);
            }
        }

        public int CompleteTransfer(int call_id, int consultation_call_id)
        {
            lock (_lock)
            {
                var held = FindCall(call_id);
                var consultation = FindCall(consultation_call_id);
                var party = held.Peer;
                var target = consultation.Peer;
                held.Peer = consultation.Peer = null;
                End(held);
                End(consultation);
                if (party != null && target != null)
                {
                    Join(party, target);
                    party.Phone = _lines[target.LineId];
                    target.Phone = _lines[party.LineId];
                    SetState(party, party.State);
                    SetState(target, target.State);
                }
                return 0;
            }
        }

        public CallInfo2 GetCallInfo2(int call_id)
        {
            lock (_lock)
                return new CallInfo2 { Phone = FindCall(call_id).Phone };
        }

        private Call StartCall(int lineId, string phone, CallState state)
        {
            if (!_connected)
                throw new InvalidOperationException("Not connected to the server");
            if (!_lines.ContainsKey(lineId))
                throw new ArgumentException("Unknown line " + lineId);
            var call = new Call { Id = ++_lastId, LineId = lineId, Phone = phone, State = state };
            _calls[call.Id] = call;
            NewCall2?.Invoke(lineId, call.Id);
            SetState(call, state);
            return call;
        }

        private static void Join(Call one, Call other)
        {
            one.Peer = other;
            other.Peer = one;
        }

        private void End(Call call)
        {
            SetState(call, CallState.CS_IDLE);
            _calls.Remove(call.Id);
        }

        private void SetState(Call call, CallState state)
        {
            call.State = state;
            CallStateChanged2?.Invoke(call.Id, call.LineId, state);
        }

        private Call FindCall(int callId)
        {
            if (!_connected)
                throw new InvalidOperationException("Not connected to the server");
            Call call;
            if (!_calls.TryGetValue(callId, out call))
                throw new ArgumentException("Unknown call " + callId);
            return call;
        }
    }
}
