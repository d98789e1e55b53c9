/*
 * Runs timed boosts and periodic auto-damage on the current monster event. Update counts down
 * every boost timer and the chicken timer by scaled frame time, then shows or hides the dog, gun
 * and chicken objects. Each timer feeds an accumulator that turns elapsed time into a whole number
 * of hits. Other scripts reach this through the static _instance set in Awake.
 */
using UnityEngine;

/// <summary>
/// Timed boosts on scaled time. While AUTO_TAP (or the bought gun), DOG or the chicken runs, the
/// running monster takes hits at a steady rate; COIN is the production boost.
/// </summary>
public class BoostManager : MonoBehaviour
{
    public enum BoostType
    {
        DOG, AUTO_TAP, COIN
    }

    public static BoostManager _instance;
    /// <summary>
    /// Indexed by BoostType, so the three entries are DOG, AUTO_TAP and COIN durations in seconds.
    /// </summary>
    public float[] boostTime = { 30f, 30f, 1800f };
    public float[] timeLeft = new float[3];
    public float chickenLeft;
    public float tapDamage = 1f;
    public float tapRate = 5f;
    public float dogDamage = 3f;
    public float dogRate = 1f;
    public GameObject dog;
    public GameObject gun;
    public GameObject chicken;
    private float tapTime, dogTime;

    void Awake()
    {
        _instance = this;
    }

    public static bool IsBoost(BoostType type)
    {
        // Reads false before Awake has set the instance.
        return _instance != null && _instance.timeLeft[(int)type] > 0;
    }

    public void AddBoost(BoostType type)
    {
        // Adding stacks on the time left: two COIN adds from zero give 3600 seconds.
        timeLeft[(int)type] += boostTime[(int)type];
    }

    public void StartChicken(float seconds)
    {
        // Starting the chicken keeps the longer of the remaining and the new duration rather than
        // adding them.
        chickenLeft = Mathf.Max(chickenLeft, seconds);
    }

    public void EndBoostDamage()
    {
        timeLeft[(int)BoostType.DOG] = 0;
        timeLeft[(int)BoostType.AUTO_TAP] = 0;
        chickenLeft = 0;
        // UpdateView hides the dog, gun and chicken at once instead of waiting for the next frame.
        UpdateView();
    }

    void Update()
    {
        for (int i = 0; i < timeLeft.Length; i++)
        {
            // Timers stop at zero rather than going negative.
            timeLeft[i] = Mathf.Max(0, timeLeft[i] - Time.deltaTime);
        }
        chickenLeft = Mathf.Max(0, chickenLeft - Time.deltaTime);
        UpdateView();

        bool autoTap = IsBoost(BoostType.AUTO_TAP) || GameManager.instance.isAutoPack;
        // Accumulators reset to zero whenever their source stops, so no leftover time carries into
        // the next run.
        tapTime = autoTap ? tapTime + Time.deltaTime : 0;
        // The chicken drives the same hits as the dog boost.
        dogTime = IsBoost(BoostType.DOG) || chickenLeft > 0 ? dogTime + Time.deltaTime : 0;
        // With tapRate 5 a hit comes every 0.2 seconds; a 0.5 second frame gives two hits and
        // keeps 0.1 for the next frame.
        while (tapTime >= 1f / tapRate)
        {
            tapTime -= 1f / tapRate;
            // Gun pack level multiplies tap damage, counting as at least 1.
            Hit(tapDamage * Mathf.Max(1, GameManager.instance.gunPackLevel));
        }
        while (dogTime >= 1f / dogRate)
        {
            dogTime -= 1f / dogRate;
            Hit(dogDamage);
        }
    }

    void UpdateView()
    {
        dog.SetActive(IsBoost(BoostType.DOG));
        gun.SetActive(IsBoost(BoostType.AUTO_TAP));
        chicken.SetActive(chickenLeft > 0);
    }

    /// <summary>Hits the running monster once it is fighting and still alive.</summary>
    void Hit(float damage)
    {
        MonsterEventData monster = GameManager.instance.MonsterEvent;
        if (monster != null && monster.canTakeDamage && monster.enemy != null && monster.enemy.gameObject.activeInHierarchy
            && monster.enemy.hp > 0)
        {
            monster.enemy.TakeDamage(damage);
        }
    }
}
