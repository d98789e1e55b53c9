/*
 * At start, moves ready up beside this object, tilts it, and enlarges active fivefold.
 */
using UnityEngine;

public class ManagerActive : MonoBehaviour
{
    public GameObject ready;
    public GameObject active;

    private void Start()
    {
        ready.transform.parent = transform.parent;
        // Runs after reparenting, so this -90 degree X tilt is relative to the new parent.
        ready.transform.localEulerAngles = Vector3.right * -90;
        active.transform.localScale = Vector3.one * 5;
    }
}
