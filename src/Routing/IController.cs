/*
 * Routed controller: takes context and route data, raises Load, returns an HTTP handler.
 */
using System;
using System.Web;

namespace Fentevan.Web.Routing
{
    public interface IController
    {
        HttpContextBase Context { get; set; }
        RouteInfo RouteInfo { get; set; }
        event Action Load;
        IHttpHandler GetHandler();
    }
}
