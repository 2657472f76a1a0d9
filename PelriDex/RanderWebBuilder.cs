/*
 * Create reads the config and calls the constructor. The constructor builds the adapter through
 * the factory, then the static-file, API and event handlers, and then starts the OWIN host. The
 * host's startup callback appends each handler's configuration to the pipeline in list order.
 * Dispose stops the host first, then the handlers, then the adapter.
 */
using System;
using System.Collections.Generic;
using Microsoft.Owin.Hosting;
using Owin;
using StaticFilesHoster;

namespace PelriDex
{
    public class RanderWebBuilder : IDisposable
    {
        private readonly IRanComAdapter _rancom;
        private readonly IDisposable _webApp;
        /// <summary>
        /// ConfigureOwinHandlers registers handlers in this list's order, so the static-file
        /// handler is configured before the API and event handlers.
        /// </summary>
        private readonly List<IOwinHandler> _handlers = new List<IOwinHandler>();

        private RanderWebBuilder(IRanderWebComponentsFabric componentsFabric, RanderWebConfig config)
        {
            // One adapter is shared by the API and event handlers and owned by this builder.
            _rancom = componentsFabric.CreateRancom(config.RanderServerAddress, config.Login, config.Password);

            var hostingProvider = new StaticFilesHoster.StaticFilesHoster("html");
            _handlers.Add(hostingProvider);

            var authenticator = new RanderCredentialsAuthenticator(config.Login, config.Password);
            var rwapi = new RanderWebApi(_rancom, authenticator);
            _handlers.Add(rwapi);

            var rwebevents = new RanderWebEvents(_rancom);
            _handlers.Add(rwebevents);

             
            string uri = $"http://*:{config.ListenPort}";
            // WebApp.Start invokes ConfigureOwinHandlers during startup, so every handler must be
            // added to the list before this call.
            _webApp = WebApp.Start(uri, ConfigureOwinHandlers);


            var savedColor = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.WriteLine("Listening on {0}", uri);
            Console.ForegroundColor = savedColor;
            
        }

        public static RanderWebBuilder Create(IRanderWebComponentsFabric componentsFabric = null)
        {
            // With a null factory the default one is used, so Main's plain Create() gets the real
            // RancomAdapter.
            if (componentsFabric == null)
                componentsFabric = new DefaultRanderWebComponentsFabric();            

            var savedColor = Console.ForegroundColor;
            Console.ForegroundColor = ConsoleColor.Yellow;
            Console.WriteLine("Starting application \r\n" +
                              "Reading config ...");
            Console.ForegroundColor = savedColor;

            var cfg = ConfigProvider.ReadConfig();

            return new RanderWebBuilder(componentsFabric, cfg);
        }

        public void ConfigureOwinHandlers(IAppBuilder app)
        {
            foreach (var handler in _handlers)            
                handler.AppendConfiguration(app);            
        }

        public void Dispose()
        {
            // The web app and the handlers are disposed before the adapter, so no request or
            // event still arriving reaches a disposed adapter.
            _webApp.Dispose();
            foreach (var handler in _handlers)
                handler.Dispose();
            _rancom.Dispose();
        }
    }
}
