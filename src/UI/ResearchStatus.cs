/*
 * Three research states, numbered 0 to 2 in declaration order.
 */
namespace UI
{
    public enum ResearchStatus
    {
        UnResearched,
        Researching,
        Researched,
    }
}
