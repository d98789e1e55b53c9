/*
 * Spawns pooled visual effects by name. "smoke" puts a smoke burst above the object, while "work1"
 * and "work2" put a work effect beside it. Each effect is parented to the great-grandparent
 * transform, scaled to 0.2 and turned to match the facing, which comes from the sign of the
 * parent's x scale. Unrecognised names spawn nothing.
 */
using UnityEngine;
using System;

public class EventSpawner : MonoBehaviour
{

    public EventSpawner()
    {

    }

    public void CallAction(string name)
    {
        if (name.Equals("smoke"))
        {
            Transform effect = MyPool.SpawnObj("GamePool", "SmokeRun", transform.parent.parent.parent);
            effect.localScale = Vector3.one * 0.2f;
            effect.position = transform.position + Vector3.up * 0.5f;
            // A negative x scale on the parent means it is mirrored, so the effect points the
            // other way.
            if (transform.parent.localScale.x < 0)
            {
                effect.right = -transform.right;
            }
            else
            {
                effect.right = transform.right;
            }
        }
        else if (name.Equals("work2"))
        {
            string nameEff = "EffectWork1";
            int boost = Constant.GetIntPref("Boost_Count", 0);
            // The coin variant is used while the coin boost runs or the stored boost count is
            // above zero.
            if (BoostManager.IsBoost(BoostManager.BoostType.COIN) || boost > 0)
                nameEff = "EffectWorkCoin1";
            Transform effect = MyPool.SpawnObj("GamePool", nameEff, transform.parent.parent.parent);
            effect.localScale = Vector3.one * 0.2f;
            if (transform.parent.localScale.x < 0)
            {
                effect.right = -transform.right;
                // The offset depends on facing: 1.5 below when mirrored, otherwise 1.2 above and
                // 0.3 to the right.
                effect.position = transform.position + Vector3.up * -1.5f;
            }
            else
            {
                effect.right = transform.right;
                effect.position = transform.position + Vector3.up * 1.2f + Vector3.right * 0.3f;
            }
        }
        else if (name.Equals("work1"))
        {
            string nameEff = "EffectWork2";
            int boost = Constant.GetIntPref("Boost_Count", 0);
            if (BoostManager.IsBoost(BoostManager.BoostType.COIN) || boost > 0)
                nameEff = "EffectWorkCoin2";
            Transform effect = MyPool.SpawnObj("GamePool", nameEff, transform.parent.parent.parent);
            effect.localScale = Vector3.one * 0.2f;
            if (transform.parent.localScale.x < 0)
            {
                effect.right = -transform.right;
                // Here the effect sits 0.6 along the object's right axis, on the side it faces.
                effect.position = transform.position - transform.right * 0.6f;
            }
            else
            {
                effect.right = transform.right;
                effect.position = transform.position + transform.right * 0.6f;
            }
        }
    }
}
