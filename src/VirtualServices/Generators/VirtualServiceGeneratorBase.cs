/*
 * Base for generators that emit the source of a web service class for a VirtualService.
 * GetServiceDom builds a CodeDom class named after the service and marked with WebService and
 * ScriptService. It adds one wrapper method per service method, each built by GetMethodDom.
 * RenderServiceDom writes such a class as C#, and subclasses supply the file Extension and
 * implement Generate.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using System.Web.Script.Services;
using System.Web.Services;
using Microsoft.CSharp;

namespace Fentevan.Web.VirtualServices.Generators {
    public abstract class VirtualServiceGeneratorBase : IVirtualServiceGenerator {
        
        public abstract string Extension { get; }
        
        public abstract void Generate (VirtualService service, TextWriter writer);
        
        protected virtual CodeTypeDeclaration GetServiceDom (VirtualService service) {
            var dom = new CodeTypeDeclaration();
            dom.Name = service.Name;
            dom.CustomAttributes.Add(new CodeAttributeDeclaration(new CodeTypeReference(typeof(WebServiceAttribute))));
            dom.CustomAttributes.Add(new CodeAttributeDeclaration(new CodeTypeReference(typeof(ScriptServiceAttribute))));
            foreach (var method in service.Methods) {
                dom.Members.Add(GetMethodDom(method));
            }
            return dom;
        }
        
        protected virtual CodeMemberMethod GetMethodDom (VirtualServiceMethod method) {
            var info = method.Info;
            // The call targets the declaring type itself, so the generated body invokes the
            // wrapped method statically. Each parameter is passed by name, in declaration order.
            var callService = new CodeMethodInvokeExpression(new CodeTypeReferenceExpression(info.DeclaringType), info.Name);
            foreach (var param in info.GetParameters()) {
                callService.Parameters.Add(new CodeVariableReferenceExpression(param.Name));
            }
            var methodDom = new CodeMemberMethod();
            methodDom.Name = info.Name;
            methodDom.CustomAttributes.Add(new CodeAttributeDeclaration(new CodeTypeReference(typeof(WebMethodAttribute))));
            methodDom.CustomAttributes.Add(new CodeAttributeDeclaration(new CodeTypeReference(typeof(ScriptMethodAttribute))));
            methodDom.Attributes = MemberAttributes.Public | MemberAttributes.Final;
            methodDom.ReturnType = new CodeTypeReference(info.ReturnType);
            foreach (var param in info.GetParameters()) {
                methodDom.Parameters.Add(new CodeParameterDeclarationExpression(param.ParameterType, param.Name));
            }
            // A void method gets a bare call statement; otherwise the call is returned. So int
            // Add(int a, int b) becomes public int Add(int a, int b) { return T.Add(a, b); },
            // where T is the declaring type.
            if (info.ReturnType == typeof(void)) {
                methodDom.Statements.Add(callService);
            } else {
                methodDom.Statements.Add(new CodeMethodReturnStatement(callService));
            }
            return methodDom;
        }
        
        protected virtual void RenderServiceDom (CodeTypeDeclaration dom, TextWriter writer) {
            var codeProvider = new CSharpCodeProvider();
            // VerbatimOrder keeps members in the order they were added instead of grouping them by
            // kind.
            codeProvider.GenerateCodeFromType(dom, writer, new CodeGeneratorOptions { VerbatimOrder = true });
        }
    }
}
