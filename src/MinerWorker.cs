/*
 * Drives a worker that walks to a random spot, works there for a random time, then walks left
 * carrying its load until it passes an edge and goes back to moving. Work sets up the trip.
 * OnWorkdUpdate advances it on each call in two steps, tracked by workStep and timed with
 * Time.deltaTime.
 */
using UnityEngine;

public class MinerWorker : Miner
{
    private int                workStep;
    private float              timeWork;
    public override void OnMoveUpdate()
    {
        base.OnMoveUpdate();
    }

    public override void Work()
    {
        state = STATE.WORK;
        PlayAnimation("move");
        // The target x lies between 0.3 and 0.7, and y is drawn from -0.3 toward zBase.
        ChangeMovePos(new Vector3(Random.Range(0.3f, 0.7f), Random.Range(-0.3f,zBase), 0 ));
        workStep = 0;
        // Integer Range excludes its maximum, so the work time is 8 to 14 seconds.
        timeWork = Random.Range(8,15);
    }

    public override void OnWorkdUpdate()
    {
        if(workStep == 0)
        {
            if(Vector3.Distance(transform.localPosition, destination) < 0.1f)
            {
                if(timeWork>0)
                {
                    PlayAnimation("work");
                    timeWork -= Time.deltaTime;
                }
                else
                {
                    workStep = 1;
                    PlayAnimation("bring");
                    rotation = -1;

                    if (model != null)
                        model.localScale = new Vector3(rotation, 1, 1);
                }
            }
            else
            {
                if(destination.x> transform.localPosition.x)
                {
                    rotation = 1;
                }
                else
                {
                    rotation = -1;
                }
                if (model != null)
                    model.localScale = new Vector3(rotation, 1, 1);
                MoveToDes();
            }
        }
        else
        {
            // Step 1 walks left at a third of a unit per second, scaled by animationSpeed, until x
            // drops to -1.1.
            if(transform.localPosition.x > -1.1f)
            {
               transform.localPosition -= Vector3.right * Time.deltaTime / 3 *(float)animationSpeed;
            }
            else
            {
                BackToMove();
            }
        }
        
    }
}
