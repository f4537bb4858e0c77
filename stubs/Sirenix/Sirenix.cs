// Stand-in for the Odin Inspector package (Sirenix): src only imports Sirenix.OdinInspector and
// Sirenix.Utilities and uses none of their members, so the namespaces alone are declared here.
namespace Sirenix.OdinInspector
{
    internal static class NamespaceMarker { }
}

namespace Sirenix.Utilities
{
    internal static class NamespaceMarker { }
}
