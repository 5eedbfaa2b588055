<%@ Control Language="C#" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        this.AddResources();
    }
</script>
<p class="greeting">Hello from a user control with its own stylesheet and script.</p>
