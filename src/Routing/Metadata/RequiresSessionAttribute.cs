using System;

namespace Fentevan.Web.Routing.Metadata
{
    /// <summary>
    /// Declares that the target controller or action requires session state, optionally writeable.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public sealed class RequiresSessionAttribute : Attribute
    {
        /// <summary>
        /// False asks for read-only session state, true for read and write.
        /// </summary>
        public bool Writeable { get; private set; }

        public RequiresSessionAttribute(bool writeable)
        {
            Writeable = writeable;
        }
    }
}
