// Stand-in for the ToolBox.Serialization package's bundled OdinSerializer utilities: the string extension
// IsNullOrWhitespace that src calls.
namespace ToolBox.Serialization.OdinSerializer.Utilities
{
    public static class StringExtensions
    {
        public static bool IsNullOrWhitespace(this string str) => string.IsNullOrWhiteSpace(str);
    }
}
