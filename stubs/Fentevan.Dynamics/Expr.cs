// Stand-in for the maker's Fentevan.Dynamics library, which no registry serves: only the member
// that Fentevan.Web calls.
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Fentevan.Dynamics
{
    public static class Expr
    {
        /// <summary>
        /// The member that the lambda's body calls or reads, as Svc.Method in () =&gt; Svc.Method(1).
        /// </summary>
        public static MemberInfo Info(LambdaExpression expression)
        {
            switch (expression.Body)
            {
                case MethodCallExpression call:
                    return call.Method;
                case MemberExpression member:
                    return member.Member;
                default:
                    throw new ArgumentOutOfRangeException(nameof(expression), $"{expression} neither calls a method nor reads a member.");
            }
        }
    }
}
