// Stand-in for Owin and Microsoft.Owin.Hosting: an app builder that chains OwinMiddleware types, and
// WebApp.Start serving the chain on HttpListener with one OWIN environment per request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Owin;
using Owin;

namespace Owin
{
    public interface IAppBuilder
    {
        /// <summary>
        /// middleware is an OwinMiddleware type, built with the next middleware and then args.
        /// </summary>
        IAppBuilder Use(object middleware, params object[] args);
    }
}

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        public static IDisposable Start(string url, Action<IAppBuilder> startup)
        {
            var builder = new AppBuilder();
            startup(builder);
            return new HttpListenerHost(url.EndsWith("/") ? url : url + "/", builder.Build());
        }
    }

    internal class AppBuilder : IAppBuilder
    {
        private readonly List<KeyValuePair<Type, object[]>> _middleware = new List<KeyValuePair<Type, object[]>>();

        public IAppBuilder Use(object middleware, params object[] args)
        {
            // Only OwinMiddleware types are accepted, and anything else fails this cast, unlike
            // the library's builder, which also takes delegates and middleware instances.
            _middleware.Add(new KeyValuePair<Type, object[]>((Type)middleware, args));
            return this;
        }

        public OwinMiddleware Build()
        {
            OwinMiddleware next = new NotFoundMiddleware();
            for (var i = _middleware.Count - 1; i >= 0; i--)
            {
                var args = new object[] { next }.Concat(_middleware[i].Value).ToArray();
                next = (OwinMiddleware)Activator.CreateInstance(_middleware[i].Key, args);
            }
            return next;
        }

        private class NotFoundMiddleware : OwinMiddleware
        {
            public NotFoundMiddleware() : base(null) { }

            public override Task Invoke(IOwinContext context)
            {
                context.Response.StatusCode = 404;
                return Task.FromResult(0);
            }
        }
    }

    internal class HttpListenerHost : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly OwinMiddleware _app;

        public HttpListenerHost(string prefix, OwinMiddleware app)
        {
            _app = app;
            _listener.Prefixes.Add(prefix);
            _listener.Start();
            Task.Run(AcceptAsync);
        }

        private async Task AcceptAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                var ignored = Task.Run(() => HandleAsync(context));
            }
        }

        private async Task HandleAsync(HttpListenerContext listenerContext)
        {
            var request = listenerContext.Request;
            var body = new ResponseStream(listenerContext.Response);
            var requestHeaders = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
            foreach (var key in request.Headers.AllKeys)
                requestHeaders[key] = request.Headers.GetValues(key);
            var environment = new Dictionary<string, object>(StringComparer.Ordinal)
            {
                { "owin.Version", "1.0" },
                { "owin.CallCancelled", CancellationToken.None },
                { "owin.RequestScheme", request.Url.Scheme },
                { "owin.RequestMethod", request.HttpMethod },
                { "owin.RequestPathBase", "" },
                { "owin.RequestPath", Uri.UnescapeDataString(request.Url.AbsolutePath) },
                { "owin.RequestQueryString", request.Url.Query.TrimStart('?') },
                { "owin.RequestProtocol", "HTTP/" + request.ProtocolVersion },
                { "owin.RequestHeaders", requestHeaders },
                { "owin.RequestBody", request.InputStream },
                { "owin.ResponseHeaders", body.Headers },
                { "owin.ResponseBody", body },
                { "server.OnSendingHeaders", new Action<Action<object>, object>(body.OnSendingHeaders) },
            };
            var context = new OwinContext(environment);
            body.Context = context;
            try
            {
                await _app.Invoke(context);
            }
            catch (Exception exception)
            {
                Console.WriteLine("{0} - {1}", DateTime.Now, exception);
                if (!body.HeadersSent)
                    context.Response.StatusCode = 500;
            }
            try
            {
                body.SendHeaders();
                listenerContext.Response.Close();
            }
            catch (Exception)
            {
                listenerContext.Response.Abort();
            }
        }

        public void Dispose()
        {
            _listener.Stop();
            _listener.Close();
        }
    }

    /// <summary>
    /// The OWIN response body: the status and headers go out before the first byte of it.
    /// </summary>
    internal class ResponseStream : Stream
    {
        private readonly HttpListenerResponse _response;
        private readonly List<KeyValuePair<Action<object>, object>> _onSendingHeaders = new List<KeyValuePair<Action<object>, object>>();

        public ResponseStream(HttpListenerResponse response)
        {
            _response = response;
        }

        public IDictionary<string, string[]> Headers { get; } = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        public IOwinContext Context { get; set; }
        public bool HeadersSent { get; private set; }

        public void OnSendingHeaders(Action<object> callback, object state)
        {
            _onSendingHeaders.Add(new KeyValuePair<Action<object>, object>(callback, state));
        }

        public void SendHeaders()
        {
            if (HeadersSent) return;
            for (var i = _onSendingHeaders.Count - 1; i >= 0; i--)
                _onSendingHeaders[i].Key(_onSendingHeaders[i].Value);
            HeadersSent = true;
            _response.StatusCode = Context.Response.StatusCode;
            if (Context.Response.ReasonPhrase != null)
                _response.StatusDescription = Context.Response.ReasonPhrase;
            foreach (var header in Headers)
            {
                if (string.Equals(header.Key, "Content-Length", StringComparison.OrdinalIgnoreCase))
                    _response.ContentLength64 = long.Parse(header.Value[0]);
                else
                    foreach (var value in header.Value)
                        _response.Headers.Add(header.Key, value);
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            SendHeaders();
            _response.OutputStream.Write(buffer, offset, count);
        }

        public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            SendHeaders();
            return _response.OutputStream.WriteAsync(buffer, offset, count, cancellationToken);
        }

        public override void Flush()
        {
            SendHeaders();
            _response.OutputStream.Flush();
        }

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
