/*
 * Animates a score bubble that rises above a worker or UI element, hovers, then flies to the
 * matching score display and adds its amount there. Init resets the reused object and builds one
 * DOTween sequence: pop in, hold while following the source, fly to the target from GetTargetPos,
 * credit the amount, then fade and deactivate. A click during the hold or the flight calls Expand
 * once, which raises the amount before it is credited.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class ContributeBubbleUI : MonoBehaviour
    {
        public TextMeshProUGUI contributeText;
        public Image bubble;
        public Button button;

        private int _amount;
        private bool _expanded;

        private int _spriteIndex;

        public void Expand()
        {
            // Only one expansion is allowed per bubble, and only once the pop-in has reached full
            // size; _expanded is also set on arrival so a late click adds nothing.
            if (_expanded || !Util.RoughEquals(transform.localScale.x, 1))
                return;

            // Adds half the current amount, at least 1: 5 becomes 7 and 1 becomes 2.
            _amount += Mathf.Max(1, _amount / 2);
            _expanded = true;
            button.interactable = false;
            contributeText.transform.DOShakeRotation(0.1f, 30f, 10);
            contributeText.transform.DOShakeScale(0.1f, 0.3f, 10);
            contributeText.text = $"<sprite={_spriteIndex}>x{_amount}";
        }

        public void Init(Transform comingFrom, int spriteIndex, int amount, TaskData task, bool isWorldTrans = true)
        {
            var pos = comingFrom.position;
            // the pos is in world space or canvas space
            if (isWorldTrans)
                pos = CanvasManager.singleton.WorldPosToCanvasPos(comingFrom.transform.position + Vector3.up * 2);
            else
                pos += Vector3.up * 2;

            _spriteIndex = spriteIndex;
            button.interactable = true;
            _amount = amount;
            Util.Play(SoundEffectsManager.singleton.contribute, Random.Range(0.8f, 1.2f));
            // Sprite indices are taken to start at ProjectType.Hardware, which maps to the first
            // palette colour.
            bubble.color = ColorPalette.singleton.colorsByScoreType[spriteIndex - (int)ProjectType.Hardware];
            gameObject.SetActive(true);
            transform.SetParent(CanvasManager.singleton.transform);
            // Zero scale with _expanded cleared makes a reused bubble behave like a new one and
            // blocks Expand until the pop-in ends.
            transform.localScale = Vector3.zero;
            _expanded = false;

            contributeText.text = $"<sprite={spriteIndex}>x{amount}";
            contributeText.alpha = 1;
            transform.position = pos;

            var seq = DOTween.Sequence();
            seq.Append(transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).OnUpdate(() =>
            {
                // recompute the position to align with other ui after the transformation
                if (isWorldTrans)
                    pos = CanvasManager.singleton.WorldPosToCanvasPos(comingFrom.transform.position + Vector3.up * 2);
                transform.position = pos;
            }));

            // A relative move by zero lasts 0.8 s without shifting anything, so it acts as a hold
            // in which the update keeps the bubble above a moving source.
            seq.Append(transform.DOMove(Vector3.zero, 0.8f).SetRelative().SetEase(Ease.OutCubic).OnUpdate(() =>
            {
                // recompute the position to align with other ui after the transformation
                if (isWorldTrans)
                    pos = CanvasManager.singleton.WorldPosToCanvasPos(comingFrom.transform.position + Vector3.up * 2);
                transform.position = pos;
            }));

            // The amount is credited when the flight ends, so any Expand before then is included;
            // index 10 adds to refreshTokens, and an index outside the listed cases credits
            // nothing.
            seq.Append(transform.DOMove(GetTargetPos(task, spriteIndex), 0.4f).SetEase(Ease.InCubic).OnComplete(() =>
            {
                switch (spriteIndex)
                {
                    case (int)ProjectType.Hardware:
                        task.phoneData.hardwareScore += _amount;
                        break;
                    case (int)ProjectType.Software:
                        task.phoneData.softwareScore += _amount;
                        break;
                    case (int)ProjectType.Designer:
                        task.phoneData.appearanceScore += _amount;
                        break;
                    case (int)ProjectType.Invest:
                        GameManager.singleton.researchCnt += _amount;
                        break;
                    case (int)ProjectType.Performance:
                        task.attrDevelopData.developScore += _amount;
                        break;
                    case 10:
                        GameManager.singleton.refreshTokens += _amount;
                        break;

                }

                _expanded = true;
            }));

            // The fade and a slight growth run together, then the bubble is deactivated so it can
            // be reused.
            seq.Append(bubble.DOFade(0, 0.1f));
            seq.Join(contributeText.DOFade(0, 0.1f));
            seq.Join(transform.DOScale(Vector3.one * 1.1f, 0.1f));
            seq.OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }

        private Vector3 GetTargetPos(TaskData task, int index)
        {
            // Research and index 10 go to fixed counters in the main UI, nudged slightly upward.
            if (index == (int)ProjectType.Invest)
                return UIManager.singleton.research.transform.position + Vector3.up * 0.1f;

            if (index == 10)
                return UIManager.singleton.refreshTokens.transform.position + Vector3.up * 0.1f;

            // The first active phone item developing this task decides the target; Software and
            // Designer use their own score text, and any other index uses the hardware score.
            foreach (var p in PhoneListUI.singleton.phoneUIItems)
            {
                if (p.isActiveAndEnabled && p.phoneState == PhoneUIItem.PhoneState.Developing && p.taskUIItem.task == task)
                {
                    var target = p.taskUIItem.hardwareScore;
                    if (index == (int)ProjectType.Software) target = p.taskUIItem.softwareScore;
                    if (index == (int)ProjectType.Designer) target = p.taskUIItem.appearanceScore;
                    return target.rectTransform.position - Vector3.up * 0.1f;
                }
            }

            // With no phone match, a Performance bubble heads for the attribute-development score
            // if that view exists.
            if (index == (int)ProjectType.Performance && AttrDevelopUIItem.singleton)
            {
                return AttrDevelopUIItem.singleton.scoreText.rectTransform.position - Vector3.up * 0.1f;
            }

            // Otherwise the bubble flies to the world origin.
            return Vector3.zero;
        }
    }
}
