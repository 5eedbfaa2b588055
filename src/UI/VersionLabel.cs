/*
 * Span control that prints the version of the assembly containing it; the version is read once
 * into a static field.
 */
using System;
using System.Reflection;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Fentevan.Web.UI {
    public sealed class VersionLabel : WebControl {
        
        private static readonly Version Version = Assembly.GetExecutingAssembly().GetName().Version;
        
        public VersionLabel () : base(HtmlTextWriterTag.Span) {}
        public int? FormatCount { get; set; }

        protected override void RenderContents (HtmlTextWriter writer) {
            var versionText = FormatCount != null ? Version.ToString(FormatCount.Value) : Version.ToString();
            writer.Write(versionText);
        }
    }
}
