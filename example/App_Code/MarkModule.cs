using System.Web;
using Fentevan.Web;

namespace Example
{
    /// <summary>
    /// Marks every response with the path that was requested.
    /// </summary>
    public class MarkModule : HttpModuleBase
    {
        public override void Init(HttpApplication application)
        {
            application.BeginRequest += (sender, args) => Response.AppendHeader("X-Example-Path", Request.Path);
        }
    }
}
