/*
 * Sets up the SignalR endpoint for call events and owns the watcher that feeds it. The constructor
 * starts forwarding adapter events, AppendConfiguration registers the hub and maps SignalR on the
 * OWIN pipeline, and Dispose stops forwarding.
 */
using System;
using Microsoft.AspNet.SignalR;
using Owin;
using Microsoft.Owin.Cors;

namespace PelriDex
{
    public class RanderWebEvents : IOwinHandler, IDisposable
    {
        private readonly IRanComAdapter _ranComAdapter;
        private readonly DaldarenEventsWatcher _daldarenEventsWatcher;

        public RanderWebEvents(IRanComAdapter ranComAdapter)
        {
            _ranComAdapter = ranComAdapter;
            _daldarenEventsWatcher = new DaldarenEventsWatcher(_ranComAdapter);
        }

        public void AppendConfiguration (IAppBuilder app)
        {
            // SignalR builds each hub through this factory, so every instance gets the shared
            // adapter through its constructor.
            GlobalHost.DependencyResolver.Register(typeof(DaldarenHub), () => new DaldarenHub(_ranComAdapter));
            app.UseCors(CorsOptions.AllowAll); //Work around for "No 'Access-Control-Allow-Origin' header" error in POST request on signalr/connect
            app.MapSignalR();
        }

        public void Dispose()
        {
            _daldarenEventsWatcher.Dispose();
        }
    }

    public interface IRancomEventsSubscriber
    {
        void OnCallState(CallStateChangedEventArgs eventArgs);
    }
}
