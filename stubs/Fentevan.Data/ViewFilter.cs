// Stand-in for the maker's Fentevan.Data library, which no registry serves. Fentevan.Web only
// passes ViewFilter through FilteredSource.ServerFetch and calls none of its members.
namespace Fentevan.Data
{
    public class ViewFilter
    {
    }
}
