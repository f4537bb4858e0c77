/*
 * What an employee's contribution goes to. The value is also the sprite index of the contribution
 * bubble (ContributeBubbleUI, FloatingBubbleUI) and picks what the bubble adds to when it lands:
 * the task's hardware, software or appearance score, research points, or a part's develop score.
 * Hardware, Software and Designer are consecutive, so Hardware + Random.Range(0, 3) picks one of them.
 */
public enum ProjectType
{
    Hardware = 5,
    Software = 6,
    Designer = 7,
    Invest = 8,
    Performance = 9,
}
