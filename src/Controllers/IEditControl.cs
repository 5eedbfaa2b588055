/*
 * Declares reading from and writing back to a data source.
 */
namespace Fentevan.Web.Controllers
{
    public interface IEditControl
    {
        void ReadDataSource();
        void WriteDataSource();
    }
}
