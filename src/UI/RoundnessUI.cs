/*
 * Connects a set of sliders to one or more RoundnessShaper components and to one attachment entry,
 * chosen by attachmentIndex, in PhoneParamController.singleton's phone parameters. Each handler
 * writes the value to every shaper, refreshes the shaper, and stores the same value in that entry,
 * so the shape and the stored parameters stay in step. Awake subscribes the handlers and seeds the
 * entry's size and roundness from the first shaper. OnDestroy removes the same handlers. Position
 * comes from an optional 2D slider, whose Refresh is pumped from FixedUpdate.
 */
using UnityEngine;

namespace UI
{
    public class RoundnessUI : MonoBehaviour
    {
        public Slider2D contPosSlier;
        public AttrSlider widthSlider;
        public AttrSlider heightSlider;
        public AttrSlider roundnessSlider;
        public AttrSlider smoothnessSlider;
        public int attachmentIndex;
        public Transform bottomLeft;
        public Transform topRight;
        
        public Transform transToMove;
        
        public RoundnessShaper[] roundnessShapers;

        private void Awake()
        {
            // The position and smoothness sliders are optional; the width, height and roundness
            // sliders are used without a check.
            if (contPosSlier)
                contPosSlier.OnValueChanged += SetPos;
            widthSlider.onSlided += SetWidth;
            heightSlider.onSlided += SetHeight;
            roundnessSlider.onSlided += SetRoundness;
            if (smoothnessSlider)
                smoothnessSlider.onSlided += SetSmoothness;

            // Needs at least one shaper. Only size and roundness are seeded here; smoothness and
            // position reach the entry only after their sliders fire.
            PhoneParamController.singleton.phoneParam.phoneAttachmentParams[attachmentIndex].size =
                new Vector2(roundnessShapers[0].width, roundnessShapers[0].height);
            PhoneParamController.singleton.phoneParam.phoneAttachmentParams[attachmentIndex].roundness =
                roundnessShapers[0].frontRoundness;
        }
        
        private void OnDestroy()
        {
            if (contPosSlier)
                contPosSlier.OnValueChanged -= SetPos;
            widthSlider.onSlided -= SetWidth;
            heightSlider.onSlided -= SetHeight;
            roundnessSlider.onSlided -= SetRoundness;
            if (smoothnessSlider)
                smoothnessSlider.onSlided -= SetSmoothness;
        }

        /// <summary>
        /// Requires contPosSlier to be assigned, because it is used here without the check that
        /// Awake makes.
        /// </summary>
        private void Refresh()
        {
            SetPos(contPosSlier.targetPos);
        }
        
        private void SetSmoothness(float smoothness)
        {
            foreach (var shaper in roundnessShapers)
            {
                shaper.smoothness = smoothness;
                shaper.Refresh();
            }

            PhoneParamController.singleton.phoneParam.phoneAttachmentParams[attachmentIndex]
                .smoothness = smoothness;
        }

        private void SetPos(Vector2 pos)
        {
            // The stored localPos is read back from the transform after placement, so whatever
            // limit SetPosLimited applies is also what gets stored.
            Util.SetPosLimited(pos, transToMove, bottomLeft, topRight, roundnessShapers[0].width, roundnessShapers[0].height, 0);
            PhoneParamController.singleton.phoneParam.phoneAttachmentParams[attachmentIndex]
                .localPos = transToMove.localPosition;
        }

        /// <summary>
        /// Unity calls Reset in the editor when the component is added or reset; it collects
        /// shapers on this object and its parents.
        /// </summary>
        private void Reset()
        {
            roundnessShapers = GetComponentsInParent<RoundnessShaper>();
        }

        public void SetWidth(float width)
        {
            foreach (var shaper in roundnessShapers)
            {
                shaper.width = width;
                shaper.Refresh();
            }
            // Changes only size.x, so the height already stored is kept.
            PhoneParamController.singleton.phoneParam.phoneAttachmentParams[attachmentIndex].size.x = width;
        }

        public void SetHeight(float height)
        {
            foreach (var shaper in roundnessShapers)
            {
                shaper.height = height;
                shaper.Refresh();
            }
            PhoneParamController.singleton.phoneParam.phoneAttachmentParams[attachmentIndex].size.y = height;
        }

        public void SetRoundness(float roundness)
        {
            foreach (var shaper in roundnessShapers)
            {
                shaper.frontRoundness = roundness;
                shaper.Refresh();
            }

            PhoneParamController.singleton.phoneParam.phoneAttachmentParams[attachmentIndex]
                .roundness = roundness;
        }
        
        /// <summary>
        /// Slider2D.Refresh raises OnValueChanged on every call, so SetPos runs each physics step
        /// even when the position has not changed.
        /// </summary>
        private void FixedUpdate()
        {
            if (contPosSlier)
                contPosSlier.Refresh();
        }
    }
}
