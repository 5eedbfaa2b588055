using System.IO;
using System.Web.UI;
using Fentevan.Web.UI;
using Xunit;

namespace Fentevan.Web.Tests
{
    public class VersionLabelTests
    {
        private static string Render(Control control)
        {
            var text = new StringWriter();
            control.RenderControl(new HtmlTextWriter(text));
            return text.ToString();
        }

        [Fact]
        public void RendersTheLibraryVersionInsideASpan()
        {
            Assert.Equal("<span>4.10.18.0</span>", Render(new VersionLabel()));
            Assert.Equal("<span>4.10</span>", Render(new VersionLabel { FormatCount = 2 }));
        }
    }
}
