/*
 * Checks Url building, query encoding, reading the current request, and HttpModuleBase's use of
 * the current request and response; each test that sets HttpContext.Current clears it again.
 */
using System;
using System.IO;
using System.Web;
using Xunit;

// Tests set shared state that the library reads: HttpContext.Current, RouteRegistrar.Instance and
// the route table.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fentevan.Web.Tests
{
    public class UrlTests
    {
        [Fact]
        public void WithQueryJoinsEncodedPairs()
        {
            // Values are URL-encoded: the space becomes + and the & becomes %26, so it cannot
            // split the pair.
            var url = new Url("/search").WithQuery("q", "a b&c").WithQuery("page", "2");

            Assert.Equal("/search?q=a+b%26c&page=2", url.ToString());
            // The return URL is encoded as a single value, with lowercase hex escapes.
            Assert.Equal("/login?ReturnUrl=%2fitems%3fid%3d5", new Url("/login").WithReturnUrl(new Url("/items?id=5")).ToString());
        }

        [Fact]
        public void CurrentAndFullUrlReadTheCurrentRequest()
        {
            // The HttpRequest's query argument repeats the URL's query; Url.Current gives the path
            // and query, and FullUrl adds scheme, host and port.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://example.com:8080/items/5?x=1", "x=1"), new HttpResponse(TextWriter.Null));
            try
            {
                Assert.Equal("/items/5?x=1", Url.Current.ToString());
                Assert.Equal("http://example.com:8080/items/5?x=1", Url.Current.FullUrl());
            }
            finally
            {
                // Cleared in finally so that a leftover context cannot leak into the next test
                // that reads this shared state.
                HttpContext.Current = null;
            }
        }

        [Fact]
        public void EmptyValuesAreRejected()
        {
            Assert.Throws<ArgumentNullException>(() => new Url(null));
            Assert.Throws<ArgumentNullException>(() => new Url(" "));
        }
    }

    public class HttpModuleBaseTests
    {
        private class MarkModule : HttpModuleBase
        {
            public override void Init(HttpApplication application)
            {
                application.BeginRequest += (sender, args) => Mark();
            }

            public void Mark() => Response.Write("marked " + Request.Path);
        }

        [Fact]
        public void ModuleUsesTheCurrentRequestAndResponse()
        {
            var output = new StringWriter();
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/items/5", ""), new HttpResponse(output));
            try
            {
                // Mark is called directly rather than through BeginRequest, and reads Request and
                // Response from HttpContext.Current.
                new MarkModule().Mark();
                // Flush pushes the buffered response into the StringWriter before the context is
                // cleared.
                HttpContext.Current.Response.Flush();
            }
            finally
            {
                HttpContext.Current = null;
            }

            Assert.Equal("marked /items/5", output.ToString());
        }
    }
}
