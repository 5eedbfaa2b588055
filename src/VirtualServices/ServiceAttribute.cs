using System;

namespace Fentevan.Web.VirtualServices
{
    /// <summary>
    /// Marks a public static method that VirtualServiceProvider.Add exposes as a service method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public sealed class ServiceAttribute : Attribute { }
}
