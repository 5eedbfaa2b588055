/*
 * Bundles a reflected action method with its route attribute and its other attributes. The
 * attribute sequence is copied into an array at construction, so later changes to the source
 * sequence do not show through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Fentevan.Web.Routing
{
    public sealed class RouteInfo
    {
        public MethodInfo MethodInfo { get; private set; }
        public RouteAttribute RouteMetadata { get; private set; }
        public Attribute[] Metadata { get; private set; }

        public RouteInfo(MethodInfo methodInfo, 
                    RouteAttribute routeMetadata, 
                    IEnumerable<Attribute> metadata)
        {
            this.MethodInfo = methodInfo;
            this.RouteMetadata = routeMetadata;
            this.Metadata = metadata.ToArray();
        }
    }
}
