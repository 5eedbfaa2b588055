/*
 * Registry of virtual services. It indexes each service by lowercased name for the path provider,
 * and each of its methods by MethodInfo for building client call names. The constructor creates
 * the path provider over the same name dictionary, so every later Add is visible through
 * PathProvider.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Web.Hosting;
using Fentevan.Base;
using Fentevan.Dynamics;
using Fentevan.Web.VirtualServices.Generators;

namespace Fentevan.Web.VirtualServices {
    public class VirtualServiceProvider {
        private readonly IDictionary<MethodInfo, Tuple<VirtualService, VirtualServiceMethod>> MethodList;
        private readonly IDictionary<string, VirtualService> ServiceList;
        
        public static VirtualServiceProvider Instance { get; set; }
        public string RootPath { get; private set; }
        public IVirtualServiceGenerator Generator { get; private set; }
        public IEnumerable<VirtualService> Services { get { return ServiceList.Values; } }
        public VirtualPathProvider PathProvider { get; private set; }

        public VirtualServiceProvider (string rootPath, IVirtualServiceGenerator generator) {
            // rootPath must pass IsContent and a generator is required; both are handed to the
            // path provider.
            if (!rootPath.IsContent()) throw new ArgumentNullException(nameof(rootPath));
            if (generator == null) throw new ArgumentNullException(nameof(generator));
            RootPath = rootPath;
            Generator = generator;
            MethodList = new Dictionary<MethodInfo, Tuple<VirtualService, VirtualServiceMethod>>();
            ServiceList = new Dictionary<string, VirtualService>();
            PathProvider = new VirtualServicePathProvider(RootPath, ServiceList, Generator);
        }

        public void Add (VirtualService service) {
            if (service == null) throw new ArgumentNullException(nameof(service));
            if (service.Name == null) throw new ArgumentNullException(nameof(service));
            AddCore(service);
        }
        
        /// <summary>
        /// Builds the service from the public static methods of TService that carry
        /// ServiceAttribute directly, and names it after the type.
        /// </summary>
        public void Add<TService> () {
            var type = typeof(TService);
            var service = GetServiceFromType(type);
            AddCore(service);
        }
        
        /// <summary>
        /// A method that was never added throws from the dictionary lookup. The result keeps the
        /// service name's original case, for example "Orders.Find", not the lowercased key.
        /// </summary>
        public string GetClientMethod (LambdaExpression expression) {
            var method = (MethodInfo)Expr.Info(expression);
            var pair = MethodList[method];
            return String.Format("{0}.{1}", pair.Item1.Name, pair.Item2.Info.Name);
        }
        
        private void AddCore (VirtualService service) {
            // Dictionary.Add throws on a service name that differs only in case from an existing
            // one, and on a method already registered by any service.
            ServiceList.Add(service.Name.ToLowerInvariant(), service);
            foreach (var method in service.Methods) {
                MethodList.Add(method.Info, Tuple.Create(service, method));
            }
        }

        private VirtualService GetServiceFromType (Type type) {
            var methods = from m in type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                          where m.GetCustomAttributes(typeof(ServiceAttribute), false).Any()
                          select VirtualServiceMethod.Create(m);
            return new VirtualService(type.Name, methods);
        }
    }
}
