// Stand-in for the SignalR 2 server's hub endpoint at /signalr: negotiate, connect, start, poll,
// send, abort and ping over the long-polling transport; other transports are refused.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR;
using Microsoft.AspNet.SignalR.Infrastructure;
using Microsoft.Owin;
using Newtonsoft.Json.Linq;

namespace Microsoft.AspNet.SignalR.Infrastructure
{
    internal class HubDispatcherMiddleware : OwinMiddleware
    {
        private static readonly PathString Root = new PathString("/signalr");
        /// <summary>
        /// Polls return after at most 10 seconds, unlike SignalR, which holds a long poll for up to
        /// its ConnectionTimeout, 110 seconds by default, the value this stub still reports from
        /// negotiate.
        /// </summary>
        private static readonly TimeSpan PollTimeout = TimeSpan.FromSeconds(10);
        private static readonly ConcurrentDictionary<string, Type> HubTypes = new ConcurrentDictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        public HubDispatcherMiddleware(OwinMiddleware next) : base(next) { }

        public override async Task Invoke(IOwinContext context)
        {
            PathString command;
            if (!context.Request.Path.StartsWithSegments(Root, out command))
            {
                await Next.Invoke(context);
                return;
            }
            var query = context.Request.Query;
            var hubs = JArray.Parse(query["connectionData"] ?? "[]")
                .Select(h => FindHub((string)((JObject)h).GetValue("name", StringComparison.OrdinalIgnoreCase))).ToList();
            if (hubs.Contains(null))
            {
                await WriteAsync(context, 400, "Unknown hub");
                return;
            }
            if (!hubs.All(h => Authorized(h, context)))
            {
                await WriteAsync(context, 401, "Unauthorized");
                return;
            }
            if (command.Value != "/negotiate" && command.Value != "/ping" && query["transport"] != "longPolling")
            {
                await WriteAsync(context, 400, "Only the longPolling transport is supported");
                return;
            }
            var connectionId = query["connectionToken"];
            switch (command.Value)
            {
                case "/negotiate":
                    // The connection token is the connection id itself, unlike SignalR, which
                    // sends a protected token built from the id and the user and checks it on
                    // every later request.
                    var id = Guid.NewGuid().ToString("D");
                    await WriteAsync(context, 200, new JObject
                    {
                        ["Url"] = context.Request.PathBase.Add(Root).Value,
                        ["ConnectionToken"] = id,
                        ["ConnectionId"] = id,
                        ["KeepAliveTimeout"] = 20.0,
                        ["DisconnectTimeout"] = 30.0,
                        ["ConnectionTimeout"] = 110.0,
                        ["TryWebSockets"] = false,
                        ["ProtocolVersion"] = query["clientProtocol"] ?? "1.5",
                        ["TransportConnectTimeout"] = 5.0,
                        ["LongPollDelay"] = 0.0
                    });
                    return;
                case "/connect":
                    Connections.Connect(connectionId);
                    await WriteAsync(context, 200, new JObject { ["C"] = "d-0", ["S"] = 1, ["M"] = new JArray() });
                    return;
                case "/start":
                    await WriteAsync(context, 200, new JObject { ["Response"] = "started" });
                    return;
                case "/ping":
                    await WriteAsync(context, 200, new JObject { ["Response"] = "pong" });
                    return;
                case "/abort":
                    Connections.Abort(connectionId);
                    return;
            }
            var connection = Connections.Find(connectionId);
            if (connection == null)
                await WriteAsync(context, 400, "Unknown connection");
            else if (command.Value == "/poll")
                await WriteAsync(context, 200, await connection.ReceiveAsync(PollTimeout));
            else if (command.Value == "/send")
                await WriteAsync(context, 200, await InvokeHubAsync(context, connection, JObject.Parse((await context.Request.ReadFormAsync())["data"])));
            else
                await WriteAsync(context, 404, "Unknown command");
        }

        private static async Task<JObject> InvokeHubAsync(IOwinContext context, Connection connection, JObject data)
        {
            var result = new JObject { ["I"] = data["I"] };
            var hubType = FindHub((string)data["H"]);
            var methodName = (string)data["M"];
            var args = (JArray)data["A"] ?? new JArray();
            var method = hubType?.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => !m.IsSpecialName && m.DeclaringType != typeof(Hub) && m.DeclaringType != typeof(object)
                    && string.Equals(m.Name, methodName, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == args.Count);
            if (method == null || !Authorized(hubType, context))
            {
                result["E"] = $"'{methodName}' method could not be resolved on hub '{data["H"]}'.";
                return result;
            }
            try
            {
                var hub = (Hub)GlobalHost.DependencyResolver.Resolve(hubType);
                hub.Context = new HubCallerContext(connection.Id);
                hub.Groups = new Connections();
                hub.Clients = new HubCallerConnectionContext(hubType.Name);
                var parameters = method.GetParameters();
                var returned = method.Invoke(hub, args.Select((a, i) => a.ToObject(parameters[i].ParameterType)).ToArray());
                var task = returned as Task;
                if (task != null)
                {
                    await task;
                    var resultProperty = task.GetType().GetProperty("Result");
                    returned = method.ReturnType.IsGenericType ? resultProperty.GetValue(task) : null;
                }
                if (returned != null)
                    result["R"] = JToken.FromObject(returned);
            }
            catch (Exception exception)
            {
                // Every exception's message goes back to the client, unlike SignalR, which by
                // default sends only a generic error unless detailed errors are enabled or the
                // exception is a HubException.
                result["E"] = (exception is TargetInvocationException ? exception.InnerException : exception).Message;
            }
            return result;
        }

        private static bool Authorized(Type hubType, IOwinContext context)
        {
            // Only the hub class is checked, so an Authorize on a hub method is ignored here,
            // while SignalR also checks it before that method runs.
            return !hubType.IsDefined(typeof(AuthorizeAttribute), true) || context.Request.User?.Identity?.IsAuthenticated == true;
        }

        /// <summary>
        /// Finds a hub class by name, without regard to case, in the assemblies that use hubs.
        /// </summary>
        private static Type FindHub(string name)
        {
            Type hubType;
            if (name == null)
                return null;
            if (HubTypes.TryGetValue(name, out hubType))
                return hubType;
            var hubAssembly = typeof(Hub).Assembly.GetName().Name;
            hubType = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == typeof(Hub).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == hubAssembly))
                .SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => typeof(Hub).IsAssignableFrom(t) && !t.IsAbstract && string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
            return hubType == null ? null : HubTypes.GetOrAdd(name, hubType);
        }

        private static Task WriteAsync(IOwinContext context, int statusCode, object body)
        {
            context.Response.StatusCode = statusCode;
            context.Response.ContentType = body is JToken ? "application/json; charset=UTF-8" : "text/plain; charset=UTF-8";
            return context.Response.WriteAsync(body is JToken json ? json.ToString(Newtonsoft.Json.Formatting.None) : body.ToString());
        }
    }
}

namespace Owin
{
    public static class OwinExtensions
    {
        public static IAppBuilder MapSignalR(this IAppBuilder app)
        {
            return app.Use(typeof(HubDispatcherMiddleware));
        }
    }
}
