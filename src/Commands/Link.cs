/*
 * Renders a command link. With an Href, it writes that URL as the href attribute and adds
 * SelectedCssClass when the request's raw URL matches it. Without an Href, it registers a postback
 * and raises Click.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using Fentevan.Web.Extensions;

namespace Fentevan.Web.Commands {
    public class Link : LinkBase {
        
        [DefaultValue("selected")]
        public string SelectedCssClass { get; set; }
        
        public Url Href { get; set; }

        public event EventHandler Click;

        /// <summary>
        /// DefaultValue only informs designers, so the constructor sets the same default itself.
        /// </summary>
        public Link () {
            SelectedCssClass = "selected";
        }

        protected override void OnClick () {
            if (Click != null) {
                Click(this, EventArgs.Empty);
            }
        }
        
        protected override void OnPreRender (EventArgs args) {
            Contract.Requires(args != null);
            AddSelectedCssClass();
            if (Href == null) {
                RegisterPostBack();
            }
            base.OnPreRender(args);
        }
        
        private void AddSelectedCssClass () {
            if (Href != null) {
                var hrefString = Href.ToString();
                Attributes["href"] = hrefString;
                // The comparison ignores case, so a RawUrl of "/Home/Index" selects an Href of
                // "/home/index".
                if (String.Equals(Page.Request.RawUrl, hrefString, StringComparison.InvariantCultureIgnoreCase)) {
                    this.AddClass(SelectedCssClass);
                }
            }
        }
    }
}
