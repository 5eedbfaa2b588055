/*
 * Exposes OrderService through a VirtualServiceProvider rooted at /svc/ and checks the chosen
 * methods, client method names, argument and name checks, and the ASMX text its path provider
 * serves, both alone and registered over a hosted site's own provider.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.Hosting;
using Fentevan.Web.VirtualServices;
using Fentevan.Web.VirtualServices.Generators;
using Xunit;

namespace Fentevan.Web.Tests
{
    /// <summary>
    /// Only Count and Touch are public, static and marked; each of the other three misses one of
    /// these conditions and must be left out.
    /// </summary>
    public class OrderService
    {
        [Service]
        public static int Count(int customer) => customer * 2;

        [Service]
        public static void Touch(string name) { }

        public static int Unmarked() => 0;

        [Service]
        public int NotStatic() => 0;

        [Service]
        internal static int NotPublic() => 0;
    }

    public class VirtualServiceTests
    {
        /// <summary>
        /// A fresh provider on each call keeps tests from sharing services.
        /// </summary>
        private static VirtualServiceProvider Orders()
        {
            var provider = new VirtualServiceProvider("/svc/", new AsmxVirtualServiceGenerator());
            provider.Add<OrderService>();
            return provider;
        }

        [Fact]
        public void AddExposesPublicStaticServiceMethodsUnderTheTypeName()
        {
            var service = Assert.Single(Orders().Services);

            Assert.Equal("OrderService", service.Name);
            // Sorted, because reflection does not promise an order of methods.
            Assert.Equal(new[] { "Count", "Touch" }, service.Methods.Select(m => m.Info.Name).OrderBy(n => n));
        }

        [Fact]
        public void GetClientMethodNamesAddedMethodsOnly()
        {
            var provider = Orders();

            // The client name is the service name, a dot and the method name; a method that was
            // never added is not found.
            Assert.Equal("OrderService.Count", provider.GetClientMethod((Expression<Func<int>>)(() => OrderService.Count(1))));
            Assert.Throws<KeyNotFoundException>(() => provider.GetClientMethod((Expression<Func<int>>)(() => OrderService.Unmarked())));
        }

        [Fact]
        public void ProviderRejectsMissingArgumentsAndNamesThatDifferOnlyInCase()
        {
            var generator = new AsmxVirtualServiceGenerator();
            // A blank root counts as missing.
            Assert.Throws<ArgumentNullException>(() => new VirtualServiceProvider(" ", generator));
            Assert.Throws<ArgumentNullException>(() => new VirtualServiceProvider("/svc/", null));

            var provider = Orders();
            Assert.Throws<ArgumentNullException>(() => provider.Add(null));
            Assert.Throws<ArgumentNullException>(() => provider.Add(new VirtualService(null, new VirtualServiceMethod[0])));
            // ORDERSERVICE differs from the added OrderService only in case, so it is refused as a
            // duplicate.
            Assert.Throws<ArgumentException>(() => provider.Add(new VirtualService("ORDERSERVICE", new VirtualServiceMethod[0])));
        }

        [Fact]
        public void PathProviderServesTheGeneratedServiceInAnyCasing()
        {
            var paths = Orders().PathProvider;

            // Lookups ignore case in both the root and the file name; a missing service gives
            // false and a null file.
            Assert.True(paths.FileExists("/SVC/orderservice.ASMX"));
            Assert.False(paths.FileExists("/svc/Missing.asmx"));
            Assert.Null(paths.GetFile("/svc/Missing.asmx"));
            string text;
            using (var reader = new StreamReader(paths.GetFile("/svc/ORDERSERVICE.asmx").Open()))
            {
                // Line endings are normalized so the expected text holds under either line-ending
                // convention.
                text = reader.ReadToEnd().Replace("\r\n", "\n");
            }

            Assert.StartsWith("<%@ WebService Language=\"C#\" Class=\"OrderService\" %>\n", text);
            Assert.Contains("[System.Web.Services.WebServiceAttribute()]\n[System.Web.Script.Services.ScriptServiceAttribute()]\npublic class OrderService {", text);
            // Each wrapper method keeps the signature and forwards its arguments to the fully
            // qualified static method, returning its value unless the method is void.
            Assert.Contains("[System.Web.Services.WebMethodAttribute()]\n    [System.Web.Script.Services.ScriptMethodAttribute()]\n    public int Count(int customer) {\n        return Fentevan.Web.Tests.OrderService.Count(customer);\n    }", text);
            Assert.Contains("public void Touch(string name) {\n        Fentevan.Web.Tests.OrderService.Touch(name);\n    }", text);
        }

        [Fact]
        public void RegisteredPathProviderHandsOtherPathsToTheProviderBelow()
        {
            var answers = HostedSite.Run(() =>
            {
                // The provider below maps paths through the current request, as during a site's request.
                HttpContext.Current = new HttpContext(new SimpleWorkerRequest("Default.aspx", "", TextWriter.Null));
                // Registering puts this provider over the site's own, so readme.txt, which it does
                // not serve, comes from the file on disk.
                HostingEnvironment.RegisterVirtualPathProvider(Orders().PathProvider);
                var paths = HostingEnvironment.VirtualPathProvider;
                using (var reader = new StreamReader(paths.GetFile("/svc/readme.txt").Open()))
                {
                    // Results come back as strings because Run must carry a serializable value out
                    // of the site's application domain.
                    return new[] { paths.FileExists("/svc/OrderService.asmx").ToString(), paths.FileExists("/svc/readme.txt").ToString(), reader.ReadToEnd() };
                }
            });

            Assert.Equal(new[] { "True", "True", "on disk" }, answers);
        }
    }
}
