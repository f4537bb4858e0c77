/*
 * Animates one conference audience member or the host. Awake keeps child 0 and shows one random
 * child from index 1 onward. Each award won either starts a random clap animation or sends
 * animation 0, depending on the given probability.
 */
using UnityEngine;

public class ConferenceAudience : MonoBehaviour
{
    public bool isHost;

    public Animator animator;
    private static readonly int IsHost = Animator.StringToHash("isHost");
    private static readonly int CurrentAnim = Animator.StringToHash("CurrentAnim");
    private static readonly int ShouldPlay = Animator.StringToHash("ShouldPlay");

    void Reset()
    {
        animator = GetComponent<Animator>();
    }

    void Awake()
    {
        // The integer Random.Range excludes the upper bound, so child 0 is never picked or hidden.
        int index = Random.Range(1, transform.childCount);
        for (int i = 1; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

        transform.GetChild(index).gameObject.SetActive(true);
    }

    void OnEnable()
    {
        animator.SetBool(IsHost, isHost);
    }

    private void Start()
    {
        ConferenceManager.singleton.onAwardWon += OnAwardWon;
    }

    private void OnAwardWon(float clapProbability)
    {
        // For example, with a probability of 0.7, a roll of 0.5 claps and a roll of 0.9 sends
        // animation 0.
        bool shouldClap = Random.value <= clapProbability;
        int index = 0;
        if (shouldClap)
        {
            // Picks one of the clap animations 1 to 6; 7 is excluded.
            index = Random.Range(1, 7);
        }

        animator.SetInteger(CurrentAnim, index);
        animator.SetTrigger(ShouldPlay);
    }
}
