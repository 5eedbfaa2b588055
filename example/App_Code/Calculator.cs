using Fentevan.Web.VirtualServices;

namespace Example
{
    /// <summary>
    /// Served as the script service /svc/Calculator.asmx.
    /// </summary>
    public class Calculator
    {
        [Service]
        public static int Add(int a, int b) => a + b;
    }
}
