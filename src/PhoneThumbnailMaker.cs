/// <summary>
/// Singleton that holds start and end marker transforms and deactivates its own object once base
/// Awake has run.
/// </summary>
public class PhoneThumbnailMaker : SingletonBehaviour<PhoneThumbnailMaker>
{
    public UnityEngine.Transform startSpot;
    public UnityEngine.Transform endSpot;
    
    protected override void Awake()
    {
        base.Awake();
        gameObject.SetActive(false);
    }
}
