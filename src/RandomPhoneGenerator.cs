/*
 * Writes a random phone appearance into phoneData and keeps its mesh in step. Randomize reseeds
 * Unity's generator, runs DoShape and then DoColor, and only then rebuilds the mesh, so the mesh
 * shows both passes. Each pass starts from fresh copies of the parameter arrays in
 * PhoneParamController.singleton and overwrites chosen entries. Every frame, Update copies the
 * border size and, when PhoneDataCreator exists, the thickness, and rebuilds the mesh only when
 * one of them has moved by more than 0.001.
 */
using System;
using System.Linq;
using UnityEngine;

public class RandomPhoneGenerator : MonoBehaviour
{
    public float curveProb = 0.5f;
    public float sideColorfulProb = 0.5f;
    public float backWithTextureProb = 0.2f;

    public AnimationCurve roundnessCurve;
    public PhoneData phoneData;
    public PhoneMeshGenerator phoneMeshGenerator;

    public int curveStartTime;

    /// <summary>
    /// backIndex, frontIndex and every entry of sideIndexes must be valid positions in the copied
    /// phoneColorParams array, because DoColor writes through them.
    /// </summary>
    public int backIndex = 1;
    public int frontIndex = 8;
    public int[] sideIndexes;
    /// <summary>
    /// Exclusive upper bound for the random back texture id, so with 12 the id falls between 1 and
    /// 11.
    /// </summary>
    public int textureIndex = 12;

    public AnimationCurve smoothCurve;


    public void Randomize()
    {
        // The seed is the millisecond part of the clock, a value from 0 to 999.
        UnityEngine.Random.InitState(DateTime.Now.Millisecond);
        DoShape();
        DoColor();

        phoneMeshGenerator.Init(phoneData);
    }

    private void OnEnable()
    {
        phoneMeshGenerator.Init(phoneData);
    }

    private void Update()
    {
        // The 0.001 tolerance stops float noise from causing a rebuild every frame. The mesh is
        // rebuilt only on a real change.
        if (Math.Abs(PhoneParamController.singleton.phoneParam.borderX - phoneData.phoneAppearanceParam.borderX) > 0.001f ||
            Math.Abs(PhoneParamController.singleton.phoneParam.borderY - phoneData.phoneAppearanceParam.borderY) > 0.001f)
        {
            phoneData.phoneAppearanceParam.borderX = PhoneParamController.singleton.phoneParam.borderX;
            phoneData.phoneAppearanceParam.borderY = PhoneParamController.singleton.phoneParam.borderY;
            phoneMeshGenerator.Init(phoneData);
        }

        // phoneDataCreatorが存在する場合のみphoneDataの厚さを更新
        if (PhoneDataCreator.singleton &&
            Math.Abs(PhoneDataCreator.singleton.phoneData.thickness - phoneData.thickness) > 0.001f)
        {
            phoneData.thickness = PhoneDataCreator.singleton.phoneData.thickness;
            phoneMeshGenerator.Init(phoneData);
        }
    }

    private void DoShape()
    {
        phoneData.phoneAppearanceParam.phoneAttachmentParams = PhoneParamController.singleton.phoneParam.phoneAttachmentParams.ToArray();
        for (int i = 0; i < phoneData.phoneAppearanceParam.phoneAttachmentParams.Length; i++)
        {
            phoneData.phoneAppearanceParam.phoneAttachmentParams[i].isActive = false;
        }

        // フロントの丸みランダム
        bool isFewCurve = GameManager.singleton.currentTime >= Util.ParseIntDate(curveStartTime);
        // The probability roll happens only once the game date reaches curveStartTime. When the
        // roll fails, frontHorizontal keeps the value phoneData already held.
        if (isFewCurve)
            isFewCurve = UnityEngine.Random.value <= curveProb;

        if (isFewCurve)
        {
            Vector2 offset = new Vector2(0.25f, 0.36f);
            phoneData.phoneAppearanceParam.frontHorizontal = offset;
        }

        // 大きさランダム
        phoneData.phoneAppearanceParam.width = UnityEngine.Random.Range(0.9f, 1.2f);
        phoneData.phoneAppearanceParam.height = UnityEngine.Random.Range(0.7f, 1.3f);
        // Front roundness is the curve value scaled to 40 percent, while side roundness uses the
        // curve value unscaled.
        phoneData.phoneAppearanceParam.frontRoundness = roundnessCurve.Evaluate(UnityEngine.Random.value) * 0.4f;
        phoneData.phoneAppearanceParam.sideRoundness = roundnessCurve.Evaluate(UnityEngine.Random.value);
    }

    private void DoColor()
    {
        phoneData.phoneAppearanceParam.phoneColorParams = PhoneParamController.singleton.phoneParam.phoneColorParams.ToArray();

        // back

        if (UnityEngine.Random.value <= backWithTextureProb)
        {
            // With the default backWithTextureProb of 0.2, about one back in five takes this
            // white, textured branch.
            phoneData.phoneAppearanceParam.phoneColorParams[backIndex].color = Color.white;
            phoneData.phoneAppearanceParam.phoneColorParams[backIndex].smoothness = smoothCurve.Evaluate(UnityEngine.Random.value);
            phoneData.phoneAppearanceParam.phoneColorParams[backIndex].metallic = 0.5f;
            phoneData.phoneAppearanceParam.phoneColorParams[backIndex].textureId = UnityEngine.Random.Range(1, textureIndex); // 初期texture以外
        }
        else
        {
            float smoothness = smoothCurve.Evaluate(UnityEngine.Random.value);
            if (UnityEngine.Random.value <= 0.8f)
            {
                // Untextured backs get a random colour 80 percent of the time, with brightness
                // kept between 0.35 and 1. The other 20 percent are black.
                phoneData.phoneAppearanceParam.phoneColorParams[backIndex].color = UnityEngine.Random.ColorHSV(0f, 1f, 0f, 1f, 0.35f, 1f);
                phoneData.phoneAppearanceParam.phoneColorParams[backIndex].metallic = 0.5f;
            }
            else
            {
                phoneData.phoneAppearanceParam.phoneColorParams[backIndex].color = Color.black;
                phoneData.phoneAppearanceParam.phoneColorParams[backIndex].metallic = 0.5f;
            }
            phoneData.phoneAppearanceParam.phoneColorParams[backIndex].smoothness = smoothness;
            phoneData.phoneAppearanceParam.phoneColorParams[backIndex].textureId = 0;
        }

        // side
        Color sideColor = UnityEngine.Random.ColorHSV(0f, 1f, 0f, 0f);
        float sideSmoothness = smoothCurve.Evaluate(UnityEngine.Random.value);
        // The side colour starts as a grey with zero saturation. With probability sideColorfulProb
        // it becomes the back colour instead. All side parts share one smoothness value.
        if (UnityEngine.Random.value <= sideColorfulProb)
        {
            sideColor = phoneData.phoneAppearanceParam.phoneColorParams[backIndex].color; // 裏面と同じ
        }

        foreach (int index in sideIndexes)
        {
            phoneData.phoneAppearanceParam.phoneColorParams[index].color = sideColor;
            phoneData.phoneAppearanceParam.phoneColorParams[index].smoothness = sideSmoothness;
            phoneData.phoneAppearanceParam.phoneColorParams[index].metallic = 0.5f;
            phoneData.phoneAppearanceParam.phoneColorParams[index].textureId = 0;
        }

        // front display
        Color frontColor = Color.black;
        // The second roll is made only when the first fails. So the front takes the back colour 10
        // percent of the time, white 0.9 × 0.2 = 18 percent and black the other 72 percent.
        if (UnityEngine.Random.value <= 0.1f)
        {
            frontColor = phoneData.phoneAppearanceParam.phoneColorParams[backIndex].color;
        }
        else if (UnityEngine.Random.value <= 0.2f)
        {
            frontColor = Color.white;
        }
        phoneData.phoneAppearanceParam.phoneColorParams[frontIndex].color = frontColor;
        phoneData.phoneAppearanceParam.phoneColorParams[frontIndex].smoothness = 1;
        phoneData.phoneAppearanceParam.phoneColorParams[frontIndex].metallic = 0.5f;
        phoneData.phoneAppearanceParam.phoneColorParams[frontIndex].textureId = 0;

    }


}
