/*
 * Drives the Animator's integer employeeState parameter. While the employee holds a task the state
 * is Working. Otherwise a timer, counted in unscaled frame time, picks a random sitting pose each
 * time it expires. Animator playback speed follows the game speed.
 */
using UnityEngine;

public class EmployeeAnimator : MonoBehaviour
{
    //这里的名称和数字有对应关系
    public enum EmployeeState
    {
        Sitting
        , Sitting1
        , Sitting2
        , Sitting3
        , Sitting4
        , Working
    }

    public Vector2 sitDuration;
    public Employee employee;

    public Animator animator;
    private static readonly int kEmployeeState = Animator.StringToHash("employeeState");
    private EmployeeState _employeeState;
    private float _sitAnimTimer;

    /// <summary>
    /// The Animator is written only on an actual change, so Update can assign the state every
    /// frame.
    /// </summary>
    public EmployeeState employeeState
    {
        get => _employeeState;
        set
        {
            if (_employeeState == value)
                return;
            _employeeState = value;
            animator.SetInteger(kEmployeeState, (int)value);
        }
    }

    /// <summary>
    /// Runs when the component is reset in the editor and fills the references from the same
    /// GameObject.
    /// </summary>
    private void Reset()
    {
        animator = GetComponent<Animator>();
        employee = GetComponent<Employee>();
    }

    public bool isWorking => employeeState == EmployeeState.Working;

    void Update()
    {
        animator.speed = GameManager.singleton.gameSpeed;

        if (employee.haveTask)
        {
            employeeState = EmployeeState.Working;
        }
        else
        {
            // The timer is left untouched while working, so idle resumes with whatever time
            // remained.
            _sitAnimTimer -= Time.deltaTime;
            if (_sitAnimTimer <= 0)
            {
                _sitAnimTimer = Random.Range(sitDuration.x, sitDuration.y);
                // The int Range excludes 5, giving only the five Sitting values and never Working.
                employeeState = (EmployeeState)Random.Range(0, 5);
            }
        }
    }
}
