/*
 * Serves a VirtualService as a virtual file to ASP.NET hosting. Each Open call generates the
 * content anew into memory with the configured generator.
 */
using System.IO;
using System.Web.Hosting;
using Fentevan.Web.VirtualServices.Generators;

namespace Fentevan.Web.VirtualServices
{
    internal class VirtualServiceFile : VirtualFile
    {
        private readonly VirtualService Service;
        private readonly IVirtualServiceGenerator Generator;

        public VirtualServiceFile(string virtualPath, VirtualService service, IVirtualServiceGenerator generator)
            : base(virtualPath)
        {
            Service = service;
            Generator = generator;
        }

        public override Stream Open()
        {
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            // Flushing moves the buffered text into the stream, and rewinding lets the caller read
            // from the start; the writer is left undisposed because disposing it would close the
            // returned stream.
            Generator.Generate(Service, writer);
            writer.Flush();
            stream.Position = 0;
            return stream;
        }
    }
}
