using System;

namespace Fentevan.Web.Routing
{
    /// <summary>
    /// Marks a controller method as routed and holds its route template, as in "items/{id}".
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public sealed class RouteAttribute : Attribute
    {
        public string Path { get; private set; }

        public RouteAttribute(string path)
        {
            Path = path;
        }
    }
}
