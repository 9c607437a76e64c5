// Stand-in for the Spine runtime's Event (the Spine runtime can't be had here). The scripts only name
// it in a using alias.
namespace Spine
{
    public class Event
    {
    }
}
