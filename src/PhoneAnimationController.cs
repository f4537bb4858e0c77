/*
 * Initializes two phone mesh generators with the same phone data. StartAnimation sets the name
 * text, adding a localized slogan line when sloganIndex is above 0. It then plays a random clip
 * from PhoneAnim1 to PhoneAnim{animCnt}, since the int Range excludes its max, and zeroes the
 * text's alpha.
 */
using Assets.SimpleLocalization.Scripts;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class PhoneAnimationController : SingletonBehaviour<PhoneAnimationController>
{
    public PhoneMeshGenerator child;
    public Animator animator;
    public TextMeshPro phoneName;
    public PhoneMeshGenerator phoneMeshGenerator;
    public int animCnt = 2;
    private float _timer;
    private PhoneData _phoneData;
    
    public void Init(PhoneData phoneData)
    {
        phoneMeshGenerator.Init(phoneData);
        child.Init(phoneData);
    }
    public void StartAnimation(PhoneData phoneData)
    {
        _phoneData = phoneData;
        phoneName.text = phoneData.phoneName;
        if (phoneData.sloganIndex > 0)
            phoneName.text += "\n" + LocalizationManager.Localize("slogan" + phoneData.sloganIndex);
        string clipName = $"PhoneAnim{Random.Range(1, animCnt + 1)}";
        animator.Play(clipName);
        phoneName.alpha = 0;
    }
}
