/*
 * Answers a routed request for items/{id} in plain text: the router passes the id to Show, which
 * stores the answer, and ProcessRequest writes it.
 */
using System;
using System.Web;
using Fentevan.Web.Routing;

namespace Example
{
    /// <summary>
    /// Answers /items/{id} with what Show computed from the id.
    /// </summary>
    public class ItemController : IController, IHttpHandler
    {
        private string Answer;

        public HttpContextBase Context { get; set; }
        public RouteInfo RouteInfo { get; set; }
        public event Action Load;

        public bool IsReusable => false;

        public IHttpHandler GetHandler() => this;

        [Route("items/{id}")]
        public void Show(int id)
        {
            Answer = $"Item {id}: its square is {id * id}.";
        }

        public void ProcessRequest(HttpContext context)
        {
            // Raising Load first lets the routed call to Show fill Answer before it is written; id
            // 5 writes "Item 5: its square is 25."
            Load?.Invoke();
            context.Response.ContentType = "text/plain";
            context.Response.Write(Answer);
        }
    }
}
