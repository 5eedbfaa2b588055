/*
 * Runs requests inside the hosted site: Links.aspx is compiled from the site, while the other
 * tests pass a TestPage subclass to check how page and user control resources reach the head and
 * the ScriptManager.
 */
using System;
using System.Text.RegularExpressions;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Fentevan.Web.Extensions;
using Xunit;

namespace Fentevan.Web.Tests
{
    public class PageTests
    {
        /// <summary>
        /// A page as a site writes one: a server head, a form with a ScriptManager, and the controls
        /// under test added to the form.
        /// </summary>
        private class TestPage : Page
        {
            public readonly HtmlForm Body = new HtmlForm { ID = "form" };

            /// <summary>
            /// The head and the ScriptManager are added before base.OnInit, so they already exist
            /// when Init handlers and the later Load add resources into them.
            /// </summary>
            protected override void OnInit(EventArgs e)
            {
                Controls.Add(new HtmlHead());
                Controls.Add(Body);
                Body.Controls.Add(new ScriptManager());
                base.OnInit(e);
            }
        }

        [Fact]
        public void LinkWithHrefIsSelectedOnlyWhenTheRawUrlMatchesIgnoringCase()
        {
            // The raw URL is /Links.aspx?b=1, so /LINKS.aspx?b=1 matches it apart from case, while
            // /Links.aspx lacks the query and stays unselected.
            var html = HostedSite.Run(() => HostedSite.Request("Links.aspx", "b=1"));

            Assert.Contains("<a id=\"Same\" class=\"selected\" href=\"/LINKS.aspx?b=1\"></a>", html);
            Assert.Contains("<a id=\"Other\" href=\"/Links.aspx\"></a>", html);
        }

        [Fact]
        public void LinkWithoutHrefPostsBackAndRaisesClick()
        {
            var first = HostedSite.Run(() => HostedSite.Request("Links.aspx"));
            // Posting __EVENTTARGET=Post makes ASP.NET raise the postback event on the control
            // with ID Post, and its click writes clicked into Result.
            var posted = HostedSite.Run(() => HostedSite.Request("Links.aspx", "", "__EVENTTARGET=Post&__EVENTARGUMENT="));

            Assert.Contains("<a id=\"Post\" href=\"javascript:__doPostBack(&#39;Post&#39;,&#39;&#39;)\">Go <b>now</b></a>", first);
            Assert.Contains("<span id=\"Result\"></span>", first);
            Assert.Contains("<span id=\"Result\">clicked</span>", posted);
        }

        private class ResourcePage : TestPage
        {
            protected override void OnLoad(EventArgs e)
            {
                // These app-relative paths are resolved to site-rooted ones, and the asmx path is
                // referenced as a script with /js appended.
                this.AddCss("~/Styles/site.css");
                this.AddJs("~/Scripts/site.js");
                this.AddAsmx("~/svc/Orders.asmx");
                base.OnLoad(e);
            }
        }

        [Fact]
        public void PageResourcesAreAddedToTheHeadAndTheScriptManager()
        {
            var html = HostedSite.Run(() => HostedSite.Request("Default.aspx", page: new ResourcePage()));

            Assert.Contains("<head><link href=\"/Styles/site.css\" rel=\"stylesheet\" type=\"text/css\"></link>", html);
            Assert.Contains("<script src=\"/Scripts/site.js\" type=\"text/javascript\"></script>", html);
            Assert.Contains("<script src=\"/svc/Orders.asmx/js\" type=\"text/javascript\"></script>", html);
        }

        private class WidgetPage : TestPage
        {
            protected override void OnLoad(EventArgs e)
            {
                // Two widgets from the same ascx path each ask for their resources, yet each file
                // may appear only once in the page.
                for (var i = 0; i < 2; i++)
                {
                    var widget = new UserControl { AppRelativeVirtualPath = "~/Controls/Widget.ascx" };
                    Body.Controls.Add(widget);
                    widget.AddResources();
                }
                base.OnLoad(e);
            }
        }

        [Fact]
        public void UserControlResourcesThatExistAreAddedOncePerRequest()
        {
            var html = HostedSite.Run(() => HostedSite.Request("Default.aspx", page: new WidgetPage()));

            Assert.Single(Regex.Matches(html, Regex.Escape("<link href=\"/Controls/Widget.css\" rel=\"stylesheet\"")));
            Assert.Single(Regex.Matches(html, Regex.Escape("<script src=\"/Controls/Widget.js\"")));
            // No Widget.asmx reference is expected, so only resources present in the site are
            // added.
            Assert.DoesNotContain("Widget.asmx", html);
        }
    }
}
