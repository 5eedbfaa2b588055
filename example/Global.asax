<%@ Application Language="C#" %>
<%@ Import Namespace="System.Web.Hosting" %>
<%@ Import Namespace="Fentevan.Web.Routing" %>
<%@ Import Namespace="Fentevan.Web.VirtualServices" %>
<%@ Import Namespace="Fentevan.Web.VirtualServices.Generators" %>
<script runat="server">
    void Application_Start(object sender, EventArgs e)
    {
        RouteRegistrar.Instance = new RouteRegistrar();
        RouteRegistrar.Instance.RegisterRoute(() => new Example.ItemController(), typeof(Example.ItemController).GetMethod("Show"));

        // The path provider is asked with absolute paths, so the root is "/svc/", not "~/svc/".
        VirtualServiceProvider.Instance = new VirtualServiceProvider("/svc/", new AsmxVirtualServiceGenerator());
        VirtualServiceProvider.Instance.Add<Example.Calculator>();
        HostingEnvironment.RegisterVirtualPathProvider(VirtualServiceProvider.Instance.PathProvider);
    }
</script>
