/*
 * Runs a miner's loop of wandering and working, frame by frame. Update sets the speed factor from
 * the coin boost and then acts on the state. In MOVE the miner walks toward random points for 2 to
 * 5 seconds; Work then switches to WORK for 4 to 10 seconds, and BackToMove starts the walk again.
 * Subclasses can override Work and the two per-state updates, and IDLE does nothing.
 */
using UnityEngine;

/// <summary>
/// A miner in a room: walks about (MOVE), then works (WORK) until timeMove runs out and walks
/// again. Subclasses change the work. Twice as fast while the coin boost runs.
/// </summary>
public class Miner : MonoBehaviour
{
    public enum STATE { IDLE, MOVE, WORK }

    public STATE state = STATE.MOVE;
    public Animator anim;
    public Transform model;
    public Vector3 destination;
    public float zBase = -0.02f;
    public int rotation = 1;
    public float timeMove;
    public float animationSpeed = 1;
    float walkTime;

    void Start()
    {
        BackToMove();
    }

    public void PlayAnimation(string name)
    {
        if (anim != null)
        {
            anim.Play(name);
        }
    }

    public void ChangeMovePos(Vector3 des)
    {
        destination = des;
    }

    /// <summary>One frame's walk towards destination, facing it.</summary>
    public void MoveToDes()
    {
        Vector3 step = destination - transform.localPosition;
        // The miner moves half a unit per second, or one unit while the boost runs, which is about
        // 0.0083 per frame at 60 fps. Snapping to the destination when the remaining distance is
        // smaller lets the exact equality test in OnMoveUpdate succeed.
        float move = Time.deltaTime / 2 * animationSpeed;
        transform.localPosition = step.magnitude <= move ? destination : transform.localPosition + step.normalized * move;
    }

    public void BackToMove()
    {
        state = STATE.MOVE;
        PlayAnimation("move");
        walkTime = Random.Range(2f, 5f);
        // The destination's x lies between -0.8 and 0.8, and its y between -0.3 and zBase.
        ChangeMovePos(new Vector3(Random.Range(-0.8f, 0.8f), Random.Range(-0.3f, zBase), 0));
    }

    public virtual void Work()
    {
        state = STATE.WORK;
        PlayAnimation("work");
        timeMove = Random.Range(4f, 10f);
    }

    public virtual void OnMoveUpdate()
    {
        rotation = destination.x >= transform.localPosition.x ? 1 : -1;
        if (model != null)
        {
            model.localScale = new Vector3(rotation, 1, 1);
        }
        MoveToDes();
        walkTime -= Time.deltaTime;
        if (walkTime <= 0)
        {
            Work();
        }
        else if (transform.localPosition == destination)
        {
            ChangeMovePos(new Vector3(Random.Range(-0.8f, 0.8f), Random.Range(-0.3f, zBase), 0));
        }
    }

    public virtual void OnWorkdUpdate()
    {
        // Scaling by animationSpeed halves the working time while the boost runs.
        timeMove -= Time.deltaTime * animationSpeed;
        if (timeMove <= 0)
        {
            BackToMove();
        }
    }

    void Update()
    {
        animationSpeed = BoostManager.IsBoost(BoostManager.BoostType.COIN) ? 2 : 1;
        if (state == STATE.MOVE)
        {
            OnMoveUpdate();
        }
        else if (state == STATE.WORK)
        {
            OnWorkdUpdate();
        }
    }
}
