/*
 * Audience member that shows one randomly chosen look and plays a clap or idle animation when the
 * press conference publishes.
 */
using UnityEngine;

public class PressConfAudience : MonoBehaviour
{
    public bool isHost;
    public Animator animator;
    private static readonly int IsHost = Animator.StringToHash("isHost");
    private static readonly int CurrentAnim = Animator.StringToHash("CurrentAnim");
    private static readonly int ShouldPlay = Animator.StringToHash("ShouldPlay");

    private void Reset()
    {
        animator = GetComponent<Animator>();
    }

    private void Awake()
    {
        // Integer Random.Range excludes its maximum, so the pick comes from index 1 up to the last
        // child; child 0 is never hidden or picked.
        var randomChildIndex = Random.Range(1, transform.childCount);
        for (int i = 1; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        transform.GetChild(randomChildIndex).gameObject.SetActive(true);

        animator.SetBool(IsHost, isHost);
    }

    private void Start()
    {
        PressConfManager.singleton.onPublished += OnPublished;
    }

    private void OnPublished(float clapProbability)
    {
        // With a clap chance of 0.8 the member claps about four times in five and picks an
        // animation from 1 to 6; otherwise animation 0 is set.
        var shouldClap = Random.value <= clapProbability;
        var animIndex = 0;
        if (shouldClap)
        {
            animIndex = Random.Range(1, 7);
        }
        
        animator.SetInteger(CurrentAnim, animIndex);
        animator.SetTrigger(ShouldPlay);
    }
}
