/*
 * Drives one pooled monster in a room: Init places it at a random spot and SetFightData sets its
 * health, then Update runs a small state machine. Move sends it walking left, while Fight picks a
 * point and switches to the attack state, where it walks there and then strikes at a fixed
 * interval. TakeDamage lowers health and refreshes the bar until it reaches zero. Die then plays
 * the death animation and sound, counts the kill, and hands the object back to the pool a second
 * later.
 */
using UnityEngine;
using System;
public class Enemy : MonoBehaviour
{
    public HealthBar healthBar;
    public Animator anim;
    /// <summary>
    /// Only shown as red floating text on each strike; it is never subtracted from anything here.
    /// </summary>
    int damage;
    private STATE state = STATE.IDLE;

    [NonSerialized]
    public Transform target;
    [NonSerialized]
    public Vector3 fightPos;

    //Fight
    public float hp;
    public float hpMax;
    /// <summary>
    /// Scales the damage passed to TakeDamage, so a value of 2 doubles it.
    /// </summary>
    public float multiple; //damage * multiple

    //Move
    Vector3 destination;
    bool isMove;
    float tmpTime;
    float yBase = 0.33f;
    float zBase = -0.02f;
    float angelBase = 30;
    public int attackTime = 1;

    public void Init(RoomController aRoom)
    {
        transform.parent = aRoom.roomModel;
        // x falls in 1.2 to 1.5 and y in -0.3 to zBase, so the z from CaculateY lands between 0.33
        // and about 0.49.
        Vector3 pos = new Vector3(UnityEngine.Random.Range(1.2f, 1.5f), UnityEngine.Random.Range(-0.3f, zBase), 0);
        pos.z = CaculateY(pos);
        transform.localPosition = pos;
        anim.transform.localEulerAngles = new Vector3(-90, 0, 0);
        // A pooled monster may come back from a lost fight: it starts afresh, waiting for the first tap.
        state = STATE.IDLE;
        target = null;
        tmpTime = 0;
        isMove = true;
        anim.SetBool("isMove", isMove);
        healthBar.gameObject.SetActive(true);
    }

    public void SetFightData(float hp, float pMulti, int damage)
    {
        this.hp = hp;
        this.multiple = pMulti;
        this.damage = damage;
        this.hpMax = hp;
        UpdateHpData();
    }

    public void UpdateHpData()
    {
        // This gives the fraction of health left: for example, 25 of 100 gives 0.25 for the bar.
        // hpMax must be nonzero, so SetFightData has to run first.
        float value = (float)(hp / hpMax);
        healthBar.UpdateHpInstance(value);
    }

    public void TakeDamage(float damage)
    {
        // Example: hp 10, damage 3 and multiple 2 leave 4. The clamp keeps hp from going below
        // zero.
        hp = Mathf.Max(0, hp - damage * multiple);
        if (hp <= 0)
        {
            Die();
        }
        else
        {
            float value = (float)(hp / hpMax);
            healthBar.UpdateHpInstance(value);
        }
    }

    void ChangeMovePos(Vector3 des)
    {
        destination = des;
        destination.z = CaculateY(destination);
        // Faces the model right when the destination lies to the right, otherwise restores the
        // left-facing pose that Init uses.
        if (destination.x > transform.localPosition.x)
        {
            anim.transform.localEulerAngles = new Vector3(90f, 180, 0);
        }
        else
        {
            anim.transform.localEulerAngles = new Vector3(-90, 0, 0);
        }
    }

    /// <summary>
    /// Maps height to depth as z = 0.33 + tan(30°)·(-0.02 - y). For y = -0.3 that is 0.33 +
    /// 0.577·0.28 ≈ 0.49, and at y = -0.02 it is 0.33.
    /// </summary>
    public float CaculateY(Vector3 pos)
    {
        float h = pos.y;
        float xCompare = zBase - h;
        float tmp = Mathf.Tan(angelBase * Mathf.Deg2Rad) * xCompare;
        float y = yBase + tmp;
        return y;
    }

    public Vector3 Fight()
    {
        Vector3 des = new Vector3(UnityEngine.Random.Range(-0.4f, 0.7f), UnityEngine.Random.Range(-0.3f, zBase), 0);
        Fight(des);
        return des;
    }

    public void Fight(Vector3 des)
    {
        // With no target, OnAttackUpdate walks to a fixed point 0.1 to the right of des.
        target = null;
        fightPos = des;
        ChangeMovePos(des + Vector3.right * 0.1f);
        state = STATE.ATTACK;
        isMove = true;
        anim.SetBool("isMove", isMove);
    }

    public void Move()
    {
        state = STATE.MOVE;
        isMove = true;
        anim.SetBool("isMove", isMove);
        anim.Play("move");
    }

    public void Die()
    {
        healthBar.gameObject.SetActive(false);
        anim.Play("die");
        state = STATE.DIE;
        // The death animation gets one second to play before Deactive pools the object.
        Invoke("Deactive", 1);

        // The death sound depends on the mine: indices 0 and 1 have their own, and every other
        // index shares one.
        if (GameManager.CurrentMineIndex == 0)
        {
            SoundManager.PlaySound("mummy");
        }else if(GameManager.CurrentMineIndex == 1)
        {
            SoundManager.PlaySound("rinho");
        }
        else
        {
            SoundManager.PlaySound("spider_death");
        }
        Mission.KillMonster(GameManager.CurrentMineIndex);
    }

    void Update()
    {
        switch (state)
        {
            case STATE.MOVE:
                // Walks left at half a unit per second in local space; IDLE and DIE leave the
                // position alone.
                transform.localPosition += -Vector3.right * (Time.deltaTime / 2);
                break;
            case STATE.ATTACK:
                OnAttackUpdate();
                break;
            case STATE.DIE:
                break;
        }
    }

    void OnAttackUpdate()
    {
        if (isMove)
        {
            if (target != null)
            {
                // A set target is chased every frame, aiming 0.2 to its right; without one, the
                // point from ChangeMovePos is used.
                destination = target.localPosition + Vector3.right * 0.2f;
            }
            Vector3 movement = (destination - transform.localPosition).normalized;
            movement.Normalize();
            transform.localPosition += movement * (Time.deltaTime / 2);

            // Within 0.1 of the goal it stops walking and switches to the attack timer.
            if (Vector3.Distance(transform.localPosition, destination) < 0.1f)
            {
                isMove = false;
                anim.SetBool("isMove", isMove);
            }
        }
        else
        {
            tmpTime += Time.deltaTime;
            if (tmpTime > attackTime)
            {
                // Subtracting keeps the leftover time: with attackTime 1, a frame ending at 1.05
                // starts the next wait at 0.05.
                tmpTime -= attackTime;
                anim.Play("attack");
                if (GameManager.instance.MonsterEvent != null)
                {
                    // Each strike opens the event's window for taking damage.
                    GameManager.instance.MonsterEvent.canTakeDamage = true;
                }

                if (target != null)
                {
                    Vector3 textPos = target.transform.position + Vector3.up;
                    textPos = Camera.main.WorldToScreenPoint(textPos);
                    GameManager.instance.OnShowText(damage.ToString(), textPos, Color.red);
                }
            }
        }
    }

    public void Deactive()
    {
        MyPool.DespawnObj("Mine", transform);
    }

    public enum STATE
    {
        IDLE = 0,
        MOVE = 1,
        ATTACK = 2,
        DIE = 3
    }
}
