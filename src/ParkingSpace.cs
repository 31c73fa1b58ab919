using UnityEngine;

/// <summary>
/// Level 510 adds this to each of its 24 spaces and tags them "PS".
/// </summary>
public class ParkingSpace : MonoBehaviour
{
    public bool isPS;   // the slot to park in
    public bool isPC;   // a parked car stands here
}
