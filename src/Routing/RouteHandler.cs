/*
 * Per-request route handler that creates a controller from the factory and gives it the route's
 * metadata and the request's HTTP context. It hooks the controller's Load event to the compiled
 * call of the routed method, then returns the controller's HTTP handler.
 */
using System;
using System.Web;
using System.Web.Routing;

namespace Fentevan.Web.Routing {
    
    internal class RouteHandler<TController> : IRouteHandler where TController : class, IController {
        
        private readonly Func<TController> Factory;
        private readonly Action<TController, RouteValueDictionary> Handler;
        private readonly RouteInfo RouteInfo;

        public RouteHandler (Func<TController> factory, Action<TController, RouteValueDictionary> handler, RouteInfo info) {
            Factory = factory;
            Handler = handler;
            RouteInfo = info;
        }

        public IHttpHandler GetHttpHandler (RequestContext requestContext) {
            var controller = Factory();
            if (controller == null) {
                throw new Exception(String.Format("Controller factory for {0} did not return an object.", typeof(TController)));
            }
            controller.RouteInfo = RouteInfo;
            controller.Context = requestContext.HttpContext;
            // The routed method runs only when the controller raises Load, and it receives this
            // request's route values.
            controller.Load += () => Handler(controller, requestContext.RouteData.Values);
            return controller.GetHandler();
        }
    }
}
