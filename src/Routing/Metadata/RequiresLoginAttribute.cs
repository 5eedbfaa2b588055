using System;

namespace Fentevan.Web.Routing.Metadata
{
    /// <summary>
    /// Declares that access to the target controller or action should require the end user be signed in.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public sealed class RequiresLoginAttribute : Attribute { }
}
