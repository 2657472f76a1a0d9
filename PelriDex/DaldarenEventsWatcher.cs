/*
 * Relays call-state changes from the RanCom adapter to SignalR clients. The constructor subscribes
 * to the adapter's CallStateChanged event, each event is pushed to the hub group named by its
 * extension, and Dispose unsubscribes.
 */
using System;
using Microsoft.AspNet.SignalR.Hubs;
using Microsoft.AspNet.SignalR;

namespace PelriDex
{
    class DaldarenEventsWatcher : IDisposable
    {
        private readonly IRanComAdapter _ranCom;
        private readonly IHubConnectionContext<IRancomEventsSubscriber> _context;

        public DaldarenEventsWatcher(IRanComAdapter ranCom)
        {
            var context = GlobalHost.ConnectionManager.GetHubContext<DaldarenHub, IRancomEventsSubscriber>();
            _context = context.Clients;

            _ranCom = ranCom;
            _ranCom.CallStateChanged += _ranCom_CallStateChanged;
        }

        private void _ranCom_CallStateChanged(object sender, CallStateChangedEventArgs e)
        {
            // Only connections that joined this extension's group through DaldarenHub.OpenLine
            // receive the event.
            _context.Group(e.Extension).OnCallState(e);
        }

        public void Dispose()
        {
            _ranCom.CallStateChanged -= _ranCom_CallStateChanged;
        }
    }
}
