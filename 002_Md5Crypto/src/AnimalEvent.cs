/*
 * Receives rabbit animation events and forwards them to RabieeRun and RabieeRunfl on
 * AnimalAnm.inst.
 */
using UnityEngine;

public class AnimalEvent : MonoBehaviour
{

    public AnimalEvent()
    {

    }

    public void RabbitRun()
    {
        AnimalAnm.inst.RabieeRun();
    }

    public void RabbitStop()
    {
        AnimalAnm.inst.RabieeRunfl();
    }
}
