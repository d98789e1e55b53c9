/*
 * Starts work with the khoan animation and a random move time.
 */
using UnityEngine;


public class MinerExploder : Miner
{


    public override void Work()
    {
        state = STATE.WORK;
        PlayAnimation("khoan");
        timeMove = Random.Range(4f, 10f);


    }


}
