<%@ Page Language="C#" %>
<%@ Register TagPrefix="ex" TagName="Greeting" Src="~/Controls/Greeting.ascx" %>
<script runat="server">
    protected string AddMethod;

    protected void Page_Load(object sender, EventArgs e)
    {
        ItemLink.Href = Url.Route<ItemController>(c => c.Show(7));
        this.AddAsmx("~/svc/Calculator.asmx");
        AddMethod = VirtualServiceProvider.Instance.GetClientMethod((Expression<Func<int>>)(() => Calculator.Add(0, 0)));
    }

    protected void Poke_Click(object sender, EventArgs e)
    {
        Result.Text = "Clicked.";
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server"><title>Fentevan.Web example</title></head>
<body>
<form runat="server">
    <asp:ScriptManager runat="server" />
    <p><fw:Link ID="ItemLink" runat="server">Item 7</fw:Link></p>
    <p><fw:Link ID="Poke" runat="server" OnClick="Poke_Click">Click me</fw:Link> <asp:Label ID="Result" runat="server" /></p>
    <p>Version <fw:VersionLabel runat="server" /></p>
    <ex:Greeting runat="server" />
    <p>2 + 3 = <span id="sum"></span></p>
    <script>
        Sys.Application.add_load(function () {
            <%= AddMethod %>(2, 3, function (result) { document.getElementById("sum").innerHTML = result; });
        });
    </script>
</form>
</body>
</html>
