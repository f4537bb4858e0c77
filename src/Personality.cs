/*
 * An employee's personality, stored as an int in EmployeeData.personality; its name and
 * description are the localization keys "personality{n}" and "personalityDesc{n}".
 * Only Adventurous changes the game's rules (EmployeeChemistryManager starts its chemistry boost
 * higher), so it is the only one named here. 0 is left to an ordinary personality, so an employee
 * whose personality was never set is not adventurous.
 */
public enum Personality
{
    Adventurous = 1,
}
