/*
 * Virtual path provider that serves generated service files. Paths under RootPath that end in the
 * generator's extension are answered from the service dictionary, and every other path is passed
 * to the base provider. The dictionary is the one VirtualServiceProvider fills, so services added
 * later are found without rebuilding this provider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Caching;
using System.Web.Hosting;
using Fentevan.Web.VirtualServices.Generators;

namespace Fentevan.Web.VirtualServices {
    internal class VirtualServicePathProvider : VirtualPathProvider {
        private readonly string RootPath;
        private readonly IDictionary<string, VirtualService> ServiceList;
        private readonly IVirtualServiceGenerator Generator;
        
        public VirtualServicePathProvider (string rootPath, IDictionary<string, VirtualService> serviceList, IVirtualServiceGenerator generator) {
            RootPath = rootPath;
            ServiceList = serviceList;
            Generator = generator;
        }

        public override bool FileExists (string virtualPath) {
            if (!IsFormatted(virtualPath)) {
                return base.FileExists(virtualPath);
            }
            var serviceName = GetServiceName(virtualPath);
            return ServiceList.ContainsKey(serviceName);
        }
        
        public override VirtualFile GetFile (string virtualPath) {
            if (!IsFormatted(virtualPath)) {
                return base.GetFile(virtualPath);
            }
            var serviceName = GetServiceName(virtualPath);
            if (!ServiceList.ContainsKey(serviceName)) {
                // A matching path with no registered service yields no file.
                return null;
            }
            return new VirtualServiceFile(virtualPath, ServiceList[serviceName], Generator);
        }

        public override CacheDependency GetCacheDependency (string virtualPath, IEnumerable virtualPathDependencies, DateTime utcStart) {
            if (!IsFormatted(virtualPath)) {
                return base.GetCacheDependency(virtualPath, virtualPathDependencies, utcStart);
            }
            // Generated files get no cache dependency.
            return null;
        }
        
        private bool IsFormatted (string virtualPath) {
            if (!virtualPath.StartsWith(RootPath, StringComparison.InvariantCultureIgnoreCase)) {
                return false;
            }
            // GetExtension includes the leading dot, so Generator.Extension must include it too,
            // for example ".asmx". The check ignores case.
            if (!String.Equals(VirtualPathUtility.GetExtension(virtualPath), Generator.Extension, StringComparison.InvariantCultureIgnoreCase)) {
                return false;
            }
            return true;
        }
        
        private string GetServiceName (string virtualPath) {
            // The name is lowercased to match the keys VirtualServiceProvider stores, so
            // "/services/Orders.asmx" gives "orders". Only the last dot is cut, so "A.b.asmx"
            // gives "a.b".
            var file = VirtualPathUtility.GetFileName(virtualPath).ToLowerInvariant();
            var dotIndex = file.LastIndexOf('.');
            return dotIndex == -1 ? file : file.Substring(0, dotIndex);
        }
    }
}
