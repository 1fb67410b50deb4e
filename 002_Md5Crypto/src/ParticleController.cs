/*
 * Starts and stops particle effects on objects this trigger touches. The PrtclSystem getter reads
 * the ParticleSystem on child childindex of BaseObj, so callers set BaseObj and childindex first.
 * Entering a PowerItems or Enemy trigger plays that object's effect, and an Enemy is also lifted
 * by a coroutine. Leaving stops a PowerItems effect at once and an Enemy's effect after five
 * seconds. The ground-smash methods do the same on this object's own first child. BaseObj and
 * particleObject are shared by every handler and coroutine, so each one overwrites what the last
 * one set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleController : MonoBehaviour
{
    public ParticleSystem particleObject;
    GameObject BaseObj;
    int childindex;


    ParticleSystem PrtclSystem
    {
        get
        {
            // The check looks for a ParticleSystem anywhere under BaseObj but reads the one on
            // child childindex. When the check fails, the previous particleObject is returned
            // unchanged.
            if (BaseObj.GetComponentInChildren<ParticleSystem>() != null)
            {
                particleObject = BaseObj.transform.GetChild(childindex).GetComponent<ParticleSystem>();
            }
            return particleObject;
        }
    }
    int ChildIndex
    {
        get { return childindex; }
        set { childindex = value; }
    }

    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("OnTriggerEnter Executed : ");
        switch (other.tag)
        {
            case "PowerItems":
                {
                    Debug.Log("PowerItems Detected : " + other.tag);
                    BaseObj = other.gameObject;
                    childindex = 0;
                    particleObject = PrtclSystem;
                    if (particleObject.isPlaying == false)
                    {
                        particleObject.Play();
                    }
                    break;
                }
            case "Enemy":
                {
                    Debug.Log("PowerItems Detected : " + other.tag);
                    BaseObj = other.gameObject;
                    childindex = 0;
                    particleObject = PrtclSystem;
                    if (particleObject.isPlaying == false)
                    {
                        particleObject.Play();
                    }
                    StartCoroutine(StartEnemyHitEffect());
                    break;
                }
            case "GroundSmasher":
                {
                    // Only records the system, and does not play it.
                    BaseObj = other.gameObject;
                    childindex = 0;
                    particleObject = PrtclSystem;
                    break;
                }
            default:
                break;
        }
    }
    private void OnTriggerExit(Collider other)
    {
        Debug.Log("OnTriggerExit from PowerItems  : " + other.tag);
        switch (other.tag)
        {
            case "PowerItems":
                {
                    BaseObj = other.gameObject;
                    childindex = 0;
                    particleObject = PrtclSystem;
                    if (particleObject.isPlaying == true)
                    {
                        particleObject.Stop();
                    }
                    break;
                }
            case "Enemy":
                {
                    BaseObj = other.gameObject;
                    childindex = 0;
                    // The Enemy effect keeps playing for five seconds after the object leaves.
                    StartCoroutine(StopEnemyHitEffect(5));
                    break;
                }
            default:
                break;
        }
    }


    public void Play_GroundSmashEffect()
    {
        {
            // Points at this object itself, so the effect is the one on its first child.
            BaseObj = gameObject;
            childindex = 0;
            particleObject = PrtclSystem;
            if (particleObject.isPlaying == false)
            {
                particleObject.Play();
            }
        }
    }

    public void Stop_GroundSmashEffect()
    {
        {
            BaseObj = gameObject;
            childindex = 0;
            particleObject = PrtclSystem;
            if (particleObject.isPlaying == true)
            {
                particleObject.Stop();
            }
        }
    }

    /// <summary>
    /// Counts frames, not seconds: a duration of 2.5 runs three times (2.5, 1.5, 0.5). It uses
    /// particleObject as it stands, without reading the getter again.
    /// </summary>
    IEnumerator StartGroundSmashEffect(float PowerDuration)
    {
        while (PowerDuration > 0)
        {
            PowerDuration--;
            yield return new WaitForEndOfFrame();
            if (particleObject.isPlaying == false)
            {
                particleObject.Play();
            }
        }
    }
    IEnumerator StopGroundSmashEffect()
    {
        // A zero wait still pushes the stop to a later frame.
        yield return new WaitForSeconds(0);
        particleObject = PrtclSystem;
        if (particleObject.isPlaying == true)
        {
            particleObject.Stop();
        }
    }
    IEnumerator StartEnemyHitEffect()
    {
        // Moves 0.5 units per frame, so the speed depends on frame rate; starting at y 0 takes 200
        // frames to reach 100. The enemy is kept, as a later trigger moves BaseObj on.
        GameObject enemy = BaseObj;
        while (enemy.transform.position.y < 100)
        {
            enemy.transform.Translate(Vector3.up * 0.5f);
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Keeps the enemy before waiting and restores BaseObj afterwards, because a trigger during the
    /// wait may change it. The stop then reaches the enemy that left, and BaseObj stays pointed at
    /// it.
    /// </summary>
    IEnumerator StopEnemyHitEffect(float WaitTime)
    {
        GameObject enemy = BaseObj;
        yield return new WaitForSeconds(WaitTime);
        BaseObj = enemy;
        particleObject = PrtclSystem;
        if (particleObject.isPlaying == true)
        {
            particleObject.Stop();
        }
    }

}
