using UnityEngine;

/// <summary>
/// A coin flying to the counter; it only shows the collect and returns itself to the "UI" pool
/// on arrival (the coins are credited by the caller).
/// </summary>
public class CoinEffectCollect : MonoBehaviour
{
    public float flyTime = 0.6f;
    public double value;
    private Vector3 start;
    private Vector3 target;
    private float time;

    public void Init(Vector3 targetPos, double pValue)
    {
        value = pValue;
        start = transform.position;
        target = targetPos;
        time = 0;
    }

    void Update()
    {
        time += Time.deltaTime;
        transform.position = Vector3.Lerp(start, target, time / flyTime);
        if (time >= flyTime)
        {
            OnArrive();
        }
    }

    protected virtual void OnArrive()
    {
        MyPool.DespawnObj("UI", transform);
    }
}
