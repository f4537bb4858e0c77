/// <summary>
/// Two task kinds: PhoneDevelop is 0, AttrDevelop is 1.
/// </summary>
public enum TaskType
{
    PhoneDevelop,
    AttrDevelop
}
