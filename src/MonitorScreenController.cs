/*
 * Changes a desk monitor's texture once per game day according to who sits at the desk. With no
 * employee it shows the off texture. With an idle employee it shows one of the free-screen
 * textures. With a working employee it counts a timer down, and at zero it picks a random screen
 * and resets the timer to a random length within changeScreenTimer. Textures are set through a
 * MaterialPropertyBlock on one material slot. Each frame, Update scales an optional progress bar
 * by the occupant's work ratio.
 */
using Office;
using UnityEngine;

public class MonitorScreenController : MonoBehaviour
{
    public int matIndex;
    public WorkDesk desk;
    public MeshRenderer meshRenderer;
    private MaterialPropertyBlock _materialPropertyBlock;
    private static readonly int BaseMap = Shader.PropertyToID("_BaseMap");
    private static readonly int EmissionMap = Shader.PropertyToID("_EmissionMap");
    private int _timer;
    private bool _isOff;
    public Transform progressBar;
    private Texture2D offScreen => MonitorScreenTextures.singleton.offScreen;
    private Texture2D[] screens => MonitorScreenTextures.singleton.screens;
    private int[] freeScreens => MonitorScreenTextures.singleton.freeScreens;
    private Vector2Int changeScreenTimer => MonitorScreenTextures.singleton.changeScreenTimer;

    private void Reset()
    {
        desk = GetComponentInParent<WorkDesk>();
        meshRenderer = GetComponent<MeshRenderer>();
    }

    // Start is called before the first frame update
    private void Start()
    {
        GameManager.singleton.onDayPassed += OnDayPassed;
        meshRenderer.materials[matIndex].EnableKeyword("_EMISSION");
        _materialPropertyBlock = new MaterialPropertyBlock();
        // Starting at 1 makes the first OnDayPassed call below reach zero, so a working employee
        // gets a screen at once.
        _timer = 1;
        OnDayPassed();
    }

    private void OnDestroy()
    {
        GameManager.singleton.onDayPassed -= OnDayPassed;
    }

    private void OnDayPassed()
    {
        if (desk.employeeOnDesk)
        {
            if (desk.employeeOnDesk.employeeAnimator.isWorking)
            {
                _timer--;
                if (_timer <= 0)
                {
                    // The int overload of Random.Range excludes its max, hence the +1: the default
                    // (1, 5) gives 1 to 5 days.
                    _timer = Random.Range(changeScreenTimer.x, changeScreenTimer.y + 1);

                    Texture2D randomScreen = screens[Random.Range(0, screens.Length)];


                    _materialPropertyBlock.SetTexture(BaseMap, randomScreen);
                    _materialPropertyBlock.SetTexture(EmissionMap, randomScreen);
                    meshRenderer.SetPropertyBlock(_materialPropertyBlock, matIndex);
                }
            }
            else
            {
                // A positive timer means the last state was working and zero means idle, so a free
                // screen is only picked when coming from working or off; zeroing the timer
                // afterwards stops it changing every idle day.
                if (_timer > 0 || _isOff)
                {
                    _isOff = false;
                    Texture2D randomScreen = screens[freeScreens[Random.Range(0, freeScreens.Length)]];
                    _materialPropertyBlock.SetTexture(BaseMap, randomScreen);
                    _materialPropertyBlock.SetTexture(EmissionMap, randomScreen);
                    meshRenderer.SetPropertyBlock(_materialPropertyBlock, matIndex);
                }

                _timer = 0;
            }
        }
        else
        {
            _timer = 0;
            if (_isOff)
                return;
            _isOff = true;
            _materialPropertyBlock.SetTexture(BaseMap, offScreen);
            _materialPropertyBlock.SetTexture(EmissionMap, offScreen);
            meshRenderer.SetPropertyBlock(_materialPropertyBlock, matIndex);
        }
    }

    private Vector3 _scale = Vector3.one;

    private void Update()
    {
        if (progressBar == null)
            return;

        float ratio = 0;
        if (desk.employeeOnDesk && desk.employeeOnDesk.employeeAnimator.isWorking)
        {
            ratio = desk.employeeOnDesk.currentWorkRatio;
        }

        _scale.x = ratio;
        progressBar.localScale = _scale;
    }
}
