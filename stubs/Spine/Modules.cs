// Stand-in for spine-unity's Spine.Unity.Modules and Spine.Unity.AttachmentTools namespaces (the
// Spine runtime can't be had here). The scripts only import them, so they hold nothing they could call.
namespace Spine.Unity.Modules
{
    internal static class ImportedOnly
    {
    }
}

namespace Spine.Unity.AttachmentTools
{
    internal static class ImportedOnly
    {
    }
}
