using System.Web.UI;
using System.Web.UI.WebControls;

namespace Fentevan.Web.Commands
{
    /// <summary>
    /// Renders an anchor whose inner content, text or child controls, is the link's body. A link
    /// that registers a postback gets an href that posts back to it, and the postback calls OnClick.
    /// </summary>
    [ParseChildren(false)]
    [PersistChildren(true)]
    public abstract class LinkBase : WebControl, IPostBackEventHandler
    {
        protected LinkBase()
            : base(HtmlTextWriterTag.A)
        {
        }

        protected abstract void OnClick();

        protected void RegisterPostBack()
        {
            Attributes["href"] = Page.ClientScript.GetPostBackClientHyperlink(this, "");
        }

        void IPostBackEventHandler.RaisePostBackEvent(string eventArgument)
        {
            OnClick();
        }
    }
}
