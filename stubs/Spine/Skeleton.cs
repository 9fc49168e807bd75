// Stands in for the Spine runtime's Spine namespace (imported, no member used): a placeholder Skeleton type.
namespace Spine
{
    public class Skeleton
    {
    }
}
