/*
 * Writes the text of an .asmx service file for a VirtualService. It writes a WebService directive
 * naming the service class, then the class source rendered from a CodeDOM declaration that
 * GetServiceDom and RenderServiceDom produce.
 */
using System;
using System.CodeDom;
using System.IO;
using System.Web;

namespace Fentevan.Web.VirtualServices.Generators
{
    public class AsmxVirtualServiceGenerator : VirtualServiceGeneratorBase
    {
        public override string Extension =>
            ".asmx";

        public override void Generate(VirtualService service, TextWriter writer)
        {
            if (service is null)
                throw new ArgumentNullException(nameof(service));
            if (writer is null)
                throw new ArgumentNullException(nameof(writer));

            // The directive must come before the class source because it heads the file.
            WriteHeader(writer, service);

            CodeTypeDeclaration serviceDom = GetServiceDom(service);
            RenderServiceDom(serviceDom, writer);
        }

        private void WriteHeader(TextWriter writer, VirtualService service)
        {
            writer.Write("<%@ WebService Language=\"C#\" Class=\"");
            // The name is HTML-encoded so quotes in it cannot close the Class attribute early.
            HttpUtility.HtmlEncode(service.Name, writer);
            writer.WriteLine("\" %>");
        }
    }
}
