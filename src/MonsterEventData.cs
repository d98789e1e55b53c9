/// <summary>
/// The running monster event: the enemy sits in room roomID + 1 (local to mine mineID). The
/// defence (hp) loses damage at each enemy attack; canTakeDamage turns true once the enemy attacks.
/// </summary>
public class MonsterEventData
{
    public int mineID;
    public int roomID;
    public bool canTakeDamage;
    public bool fighting;
    public Enemy enemy;
    public float hp;
    public float hpMax;
    public int damage;
    public float attackTime;
    public float attackTimeLeft;
}
