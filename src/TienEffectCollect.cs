using UnityEngine;

/// <summary>
/// Cash flying to the counter ("CashEffectCollect"): credits its cash on arrival.
/// </summary>
public class TienEffectCollect : CoinEffectCollect
{
    private int cash;

    public void Init(Vector3 targetPos, int pValue)
    {
        cash = pValue;
        Init(targetPos, (double)pValue);
    }

    protected override void OnArrive()
    {
        VangManager.GetInstance().TotalTien += cash;
        cash = 0;
        base.OnArrive();
    }
}
