using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// 빌보드: 3D 오브젝트를 카메라의 방향으로 바라보게 하는 스크립트
/// </summary>
public class Billboard : MonoBehaviour
{
    [FormerlySerializedAs("lookAtZ")] public bool lookAtY = true;
    public bool isCanvas = false;
    private Camera _camera;
    
    // Start is called before the first frame update
    void Start()
    {
        _camera = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        if (_camera)
        {
            if (isCanvas)
            {
                transform.forward = _camera.transform.forward;
            }
            else
            {
                if (lookAtY)
                {
                    transform.LookAt(_camera.transform);
                }
                else
                {
                    var camPos = _camera.transform.position;
                    camPos.y = transform.position.y;
                    transform.LookAt(camPos);
                }
            }
        }
    }
}
