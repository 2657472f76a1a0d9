/*
 * Creates Web API controllers. It injects the shared adapter into DaldarenController and hands
 * every other controller type to the framework's default activator.
 */
using System.Net.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Dispatcher;

namespace PelriDex
{
    class ControllerActivator : IHttpControllerActivator
    {
        private readonly IRanComAdapter _ranCom;

        public ControllerActivator(IRanComAdapter ranCom)
        {
            _ranCom = ranCom;
        }

        public IHttpController Create(HttpRequestMessage request, HttpControllerDescriptor controllerDescriptor, System.Type controllerType)
        {
            // This is an exact type match, so a subclass of DaldarenController falls through to
            // the default activator.
            if (controllerType == typeof(DaldarenController))
                return new DaldarenController(_ranCom);
                
            return new DefaultHttpControllerActivator().Create(request, controllerDescriptor, controllerType);
        }
    }
}
