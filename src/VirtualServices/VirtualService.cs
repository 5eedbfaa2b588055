using System.Collections.Generic;
using System.Linq;

namespace Fentevan.Web.VirtualServices
{
    /// <summary>
    /// A named set of service methods; the methods are copied so the given sequence is read once.
    /// </summary>
    public sealed class VirtualService
    {
        public string Name { get; private set; }
        public IEnumerable<VirtualServiceMethod> Methods { get; private set; }

        public VirtualService(string name, IEnumerable<VirtualServiceMethod> methods)
        {
            Name = name;
            Methods = methods.ToArray();
        }
    }
}
