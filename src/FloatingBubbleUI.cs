/*
 * A clickable bubble carrying an amount of one score type. Show places it at a random screen
 * point, colors it and sets it drifting. Update bounces it off the canvas edges and hides it after
 * lifeTime of game-scaled time. GetBubble flies it to the matching counter and credits the amount
 * to the task's phone scores, development score, research count or refresh tokens. The bubble is
 * tied to one task and hides if that task is removed. isActive stays true from Show until a hide
 * or collect animation finishes.
 */
using DG.Tweening;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class FloatingBubbleUI : MonoBehaviour {
    public Button btn;
    public Image bg;
    public TMPro.TextMeshProUGUI txt;
    public bool isActive;
    public float lifeTime = 10f;
    public float speed = 30f;

    /// <summary>
    /// Game-scaled time elapsed since Show, compared against lifeTime.
    /// </summary>
    private float _cd;
    private int _spriteIndex;
    private TaskData _task;
    private int _amount;
    /// <summary>
    /// Both components come from Random.value, so they start non-negative and the first drift heads
    /// up and right; edge bounces flip the signs later.
    /// </summary>
    private Vector3 direction;
    private bool isFloating = true;

    /// <summary>
    /// Half the rect size, used as the lower margin; canvasSize subtracts it to give the upper
    /// bound.
    /// </summary>
    private Vector2 size => (transform as RectTransform).sizeDelta / 2;
    private Vector2 canvasSize => CanvasManager.singleton.size - size;
    private RectTransform trans => transform as RectTransform;

    private void Start() {
        TaskManager.singleton.onTaskRemoved += OnTaskRemoved;
    }

    private void OnTaskRemoved(TaskData taskData) {
        if (_task != null && taskData == _task) {
            _task = null;
            Util.HideTween(transform, null);
        }
    }

    public void Show(int spriteIndex, TaskData task, int amount) {
        btn.interactable = true;
        transform.SetParent(CanvasManager.singleton.transform);
        transform.SetAsFirstSibling();
        transform.position = CanvasManager.singleton.ScreenPosToCanvasPos(new Vector3(Random.Range(0, Screen.width),
            Random.Range(0, Screen.height), 0));
        // Palette colors are indexed starting from the Hardware sprite index, so spriteIndex must
        // be at least (int)ProjectType.Hardware.
        bg.color = ColorPalette.singleton.colorsByScoreType[spriteIndex - (int)ProjectType.Hardware];
        txt.text = $"<sprite={spriteIndex}>\n{amount}";
        txt.alpha = 1f;
        
        Util.Play(SoundEffectsManager.singleton.contribute, Random.Range(0.8f, 1.2f));

        direction = new Vector3(Random.value, Random.value, 0f);
        direction.Normalize();
        Util.ShowBounced(transform);
        isFloating = true;
        _amount = amount;
        _cd = 0;
        _task = task;
        _spriteIndex = spriteIndex;
        isActive = true;
    }

    private void Update() {
        // With no task (never shown, or its task removed) the bubble is hidden instead of moving.
        if (_task == null) {
            Hide();
            return;
        }

        // Movement stops once the bubble is collected, so the fly-to-counter tween is not pushed
        // off course.
        if (isFloating == false) return;
        transform.position += direction * speed * Time.deltaTime * GameManager.singleton.gameSpeed;

        var pos = trans.anchoredPosition;
        // The direction flips only while still heading outward, so a bubble already past an edge
        // does not flip back and forth every frame.
        if ((pos.x < size.x && direction.x < 0) || (pos.x > canvasSize.x && direction.x > 0)) {
            direction.x *= -1;
        }

        if ((pos.y < size.y && direction.y < 0) || (pos.y > canvasSize.y && direction.y > 0)) {
            direction.y *= -1;
        }

        // Ageing uses game-scaled time, so bubbles expire sooner at higher game speed.
        _cd += Time.deltaTime * GameManager.singleton.gameSpeed;
        if (_cd > lifeTime) {
            Hide();
        }
    }

    public void GetBubble() {
        if (_task == null) return;
        btn.interactable = false;
        isFloating = false;
        // The task is captured locally because the credit callback runs after the flight, by which
        // time OnTaskRemoved may have cleared _task.
        var task = _task;
        var seq = DOTween.Sequence();
        seq.Append(transform.DOShakeRotation(0.2f, 30f, 10));
        seq.Join(transform.DOShakeScale(0.2f, 0.5f, 10));
        seq.AppendInterval(0.2f);
        // The sequence runs a 0.2 s shake, a 0.2 s pause, then a 0.4 s flight that credits the
        // amount on arrival, then a 0.1 s fade before deactivating. The target position is read
        // once, when the sequence is built.
        seq.Append(transform.DOMove(GetTargetPos(_task, _spriteIndex), 0.4f).SetEase(Ease.InCubic).OnComplete(
            () => {
                if (_spriteIndex == (int)ProjectType.Hardware) {
                    task.phoneData.hardwareScore += _amount;
                }

                if (_spriteIndex == (int)ProjectType.Software) {
                    task.phoneData.softwareScore += _amount;
                }

                if (_spriteIndex == (int)ProjectType.Designer) {
                    task.phoneData.appearanceScore += _amount;
                }

                if (_spriteIndex == (int)ProjectType.Invest) {
                    GameManager.singleton.researchCnt += _amount;
                }

                if (_spriteIndex == (int)ProjectType.Performance) {
                    task.attrDevelopData.developScore += _amount;
                }

                // Sprite index 10 credits refresh tokens, matching the target GetTargetPos picks
                // for 10.
                if (_spriteIndex == 10) {
                    GameManager.singleton.refreshTokens += _amount;
                }
            }));
        seq.Append(bg.DOFade(0f, 0.1f));
        seq.Join(txt.DOFade(0f, 0.1f));
        seq.Join(transform.DOScale(Vector3.one * 1.1f, 0.1f));
        seq.OnComplete(() => {
            gameObject.SetActive(false);
            isActive = false;
        });
    }

    /// <summary>
    /// Investment and index 10 fly to fixed counters. Other types look for the developing phone
    /// item showing this task and use its software or appearance score text, or hardware by
    /// default. Performance with no such phone falls back to the attribute-development score.
    /// Anything else goes to the world origin.
    /// </summary>
    private Vector3 GetTargetPos(TaskData task, int index) {
        if (index == (int)ProjectType.Invest) {
            return UIManager.singleton.research.transform.position + Vector3.up * 0.1f;
        }

        if (index == 10) {
            return UIManager.singleton.refreshTokens.transform.position + Vector3.up * 0.1f;
        }

        foreach (var phoneUIItem in PhoneListUI.singleton.phoneUIItems) {
            if (phoneUIItem.isActiveAndEnabled && phoneUIItem.phoneState == PhoneUIItem.PhoneState.Developing &&
                phoneUIItem.taskUIItem.task == task) {
                var text = phoneUIItem.taskUIItem.hardwareScore;
                if (index == (int)ProjectType.Software) {
                    text = phoneUIItem.taskUIItem.softwareScore;
                }

                if (index == (int)ProjectType.Designer) {
                    text = phoneUIItem.taskUIItem.appearanceScore;
                }

                // Targets sit 0.1 below score texts, while fixed counters use 0.1 above.
                return text.rectTransform.position - Vector3.up * 0.1f;
            }
        }

        if (index == (int)ProjectType.Performance && AttrDevelopUIItem.singleton) {
            return AttrDevelopUIItem.singleton.scoreText.rectTransform.position - Vector3.up * 0.1f;
        }

        return Vector3.zero;
    }

    private void Hide() {
        btn.interactable = false;
        Util.HideTween(transform, () => { isActive = false; });
    }
}
