/*
 * Registers stylesheet, script and web-service resources that sit next to a user control on disk.
 * AddResources derives sibling file paths from the control's own path, IfExists checks each one on
 * disk, and any file found goes to AddCss, AddJs or AddAsmx. AddCss appends a link element to the
 * page header, so the page needs a server-side head. AddJs and AddAsmx add entries to the page's
 * ScriptManager, so one must be present.
 */
using System;
using System.Diagnostics.Contracts;
using System.IO;
using System.Web.UI;
using System.Web.UI.HtmlControls;

namespace Fentevan.Web.Extensions
{
    public static class ControlResourceExtensions
    {
        public static void AddCss(this Control control, string path)
        {
            Contract.Requires(path != null);

            path = control.ResolveUrl(path);

            var cssLink = new HtmlGenericControl("link");
            cssLink.Attributes.Add("href", path);
            cssLink.Attributes.Add("rel", "stylesheet");
            cssLink.Attributes.Add("type", "text/css");

            var header = control.Page.Header;
            header.Controls.Add(cssLink);
        }

        public static void AddJs(this Control control, string path)
        {
            Contract.Requires(path != null);

            path = control.ResolveUrl(path);

            var script = new ScriptReference();
            script.Path = path;

            var scriptManager = ScriptManager.GetCurrent(control.Page);
            scriptManager.Scripts.Add(script);
        }

        public static void AddAsmx(this Control control, string path)
        {
            Contract.Requires(path != null);

            path = control.ResolveUrl(path);

            var script = new ServiceReference();
            script.Path = path;

            var scriptManager = ScriptManager.GetCurrent(control.Page);
            scriptManager.Services.Add(script);
        }

        public static void AddResources(this UserControl control)
        {
            Contract.Requires(control != null);

            // The page Items entry keyed by the control's path stops repeated calls for the same
            // control on one page from adding resources twice; it is only set after every probe
            // has run.
            if (control.Page.Items.Contains(control.AppRelativeVirtualPath))
                return;

            // Example: ~/Controls/Grid.ascx gives the base ~/Controls/Grid, which probes Grid.cxs,
            // Grid.css, Grid.js, Grid.asmx and GridService.asmx; a path with no dot returns
            // without marking the page.
            var lastDot = control.AppRelativeVirtualPath.LastIndexOf('.');
            if (lastDot == -1)
                return;

            var basePath = control.AppRelativeVirtualPath.Substring(0, lastDot);

            IfExists(control, basePath + ".cxs", AddCss);
            IfExists(control, basePath + ".css", AddCss);
            IfExists(control, basePath + ".js", AddJs);
            IfExists(control, basePath + ".asmx", AddAsmx);
            IfExists(control, basePath + "Service.asmx", AddAsmx);

            control.Page.Items[control.AppRelativeVirtualPath] = true;
        }

        private static void IfExists(UserControl control, string relativePath, Action<Control, string> action)
        {
            // MapPath turns the app-relative path into a physical one just for the existence
            // check; the action still gets the relative path and resolves it itself.
            var fullPath = control.Server.MapPath(relativePath);

            if (File.Exists(fullPath))
            {
                action(control, relativePath);
            }
        }
    }
}
