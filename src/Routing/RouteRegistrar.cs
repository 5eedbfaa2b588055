/*
 * Maps controller methods marked with RouteAttribute to ASP.NET routes, and builds URLs back from
 * lambda calls to those methods. Registration reads the attribute's path and compiles a delegate
 * that converts route values into the method's arguments. It wraps that delegate in a RouteHandler
 * added to the global route table and records the method-to-route pair. DetermineRoute later finds
 * that pair from a lambda's method call, compiles the call's argument expressions into route
 * values and asks the route for its virtual path. A method must therefore be registered before any
 * URL to it is built.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Web;
using System.Web.Routing;

namespace Fentevan.Web.Routing {
    public class RouteRegistrar {
        
        /// <summary>
        /// Filled by RegisterRoute and read by GetRouteByMethod. Registering one method twice
        /// throws from Add, after AddRoute has already run for that route.
        /// </summary>
        private readonly IDictionary<MethodInfo, Route> MethodRouteMap = new Dictionary<MethodInfo, Route>();
        
        public static RouteRegistrar Instance { get; set; }
        
        public RouteRegistrar () {}
        
        /// <summary>
        /// For c =&gt; c.Show(5) on a route "items/{id}" whose parameter is named id, the values
        /// become {id: 5} and the result is "/items/5". The slash is prepended because the virtual
        /// path comes back without one.
        /// </summary>
        public virtual Url DetermineRoute (LambdaExpression routeExpr) {
            if (routeExpr.Body == null) {
                throw new ArgumentNullException("routeExpr", "Url expression routing expects a MethodCallExpression. The lambda's body is null.");
            }
            if (!(routeExpr.Body is MethodCallExpression)) {
                throw new ArgumentOutOfRangeException("routeExpr", String.Format("Url expression routing expects a MethodCallExpression. {0} is a {1}.", routeExpr, routeExpr.Body.GetType()));
            }
            var callExpr = (MethodCallExpression)routeExpr.Body;
            var method = callExpr.Method;
            var route = GetRouteByMethod(method);
            var routeParamsFactory = GetRouteParamsFunc(callExpr.Method.GetParameters(), callExpr.Arguments);
            var virtualPathData = route.GetVirtualPath(GetRequestContext(), routeParamsFactory());
            if (virtualPathData == null) {
                throw new ArgumentOutOfRangeException("routeExpr", String.Format("Url expression routing expects a value for each segment of the route {0}. {1} leaves one null or empty.", route.Url, routeExpr));
            }
            return new Url("/" + virtualPathData.VirtualPath);
        }
        
        protected virtual Route GetRouteByMethod (MethodInfo method) {
            if (!MethodRouteMap.ContainsKey(method)) {
                throw new ArgumentOutOfRangeException("method", String.Format("Url expression routing expects a call to a method marked with a RouteAttribute. {0} is not marked, or its controller is not registered.", method));
            }
            return MethodRouteMap[method];
        }

        /// <summary>
        /// Compiles new RouteValueDictionary { { name, (object)argument }, ... }, pairing each
        /// parameter name with the argument at the same position. The argument expressions are
        /// evaluated only when the factory is invoked, and a parameterless method yields null
        /// values.
        /// </summary>
        protected virtual Func<RouteValueDictionary> GetRouteParamsFunc (ParameterInfo[] paramInfos, ReadOnlyCollection<Expression> paramExprs) {
            if (paramInfos.Length == 0) { 
                return () => null;
            }
            var paramList = new ElementInit[paramInfos.Length];
            for (int pi = 0; pi < paramInfos.Length; pi++) {
                var key = Expression.Constant(paramInfos[pi].Name);
                var value = Expression.Convert(paramExprs[pi], typeof(object));
                paramList[pi] = Expression.ElementInit(RouteParamsAddInfo, key, value);
            }
            var init = Expression.New(typeof(RouteValueDictionary));
            var listInit = Expression.ListInit(init, paramList);
            var factory = Expression.Lambda<Func<RouteValueDictionary>>(listInit);
            return factory.Compile();
        }

        /// <summary>
        /// Every call gets the same shared context, built over a bare HttpContextBase subclass and
        /// empty RouteData. URL building therefore ignores the current request unless a subclass
        /// overrides this.
        /// </summary>
        protected virtual RequestContext GetRequestContext () {
            return NullRequestContext;
        }
        
        private static readonly RequestContext NullRequestContext = new RequestContext(new HttpContextNull(), new RouteData());
        
        public virtual void RegisterRoute<TController> (Func<TController> factory, MethodInfo method) where TController : class, IController {
            var route = GetRoute(method, factory);
            AddRoute(route);
            MethodRouteMap.Add(method, route);
        }
        
        protected virtual Route GetRoute<TController> (MethodInfo method, Func<TController> factory) where TController : class, IController {
            // Only a RouteAttribute declared directly on the method counts, and the first one
            // found supplies the path.
            var routeAttr = method.GetCustomAttributes(typeof(RouteAttribute), false).Cast<RouteAttribute>().FirstOrDefault();
            if (routeAttr == null) {
                throw new ArgumentOutOfRangeException("method", String.Format("Method {0} must be marked with a RouteAttribute.", method));
            }
            var callAction = GetCallAction<TController>(method);
            // RouteInfo receives all attributes of the method and of its declaring type, inherited
            // ones included.
            var attrs = method.GetCustomAttributes(true).Concat(method.DeclaringType.GetCustomAttributes(true)).Cast<Attribute>();
            var info = new RouteInfo(method, routeAttr, attrs);
            return new Route(routeAttr.Path, GetRouteHandler(factory, callAction, info));
        }
        
        /// <summary>
        /// Compiles (controller, data) =&gt; controller.Method(Convert((String)data["p1"]), ...).
        /// Each argument is read by parameter name, and the stored value is cast to String before
        /// it is converted to the parameter type.
        /// </summary>
        protected virtual Action<TController, RouteValueDictionary> GetCallAction<TController> (MethodInfo method) {
            var controller = Expression.Parameter(typeof(TController), "controller");
            var routeParams = Expression.Parameter(typeof(RouteValueDictionary), "data");
            var methodParams = from paramInfo in method.GetParameters()
                               let key = Expression.Constant(paramInfo.Name)
                               let valIndexer = Expression.Call(routeParams, RouteParamsIndexer, key)
                               let valAsString = Expression.Convert(valIndexer, typeof(String))
                               select GetConvertParamExpr(valAsString, paramInfo.ParameterType);
            var call = Expression.Call(controller, method, methodParams);
            var lambda = Expression.Lambda<Action<TController, RouteValueDictionary>>(call, controller, routeParams);
            return lambda.Compile();
        }
        
        private static readonly MethodInfo RouteParamsAddInfo = typeof(RouteValueDictionary).GetMethod("Add", new[] { typeof(String), typeof(Object) });
        
        /// <summary>
        /// A Guid parameter is built with new Guid(string), and a String passes through unchanged.
        /// Anything else goes through Convert.ChangeType and a cast, so "42" for an int parameter
        /// becomes 42.
        /// </summary>
        protected virtual Expression GetConvertParamExpr (Expression paramExpr, Type targetType) {
            if (targetType == typeof(Guid)) {
                return Expression.New(GuidConstructorInfo, paramExpr);
            } else if (targetType == typeof(String)) {
                return paramExpr;
            } else {
                var convert = Expression.Call(ConvertInfo, paramExpr, Expression.Constant(targetType));
                return Expression.Convert(convert, targetType);
            }
        }
        
        private static readonly ConstructorInfo GuidConstructorInfo = typeof(Guid).GetConstructor(new [] { typeof(String) });
        private static readonly MethodInfo ConvertInfo = typeof(Convert).GetMethod("ChangeType", new[] { typeof(object), typeof(Type) });
        private static readonly MethodInfo RouteParamsIndexer = typeof(RouteValueDictionary).GetProperty("Item").GetGetMethod();

        protected virtual IRouteHandler GetRouteHandler<TController> (Func<TController> factory, Action<TController, RouteValueDictionary> callAction, RouteInfo info) where TController : class, IController {
            return new RouteHandler<TController>(factory, callAction, info);
        }
        
        protected virtual void AddRoute (Route route) {
            RouteTable.Routes.Add(route);
        }
        
        private class HttpContextNull : HttpContextBase {}
    }
}
