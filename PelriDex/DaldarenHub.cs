/*
 * Exposes authorized SignalR methods that drive phone lines through the RanCom adapter and track
 * which connections follow which extension. OpenLine opens the line and adds the caller to a group
 * named by the extension, which is where DaldarenEventsWatcher sends call-state events. The
 * remaining methods pass their arguments straight to the adapter.
 */
using Microsoft.AspNet.SignalR;
using System;
using System.Threading.Tasks;

namespace PelriDex
{
    [Microsoft.AspNet.SignalR.Authorize]
    public class DaldarenHub : Hub<IRancomEventsSubscriber>
    {
        private readonly IRanComAdapter _rancom;

        public DaldarenHub(IRanComAdapter rancom)
        {
            _rancom = rancom;
        }

        public Task OpenLine(string extension)
        {
            // A null or empty extension is rejected before the adapter is called or a group is
            // joined.
            if (String.IsNullOrEmpty(extension))
                throw new ArgumentException("extension");

            _rancom.OpenLine(extension);

            return Groups.Add(Context.ConnectionId, extension);
        }

        public Task CloseLine(string extension)
        {
            // Nothing is closed on the adapter; this connection only stops receiving that
            // extension's events.
            return Groups.Remove(Context.ConnectionId, extension);
        }

        public void MakeCall(string fromExtension, string destNumber)
        {
            _rancom.MakeCallFromExt(fromExtension, destNumber);
        }
        
        public void Drop(string extension)
        { _rancom.DropCallOnExt(extension); }

        public void Answer(string extension)
        {  _rancom.AnswerCallOnExt(extension); }

        public void Transfer(string extension, string destNumber)
        {  _rancom.TransferCallFromExt(extension, destNumber); }

        public void CompleteTransfer(string extension)
        { _rancom.CompleteTransfer(extension); }        
    }
}
