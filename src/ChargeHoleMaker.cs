using UnityEngine;

public class ChargeHoleMaker : MonoBehaviour
{
    public GameObject phoneSide;
    public GameObject chargeHoleObject;

    private float startY;
    private PhoneDeformer phoneDeformer;

    // Start is called before the first frame update
    void Start()
    {
        startY = chargeHoleObject.transform.localPosition.y;
        phoneDeformer = phoneSide.GetComponent<PhoneDeformer>();
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 holePos = chargeHoleObject.transform.localPosition;
        holePos.y = startY - phoneDeformer.sideRoundness * 0.1f;
        chargeHoleObject.transform.localPosition = holePos;
    }
}
