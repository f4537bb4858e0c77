/// <summary>
/// Eight phone categories, ElderlyPhone 0 through FlagshipPhone 7, by declaration order.
/// </summary>
public enum PhoneType
{
    ElderlyPhone,
    RuggedPhone,
    BeautifulPhone,
    CameraPhone,
    MediaPhone,
    GamingPhone,
    BusinessPhone,
    FlagshipPhone
}
