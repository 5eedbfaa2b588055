/*
 * Registers controller methods by their Route attributes and drives the route table with fake
 * requests: a match builds a new controller, hands it context, method and metadata, and runs the
 * method only on Load.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.Routing;
using Fentevan.Web.Routing;
using Fentevan.Web.Routing.Metadata;
using Xunit;

namespace Fentevan.Web.Tests
{
    /// <summary>
    /// This class-level RequiresSession is expected in a route's metadata after the method's own
    /// RequiresLogin.
    /// </summary>
    [RequiresSession(true)]
    public class ItemController : IController, IHttpHandler
    {
        public HttpContextBase Context { get; set; }
        public RouteInfo RouteInfo { get; set; }
        public event Action Load;
        public string Shown;

        public bool IsReusable => false;

        public IHttpHandler GetHandler() => this;

        /// <summary>
        /// Raising Load is what makes the router call the routed method with values taken from the
        /// URL.
        /// </summary>
        public void ProcessRequest(HttpContext context) => Load();

        [Route("items/{id}")]
        public void Show(int id) { }

        [Route("items/{id}/{key}/{name}")]
        [RequiresLogin]
        public void Edit(int id, Guid key, string name) => Shown = $"{id} {key} {name}";

        [Route("items-from-nothing")]
        public void Nothing() { }

        public void NotRouted() { }
    }

    public class RoutingTests
    {
        /// <summary>
        /// A request to an app-relative path, as the route table reads one.
        /// </summary>
        private class RequestTo : HttpContextBase
        {
            private readonly HttpRequestBase PathRequest;

            /// <summary>
            /// The route table matches on AppRelativeCurrentExecutionFilePath plus PathInfo, so
            /// these two members are all a request needs here.
            /// </summary>
            public RequestTo(string path)
            {
                PathRequest = new AppRelativeRequest(path);
            }

            public override HttpRequestBase Request => PathRequest;

            private class AppRelativeRequest : HttpRequestBase
            {
                public AppRelativeRequest(string path)
                {
                    AppRelativeCurrentExecutionFilePath = path;
                }

                public override string AppRelativeCurrentExecutionFilePath { get; }
                public override string PathInfo => "";
            }
        }

        /// <summary>
        /// Asks the global route table for the matching route and lets its handler build the
        /// IHttpHandler, which for these routes is the controller itself.
        /// </summary>
        private static IHttpHandler Handle(HttpContextBase context)
        {
            var routeData = RouteTable.Routes.GetRouteData(context);
            return routeData.RouteHandler.GetHttpHandler(new RequestContext(context, routeData));
        }

        [Fact]
        public void ARoutedRequestRunsTheMethodOnANewControllerWhenItLoads()
        {
            var method = typeof(ItemController).GetMethod("Edit");
            var made = 0;
            // The counter shows that a single handled request calls the factory exactly once.
            new RouteRegistrar().RegisterRoute(() => { made++; return new ItemController(); }, method);
            var key = Guid.NewGuid();
            var context = new RequestTo($"~/items/5/{key}/box");

            var controller = (ItemController)Handle(context);

            Assert.Equal(1, made);
            Assert.Same(context, controller.Context);
            Assert.Same(method, controller.RouteInfo.MethodInfo);
            Assert.Equal("items/{id}/{key}/{name}", controller.RouteInfo.RouteMetadata.Path);
            var metadata = controller.RouteInfo.Metadata.Select(a => a.GetType()).ToList();
            Assert.True(metadata.IndexOf(typeof(RequiresLoginAttribute)) < metadata.IndexOf(typeof(RequiresSessionAttribute)));
            // Shown stays null until the controller loads, so building the handler does not run
            // Edit.
            Assert.Null(controller.Shown);

            // ProcessRequest ignores its context and only raises Load, so null is enough here.
            controller.ProcessRequest(null);

            Assert.Equal($"5 {key} box", controller.Shown);
        }

        [Fact]
        public void RegisteringFailsWithoutARouteAndHandlingFailsWithoutAController()
        {
            var registrar = new RouteRegistrar();

            // NotRouted has no Route attribute and is refused at registration, while a factory
            // that returns null is only caught when a request is handled.
            Assert.Throws<ArgumentOutOfRangeException>(() => registrar.RegisterRoute(() => new ItemController(), typeof(ItemController).GetMethod("NotRouted")));

            registrar.RegisterRoute<ItemController>(() => null, typeof(ItemController).GetMethod("Nothing"));
            var error = Assert.Throws<Exception>(() => Handle(new RequestTo("~/items-from-nothing")));
            Assert.Contains("did not return an object", error.Message);
        }

        [Fact]
        public void RouteBuildsTheLinkOfARegisteredMethod()
        {
            // Url.Route reads this shared registrar, so it is replaced before Show is registered.
            RouteRegistrar.Instance = new RouteRegistrar();
            RouteRegistrar.Instance.RegisterRoute(() => new ItemController(), typeof(ItemController).GetMethod("Show"));
            var id = 5;

            // The captured local id is evaluated to 5 and fills {id}, giving /items/5.
            Assert.Equal("/items/5", Url.Route<ItemController>(c => c.Show(id)).ToString());
        }

        [Fact]
        public void RouteRejectsNoRegistrarUnregisteredMethodsAndBodiesThatAreNoCall()
        {
            RouteRegistrar.Instance = null;
            // With no registrar Url.Route is unsupported; with an empty one Show is unknown, and a
            // lambda that only returns 1 names no method.
            Assert.Throws<NotSupportedException>(() => Url.Route<ItemController>(c => c.Show(1)));

            RouteRegistrar.Instance = new RouteRegistrar();
            Assert.Throws<ArgumentOutOfRangeException>(() => Url.Route<ItemController>(c => c.Show(1)));
            Assert.Throws<ArgumentOutOfRangeException>(() => RouteRegistrar.Instance.DetermineRoute((Expression<Func<int>>)(() => 1)));

            RouteRegistrar.Instance.RegisterRoute(() => new ItemController(), typeof(ItemController).GetMethod("Edit"));
            // Even once registered, Edit is rejected when called with Guid.Empty and a null name.
            Assert.Throws<ArgumentOutOfRangeException>(() => Url.Route<ItemController>(c => c.Edit(1, Guid.Empty, null)));
        }
    }
}
