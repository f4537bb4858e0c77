/// <summary>
/// Employee roles, and levels from Intern 0 through Chief 5.
/// </summary>
public enum EmployeeType
{
    ProductManager,
    HardwareEngineer,
    SoftwareEngineer,
    Designer,
}

public enum EmployeeLevel
{
    Intern,
    Junior,
    Middle,
    Senior,
    Proficient,
    Chief,
}
