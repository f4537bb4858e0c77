/// <summary>
/// Two transfer card kinds: Common is 0, Special is 1.
/// </summary>
public enum TransferCardType
{
    Common,
    Special,
}
