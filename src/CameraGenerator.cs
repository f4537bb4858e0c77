/*
 * Builds one camera prefab instance per CameraAttr under camerasParent and keeps the cameras list
 * in the same order as cameraAttrs. SetCamData updates a single entry and re-applies it to the
 * matching instance, so GenerateCameras must have run first. It also writes the container's Z
 * scale into the shared phone parameters.
 */
using System.Collections.Generic;
using Beans;
using UnityEngine;

public class CameraGenerator : MonoBehaviour
{
    public float padding = 0.5f;
    public float camDefaultSize = 0.1f;
    public Transform camerasParent;
    public GameObject container;
    public GameObject cameraPrefab;
    public GameObject flatCameraPrefab;
    public List<CameraAttr> cameraAttrs;

    public List<GameObject> cameras = new List<GameObject>();

    /// <summary>
    /// Passes Util.SetPosLimited a margin of totalScale times camDefaultSize, with the back
    /// roundness divided by 1.5 added on one side. For example, scale 2, size 0.1 and roundness 0.3
    /// give 0.4 and 0.2.
    /// </summary>
    public void SetCamPos(int camIndex, Vector2 sliderPos, Transform bottomLeft, Transform topRight, PhoneDeformer front)
    {
        float horizontalRoundness = front.horizontalRoundnessBack / 1.5f;
        Util.SetPosLimited(sliderPos, cameras[camIndex].transform, bottomLeft, topRight,
            cameraAttrs[camIndex].totalScale * camDefaultSize + horizontalRoundness,
            cameraAttrs[camIndex].totalScale * camDefaultSize, front.frontRoundness);
    }

    /// <summary>
    /// Resizes the container's depth and stores the same value in the phone parameters.
    /// </summary>
    public void OnContainerThicknessChanged(float thickness)
    {
        var scale = container.transform.localScale;
        scale.z = thickness;
        container.transform.localScale = scale;
        PhoneParamController.singleton.phoneParam.containerThickness = thickness;
    }

    public void SetCamDatas(List<CameraAttr> newCameraAttrs)
    {
        cameraAttrs.Clear();
        cameraAttrs.AddRange(newCameraAttrs);
        GenerateCameras();
    }

    public void SetCamData(CameraAttr cameraAttr, int index)
    {
        cameraAttrs[index] = cameraAttr;
        SetupCamera(index);
    }

    /// <summary>
    /// Prefabs without a CameraAttrController are left untouched.
    /// </summary>
    private void SetupCamera(int index)
    {
        CameraAttrController controller = cameras[index].GetComponent<CameraAttrController>();
        if (!controller)
        {
            return;
        }

        controller.cameraAttr = cameraAttrs[index];
        controller.Refresh();
    }

    public void GenerateCameras()
    {
        // Removes surplus children from the end, one for each child beyond the attribute count.
        // DestroyImmediate makes childCount drop straight away, so each pass reads the new last
        // child.
        for (int i = camerasParent.childCount, j = cameraAttrs.Count; j < i; j++)
        {
            int childCount = camerasParent.childCount;
            cameras.Remove(camerasParent.GetChild(childCount - 1).gameObject);
            DestroyImmediate(camerasParent.GetChild(childCount - 1).gameObject);
        }

        // Every tracked camera is then destroyed as well, so each rebuild starts from fresh
        // instances.
        for (int i = 0; i < cameras.Count; i++)
        {
            DestroyImmediate(cameras[i].gameObject);
        }

        cameras.Clear();

        for (int i = 0; i < cameraAttrs.Count; i++)
        {
            GameObject cameraObject = Instantiate(cameraPrefab, camerasParent);
            cameraObject.transform.localPosition = new Vector3(0, 0, 0);
            cameras.Add(cameraObject);

            cameras[i].SetActive(true);
            SetupCamera(i);
        }

        if (container)
        {
            // Syncs the stored thickness with the container's current depth.
            PhoneParamController.singleton.phoneParam.containerThickness = container.transform.localScale.z;
        }
    }
}
