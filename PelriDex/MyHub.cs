/*
 * Broadcasts each sent name and message to every connected client's addMessage handler.
 */
using Microsoft.AspNet.SignalR;

namespace PelriDex {
    public class MyHub : Hub {
        public void Send(string name, string message) {
            this.Clients.All.addMessage(name, message);
        }
    }
}
