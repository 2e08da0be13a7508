// Stand-in for the tween library's root namespace DG (the scripts name only DG.Tweening; this keeps DG itself present).
namespace DG
{
    internal static class NamespaceMarker
    {
    }
}
