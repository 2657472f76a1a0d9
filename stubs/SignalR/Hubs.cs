// Stand-in for the SignalR 2 server: hubs, their callers' context, groups, hub contexts for
// server-side sends, and the dependency resolver that makes hub instances.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR.Hubs;
using Microsoft.AspNet.SignalR.Infrastructure;
using Newtonsoft.Json.Linq;

namespace Microsoft.AspNet.SignalR
{
    /// <summary>
    /// Has none of SignalR's Users, Roles or RequireOutgoing settings, so any use only means the
    /// caller must be authenticated.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true)]
    public class AuthorizeAttribute : Attribute
    {
    }

    /// <summary>
    /// Unlike SignalR's Hub, it is not IDisposable and has no OnConnected, OnReconnected or
    /// OnDisconnected to override.
    /// </summary>
    public abstract class Hub
    {
        public HubCallerConnectionContext Clients { get; internal set; }
        public HubCallerContext Context { get; internal set; }
        public IGroupManager Groups { get; internal set; }
    }

    /// <summary>
    /// Adds nothing, so Clients stays untyped here, while in SignalR Hub&lt;T&gt; gives Clients
    /// whose members are of type T.
    /// </summary>
    public abstract class Hub<T> : Hub where T : class
    {
    }

    public class HubCallerContext
    {
        internal HubCallerContext(string connectionId)
        {
            ConnectionId = connectionId;
        }

        public string ConnectionId { get; private set; }
    }

    public class HubCallerConnectionContext
    {
        internal HubCallerConnectionContext(string hubName)
        {
            // All reaches every open connection, whichever hubs it named when connecting, while
            // SignalR sends a hub's messages only to connections of that hub; SignalR's Caller,
            // Others and group members are absent from this context.
            All = new DynamicClientProxy(hubName, Connections.All);
        }

        public dynamic All { get; private set; }
    }

    public interface IGroupManager
    {
        Task Add(string connectionId, string groupName);
        Task Remove(string connectionId, string groupName);
    }

    public interface IHubContext<T>
    {
        IHubConnectionContext<T> Clients { get; }
    }

    public class DefaultDependencyResolver
    {
        private readonly ConcurrentDictionary<Type, Func<object>> _factories = new ConcurrentDictionary<Type, Func<object>>();

        public void Register(Type serviceType, Func<object> activator)
        {
            _factories[serviceType] = activator;
        }

        internal object Resolve(Type serviceType)
        {
            Func<object> factory;
            return _factories.TryGetValue(serviceType, out factory) ? factory() : Activator.CreateInstance(serviceType);
        }
    }

    public static class GlobalHost
    {
        public static DefaultDependencyResolver DependencyResolver { get; } = new DefaultDependencyResolver();
        public static IConnectionManager ConnectionManager { get; } = new ConnectionManager();
    }
}

namespace Microsoft.AspNet.SignalR.Hubs
{
    public interface IHubConnectionContext<T>
    {
        T Group(string groupName, params string[] excludeConnectionIds);
    }
}

namespace Microsoft.AspNet.SignalR.Infrastructure
{
    public interface IConnectionManager
    {
        IHubContext<T> GetHubContext<THub, T>() where THub : Hub where T : class;
    }

    internal class ConnectionManager : IConnectionManager
    {
        public IHubContext<T> GetHubContext<THub, T>() where THub : Hub where T : class
        {
            return new HubContext<T>(typeof(THub).Name);
        }
    }

    internal class HubContext<T> : IHubContext<T>, IHubConnectionContext<T>
    {
        private readonly string _hubName;

        public HubContext(string hubName)
        {
            _hubName = hubName;
        }

        public IHubConnectionContext<T> Clients => this;

        public T Group(string groupName, params string[] excludeConnectionIds)
        {
            var targets = Connections.InGroup(groupName).Where(c => !excludeConnectionIds.Contains(c.Id));
            return (T)new TypedClientProxy(typeof(T), _hubName, targets).GetTransparentProxy();
        }
    }

    /// <summary>
    /// The open connections, each with the messages waiting for its next poll, and the groups.
    /// </summary>
    internal class Connections : IGroupManager
    {
        private static readonly ConcurrentDictionary<string, Connection> Open = new ConcurrentDictionary<string, Connection>();
        /// <summary>
        /// Group names are shared by all hubs here, whereas SignalR keeps each hub's groups apart,
        /// so two hubs using one group name reach the same members.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ConcurrentDictionary<string, bool>> Groups = new ConcurrentDictionary<string, ConcurrentDictionary<string, bool>>();

        public static IEnumerable<Connection> All => Open.Values;

        public static IEnumerable<Connection> InGroup(string groupName)
        {
            ConcurrentDictionary<string, bool> members;
            if (!Groups.TryGetValue(groupName, out members))
                return Enumerable.Empty<Connection>();
            return members.Keys.Select(Find).Where(c => c != null);
        }

        public static Connection Find(string connectionId)
        {
            Connection connection;
            return connectionId != null && Open.TryGetValue(connectionId, out connection) ? connection : null;
        }

        public static Connection Connect(string connectionId)
        {
            return Open.GetOrAdd(connectionId, id => new Connection(id));
        }

        public static void Abort(string connectionId)
        {
            Connection connection;
            if (Open.TryRemove(connectionId, out connection))
                connection.Close();
            foreach (var members in Groups.Values)
                members.TryRemove(connectionId, out _);
        }

        public Task Add(string connectionId, string groupName)
        {
            Groups.GetOrAdd(groupName, _ => new ConcurrentDictionary<string, bool>())[connectionId] = true;
            return Task.FromResult(0);
        }

        public Task Remove(string connectionId, string groupName)
        {
            ConcurrentDictionary<string, bool> members;
            if (Groups.TryGetValue(groupName, out members))
                members.TryRemove(connectionId, out _);
            return Task.FromResult(0);
        }

        public static void Invoke(IEnumerable<Connection> targets, string hubName, string method, object[] args)
        {
            var message = new JObject { ["H"] = hubName, ["M"] = method, ["A"] = new JArray(args.Select(a => a == null ? JValue.CreateNull() : JToken.FromObject(a))) };
            foreach (var connection in targets.ToList())
                connection.Send(message);
        }
    }

    internal class Connection
    {
        private readonly List<JToken> _messages = new List<JToken>();
        private TaskCompletionSource<bool> _arrived = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
        private long _cursor;

        public Connection(string id)
        {
            Id = id;
        }

        public string Id { get; private set; }

        public void Send(JToken message)
        {
            lock (_messages)
            {
                _messages.Add(message);
                _arrived.TrySetResult(true);
            }
        }

        /// <summary>
        /// Ends the poll that waits, if any.
        /// </summary>
        public void Close()
        {
            lock (_messages)
                _arrived.TrySetResult(true);
        }

        /// <summary>
        /// Waits up to timeout for messages, then takes all that have come, with the new cursor.
        /// </summary>
        public async Task<JObject> ReceiveAsync(TimeSpan timeout)
        {
            Task arrived;
            lock (_messages)
                arrived = _arrived.Task;
            await Task.WhenAny(arrived, Task.Delay(timeout));
            lock (_messages)
            {
                var result = new JObject { ["C"] = "d-" + (_cursor += _messages.Count), ["M"] = new JArray(_messages) };
                _messages.Clear();
                if (_arrived.Task.IsCompleted)
                    _arrived = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
                return result;
            }
        }
    }

    internal class DynamicClientProxy : DynamicObject
    {
        private readonly string _hubName;
        private readonly IEnumerable<Connection> _targets;

        public DynamicClientProxy(string hubName, IEnumerable<Connection> targets)
        {
            _hubName = hubName;
            _targets = targets;
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            Connections.Invoke(_targets, _hubName, binder.Name, args);
            result = Task.FromResult(0);
            return true;
        }
    }

    internal class TypedClientProxy : RealProxy
    {
        private readonly string _hubName;
        private readonly IEnumerable<Connection> _targets;

        public TypedClientProxy(Type clientType, string hubName, IEnumerable<Connection> targets) : base(clientType)
        {
            _hubName = hubName;
            _targets = targets;
        }

        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            Connections.Invoke(_targets, _hubName, call.MethodName, call.Args);
            var returnType = ((MethodInfo)call.MethodBase).ReturnType;
            return new ReturnMessage(returnType == typeof(void) ? null : Task.FromResult(0), null, 0, call.LogicalCallContext, call);
        }
    }
}
