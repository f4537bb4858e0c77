/*
 * Holds monthly rent amounts and fetches the sibling OfficeUnlocker on Awake.
 */
using UnityEngine;

public class RentController : MonoBehaviour
{
    public OfficeUnlocker officeUnlocker;
    public long[] rentPerMonth;

    private void Awake()
    {
        officeUnlocker = GetComponent<OfficeUnlocker>();
    }
}
