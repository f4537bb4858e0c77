/*
 * Turns the current phone's attributes into front and back camera lists, writes them into the
 * shared phone parameters and binds one 2D slider per camera to move the generated camera models.
 * Awake indexes the appearance attributes by value. Refresh clears old slider handlers, rebuilds
 * both lists, fills cameras and cameraPositions with front entries first and back entries after,
 * then binds the sliders and drag movers. Slider slots from 0 hold front cameras, slots from
 * backCamStartIndex hold rear cameras, and unused slots are hidden. Shape changes from
 * PhoneParamController re-sync the sliders and the drag mover sizes.
 */
using System.Collections.Generic;
using Beans;
using ScriptableObjects;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

namespace UI
{
    public class CameraParamsUI : MonoBehaviour
    {
        public Transform cameraParams;
        public GameObject popCam;

        [FormerlySerializedAs("cameraAppearanceAttr")]
        public CameraAppearanceAttrs cameraAppearanceAttrs;

        /// <summary>
        /// Front cameras use slider slots below this value and rear cameras start at it. For
        /// example, with 2, front cameras use slots 0 and 1 and rear camera 0 uses slot 2.
        /// </summary>
        public int backCamStartIndex = 2;

        public Slider2D[] cameraParamUIItems;
        public TextMeshProUGUI[] paramTexts;

        public CameraGenerator backCameraGenerator;
        public CameraGenerator frontCameraGenerator;

        private readonly List<CameraAttr> backCameraAttrs = new();
        private readonly List<CameraAttr> frontCameraAttrs = new();
        private readonly Dictionary<string, CameraAppearanceAttr> cameraAttrsDic = new();

        public PhoneCornerLocator phoneCornerLocator;

        /// <summary>
        /// Editor Reset: makes one slider and one label entry per cameraParams row, taken from
        /// under that row's first child.
        /// </summary>
        public void Reset()
        {
            cameraParamUIItems = new Slider2D[cameraParams.childCount];
            paramTexts = new TextMeshProUGUI[cameraParams.childCount];

            for (int i = 0; i < cameraParams.childCount; i++)
            {
                cameraParamUIItems[i] = cameraParams.GetChild(i).GetChild(0).GetComponentInChildren<Slider2D>();
                paramTexts[i] = cameraParams.GetChild(i).GetChild(0).GetComponentInChildren<TextMeshProUGUI>();
            }
        }

        private void Awake()
        {
            // Dictionary.Add throws if two appearance attributes share an attrVal.
            foreach (var item in cameraAppearanceAttrs.cameraAttrs) cameraAttrsDic.Add(item.attrVal, item);
        }

        public void Refresh()
        {
            // Clearing the handlers first keeps callbacks from earlier Refresh calls from stacking
            // on the same sliders.
            foreach (var slider in cameraParamUIItems)
                slider.OnValueChanged = null;

            frontCameraAttrs.Clear();
            backCameraAttrs.Clear();

            popCam.SetActive(false);
            // Attributes with no appearance entry are ignored. A front pop-up camera only
            // activates popCam and adds no slider. Any other entry can add several shape
            // attributes through its cameraIndexes.
            foreach (var item in PhoneDataCreator.singleton.phoneData.allAttrs)
                if (cameraAttrsDic.TryGetValue(item.val, out var cameraAttr))
                    if (cameraAttr.cameraType == CameraAppearanceAttr.CameraType.Front)
                    {
                        if (cameraAttr.isPopCam)
                        {
                            popCam.SetActive(true);
                            continue;
                        }

                        foreach (var index in cameraAttr.cameraIndexes)
                            frontCameraAttrs.Add(cameraAppearanceAttrs.cameraShapeAttrs[index]);
                    }
                    else if (cameraAttr.cameraType == CameraAppearanceAttr.CameraType.Back)
                        foreach (var index in cameraAttr.cameraIndexes)
                            backCameraAttrs.Add(cameraAppearanceAttrs.cameraShapeAttrs[index]);

            PhoneParamController.singleton.phoneParam.havePopCam = popCam.activeSelf;
            PhoneParamController.singleton.phoneParam.cameras =
                new CameraAttr[frontCameraAttrs.Count + backCameraAttrs.Count];
            // Front cameras fill the first slots. For example, 1 front and 2 rear cameras give
            // [front0, back0, back1].
            for (int i = 0; i < PhoneParamController.singleton.phoneParam.cameras.Length; i++)
            {
                if (i < frontCameraAttrs.Count)
                    PhoneParamController.singleton.phoneParam.cameras[i] =
                        frontCameraAttrs[i];
                else
                    PhoneParamController.singleton.phoneParam.cameras[i] =
                        backCameraAttrs[i - frontCameraAttrs.Count];
            }

            backCameraGenerator.SetCamDatas(backCameraAttrs);
            frontCameraGenerator.SetCamDatas(frontCameraAttrs);

            // cameraPositions uses the same front-then-rear order and is reallocated on every
            // refresh, so earlier positions are dropped.
            PhoneParamController.singleton.phoneParam.cameraPositions =
                new Vector3[frontCameraAttrs.Count + backCameraAttrs.Count];
            PhoneParamController.singleton.phoneParam.frontCameraCnt = frontCameraAttrs.Count;

            for (int i = 0; i < frontCameraAttrs.Count; i++)
            {
                cameraParamUIItems[i].transform.parent.parent.gameObject.SetActive(true);
                paramTexts[i].text = Util.Loc("frontCameraPosition", i + 1);
                // Copying the index into a local gives each closure its own slot instead of the
                // loop's final value.
                var index = i;
                cameraParamUIItems[i].OnValueChanged += (Vector2 pos) =>
                {
                    frontCameraGenerator.SetCamPos(index, pos, phoneCornerLocator.bottomLeft,
                        phoneCornerLocator.topRight,
                        PhoneParamController.singleton.front);
                    PhoneParamController.singleton.phoneParam.cameraPositions[index] = pos;
                };
                cameraParamUIItems[index].Refresh(true);
            }

            for (int i = 0; i < backCameraAttrs.Count; i++)
            {
                // For example, rear camera 0 with backCamStartIndex 2 uses slider 2 and writes its
                // position at index frontCameraAttrs.Count + 0.
                var index = i + backCamStartIndex;
                cameraParamUIItems[index].transform.parent.parent.gameObject.SetActive(true);
                paramTexts[index].text = Util.Loc("rearCameraPosition", i + 1);
                cameraParamUIItems[index].OnValueChanged += (Vector2 pos) =>
                {
                    // Rear cameras are bounded by bottomRight and topLeft rather than the front
                    // pair of corners.
                    backCameraGenerator.SetCamPos(index - backCamStartIndex, pos, phoneCornerLocator.bottomRight,
                        phoneCornerLocator.topLeft,
                        PhoneParamController.singleton.front);
                    PhoneParamController.singleton.phoneParam.cameraPositions[
                        index - backCamStartIndex + frontCameraAttrs.Count] = pos;
                };
                cameraParamUIItems[index].Refresh(true);
            }

            RefreshDragMovers();

            // Hides the slots between the last front camera and backCamStartIndex here, then the
            // slots past the last rear camera below.
            for (int i = frontCameraAttrs.Count; i < backCamStartIndex; i++)
                cameraParamUIItems[i].transform.parent.parent.gameObject.SetActive(false);

            for (int i = backCamStartIndex + backCameraAttrs.Count; i < cameraParamUIItems.Length; i++)
                cameraParamUIItems[i].transform.parent.parent.gameObject.SetActive(false);

        }

        /// <summary>
        /// Links each generated camera model to its slider and bounding corners and sets the drag
        /// size from the camera's scale. For example, totalScale 2 and camDefaultSize 0.5 give size
        /// 1. A roundness of 0.3 adds 0.2 to the width, giving (1.2, 1). Both loops read
        /// horizontalRoundnessBack from the front object.
        /// </summary>
        private void RefreshDragMovers()
        {
            for (int i = 0; i < frontCameraAttrs.Count; i++)
            {
                var dragMover = frontCameraGenerator.cameras[i].GetComponent<DragMover>();
                dragMover.slider2D = cameraParamUIItems[i];
                dragMover.bottomLeft = phoneCornerLocator.bottomLeft;
                dragMover.topRight = phoneCornerLocator.topRight;

                float roundness =
                    PhoneParamController.singleton.front.horizontalRoundnessBack / 1.5f;
                var size = frontCameraGenerator.cameraAttrs[i].totalScale * frontCameraGenerator.camDefaultSize;
                dragMover.size = new Vector2(size + roundness, size);
            }

            for (int i = 0; i < backCameraAttrs.Count; i++)
            {
                var index = i + backCamStartIndex;
                cameraParamUIItems[index].Refresh(true);
                var dragMover = backCameraGenerator.cameras[i].GetComponent<DragMover>();
                dragMover.slider2D = cameraParamUIItems[index];
                dragMover.bottomLeft = phoneCornerLocator.bottomRight;
                dragMover.topRight = phoneCornerLocator.topLeft;

                float roundness =
                    PhoneParamController.singleton.front.horizontalRoundnessBack / 1.5f;

                var size = backCameraGenerator.cameraAttrs[i].totalScale * backCameraGenerator.camDefaultSize;
                dragMover.size = new Vector2(size + roundness, size);
            }
        }


        private void Start()
        {
            // Subscribed in Start and removed in OnDestroy, so the handler lasts exactly as long
            // as this component.
            PhoneParamController.singleton.onShapeChanged += OnSizeChanged;
        }

        private void OnDestroy()
        {
            PhoneParamController.singleton.onShapeChanged -= OnSizeChanged;
        }


        /// <summary>
        /// Refreshes every slider, including hidden ones, before recomputing the drag mover bounds
        /// and sizes.
        /// </summary>
        private void OnSizeChanged()
        {
            for (int i = 0; i < cameraParamUIItems.Length; i++)
                cameraParamUIItems[i].Refresh(true);

            RefreshDragMovers();
        }
    }
}
