/*
 * A generator writes a service's source and names its file extension.
 */
using System.IO;

namespace Fentevan.Web.VirtualServices.Generators
{
    public interface IVirtualServiceGenerator
    {
        string Extension { get; }
        void Generate(VirtualService service, TextWriter writer);
    }
}
