using System.Reflection;

namespace Fentevan.Web.VirtualServices
{
    /// <summary>
    /// A static method exposed by a virtual service.
    /// </summary>
    public sealed class VirtualServiceMethod
    {
        public MethodInfo Info { get; private set; }

        private VirtualServiceMethod(MethodInfo info)
        {
            Info = info;
        }

        public static VirtualServiceMethod Create(MethodInfo info) =>
            new VirtualServiceMethod(info);
    }
}
