/*
 * Base for HTTP modules; subclasses supply Init, and Server, Request and Response read
 * HttpContext.Current on each access, so they need an active request.
 */
using System.Web;

namespace Fentevan.Web
{
    public abstract class HttpModuleBase : IHttpModule
    {
        public abstract void Init(HttpApplication application);

        public HttpServerUtility Server => HttpContext.Current.Server;

        public HttpRequest Request => HttpContext.Current.Request;

        public HttpResponse Response => HttpContext.Current.Response;

        public virtual void Dispose()
        {
        }
    }
}
