// Stands in for the GAF converter's GAF.Core and GAF.Extensions namespaces (imported, no member used): one placeholder type each.
namespace GAF.Core
{
    public class GAFMovieClip
    {
    }
}

namespace GAF.Extensions
{
    public static class GAFExtensions
    {
    }
}
