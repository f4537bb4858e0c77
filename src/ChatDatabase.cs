/*
 * Holds inspector-set chat data: two line pools, a probability curve and two integer ranges,
 * reached through its singleton.
 */
using UnityEngine;

public class ChatDatabase : SingletonBehaviour<ChatDatabase>
{
    public string[] workingChats;
    public string[] boredChats;
    public AnimationCurve talkProbByEmpCnt;
    public Vector2Int talkTimerRange;
    public Vector2Int showDurationRange;
}
