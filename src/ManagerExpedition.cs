using UnityEngine;

/// <summary>
/// The guardian walking on an expedition ("Manager1"): records whom it shows.
/// </summary>
public class ManagerExpedition : MonoBehaviour
{
    public ManagerData data;

    public void Init(ManagerData pData)
    {
        data = pData;
    }
}
