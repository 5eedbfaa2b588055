<%@ Page Language="C#" %>
<%@ Register TagPrefix="fw" Namespace="Fentevan.Web.Commands" Assembly="Fentevan.Web" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        Same.Href = new Fentevan.Web.Url("/LINKS.aspx?b=1");
        Other.Href = new Fentevan.Web.Url("/Links.aspx");
    }

    protected void Post_Click(object sender, EventArgs e)
    {
        Result.Text = "clicked";
    }
</script>
<form runat="server">
    <fw:Link ID="Same" runat="server" />
    <fw:Link ID="Other" runat="server" />
    <fw:Link ID="Post" runat="server" OnClick="Post_Click">Go <b>now</b></fw:Link>
    <asp:Label ID="Result" runat="server" />
</form>
