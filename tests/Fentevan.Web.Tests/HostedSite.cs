using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Compilation;
using System.Web.Hosting;
using System.Web.UI;

namespace Fentevan.Web.Tests
{
    /// <summary>
    /// An ASP.NET application domain over Site/ in the test output, made by ApplicationHost as a
    /// site's host makes one, so pages and path providers run with the site's configuration and paths.
    /// Run passes a lambda without captures into it and brings back its serializable result.
    /// </summary>
    public sealed class HostedSite : MarshalByRefObject
    {
        private static readonly Lazy<HostedSite> Shared = new Lazy<HostedSite>(Create);

        public static T Run<T>(Func<T> action) => Shared.Value.Invoke(action);

        public T Invoke<T>(Func<T> action) => action();

        public override object InitializeLifetimeService() => null;

        private static HostedSite Create()
        {
            var root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Site");
            var bin = Directory.CreateDirectory(Path.Combine(root, "bin")).FullName;
            foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                File.Copy(file, Path.Combine(bin, Path.GetFileName(file)), true);
            }
            return (HostedSite)ApplicationHost.CreateApplicationHost(typeof(HostedSite), "/", root);
        }

        /// <summary>
        /// Processes the request to "/path?query" inside the site and gives its HTML: with form data
        /// it is a postback, and without a page the one that the site compiles from the path serves it.
        /// </summary>
        public static string Request(string path, string query = "", string form = null, Page page = null)
        {
            var writer = new StringWriter();
            var context = new HttpContext(form == null ? new SimpleWorkerRequest(path, query, writer) : new PostRequest(path, query, form, writer));
            HttpContext.Current = context;
            page = page ?? (Page)BuildManager.CreateInstanceFromVirtualPath("~/" + path, typeof(Page));
            page.AppRelativeVirtualPath = "~/" + path;
            ((IHttpHandler)page).ProcessRequest(context);
            context.Response.Flush();
            return writer.ToString();
        }

        private sealed class PostRequest : SimpleWorkerRequest
        {
            private readonly byte[] Body;

            public PostRequest(string path, string query, string form, TextWriter output)
                : base(path, query, output)
            {
                Body = Encoding.UTF8.GetBytes(form);
            }

            public override string GetHttpVerbName() => "POST";

            public override string GetKnownRequestHeader(int index)
            {
                switch (index)
                {
                    case HeaderContentType:
                        return "application/x-www-form-urlencoded";
                    case HeaderContentLength:
                        return Body.Length.ToString();
                    default:
                        return base.GetKnownRequestHeader(index);
                }
            }

            public override byte[] GetPreloadedEntityBody() => Body;

            public override bool IsEntireEntityBodyIsPreloaded() => true;
        }
    }
}
