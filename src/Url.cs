/*
 * Immutable wrapper around a non-empty URL string. Instances come from the constructor, from route
 * expressions resolved by the shared RouteRegistrar, or from the current request's raw URL.
 * WithQuery and WithReturnUrl return new instances and leave this one unchanged. Current, Redirect
 * and FullUrl read HttpContext.Current, so they work only during a request.
 */
using System;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using Fentevan.Base;
using Fentevan.Web.Routing;

namespace Fentevan.Web
{
    public sealed class Url
    {
        /* INVARIANTS *****************************************************************************/

        [ContractInvariantMethod]
        private void ObjectInvariant()
        {
            Contract.Invariant(Value != null);
        }

        /* DATA ***********************************************************************************/

        private readonly string Value;

        /* STATIC CONSTRUCTION ********************************************************************/

        public Url(string value)
        {
            // Values that IsContent rejects throw here, which is what keeps the Value != null
            // invariant true.
            if (!value.IsContent()) throw new ArgumentNullException(nameof(value));

            this.Value = value;
        }

        /* ROUTES *********************************************************************************/

        public static Url Route<TController>(Expression<Action<TController>> routeExpr)
        {
            // Route building relies on one shared registrar; when Instance is unset this throws
            // rather than returning null.
            if (RouteRegistrar.Instance == null)
            {
                throw new NotSupportedException("Url.Route is only supported when RouteRegistrar is running in single-instance mode. Set RouteRegistrar.Instance to an object of type RouteRegistrar.");
            }

            return RouteRegistrar.Instance.DetermineRoute(routeExpr);
        }

        /* AMBIENT ROUTE **************************************************************************/

        public static Url Current =>
            new Url(HttpContext.Current.Request.RawUrl);

        /* OVERRIDES ******************************************************************************/

        public override string ToString()
        {
            Contract.Ensures(Contract.Result<string>() != null);
            return this.Value;
        }

        /* REDIRECTION ****************************************************************************/

        public void Redirect()
        {
            HttpContext.Current.Response.Redirect(ToString());
        }

        /* UTILITY ********************************************************************************/

        public String FullUrl()
        {
            return HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority) + Value;
        }

        /* ADDITIONS ******************************************************************************/

        public Url WithQuery(String key, String value) =>
            new Url($"{Value}{(Value.Contains('?') ? '&' : '?')}{HttpUtility.UrlEncode(key)}={HttpUtility.UrlEncode(value)}");

        /// <summary>
        /// Appends ReturnUrl through WithQuery: /login with a target of /home gives
        /// /login?ReturnUrl=%2fhome, and a URL that already has a ? gets &amp; instead.
        /// </summary>
        public Url WithReturnUrl(Url url) =>
            WithQuery("ReturnUrl", url.ToString());

        public Url WithReturnUrl(String url) =>
            WithQuery("ReturnUrl", url);
    }
}
