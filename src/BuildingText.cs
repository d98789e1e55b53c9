/*
 * A text label that trails a map object. Each frame it projects the target, lifted by 0.2, through
 * the map camera to screen space, then back into world space through the main camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingText : MonoBehaviour
{
    public Text textMess;
    Transform target;
    public void Init(Transform pTarget, string txt)
    {
        textMess.text = txt;
        target = pTarget;
    }

    public void UpgradeText(string txt)
    {
        textMess.text = txt;
    }

    private void Update()
    {
        if (target != null)
        {
            Vector3 pos = MapView.instance.mapCamera.WorldToScreenPoint(target.position + Vector3.up * 0.2f);
            // Sets the depth ScreenToWorldPoint uses in front of the main camera; the result is
            // then pinned to z -1.3.
            pos.z = 8.7f;
            Vector3 pos1 = Camera.main.ScreenToWorldPoint(pos);
            pos1.z = -1.3f;
            transform.position = pos1;
        }
    }
}
