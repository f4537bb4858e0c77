// Stand-in for the RoundCorners package: src only imports its namespace (PhoneDeformer.cs) and uses none of
// its components, so the namespace alone is declared here.
namespace RoundCorners
{
    internal static class NamespaceMarker { }
}
