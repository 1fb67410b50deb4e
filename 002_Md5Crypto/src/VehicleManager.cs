// Game class missing from the shipped scripts, written from its callers: drives the farm's traffic
// vehicles.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lazily created singleton. Init collects the vehicles (objects tagged "Vehicle" that carry a
/// Vehicle) while they are all active; AI, run every physics step of play, advances each one. A
/// vehicle that has finished its path hides itself, and only these calls bring it back.
/// </summary>
public class VehicleManager
{
    private static VehicleManager vehicleManager;

    public static VehicleManager Instance
    {
        get
        {
            if (vehicleManager == null)
                vehicleManager = new VehicleManager();
            return vehicleManager;
        }
    }

    private List<Vehicle> vehicles = new List<Vehicle>();

    private VehicleManager() { }

    public void Init()
    {
        vehicles.Clear();
        foreach (GameObject vehicleObject in GameObject.FindGameObjectsWithTag("Vehicle"))
        {
            Vehicle vehicle = vehicleObject.GetComponent<Vehicle>();
            if (vehicle != null)
                vehicles.Add(vehicle);
        }
    }

    public void AI()
    {
        foreach (Vehicle vehicle in vehicles)
        {
            vehicle.AI();
        }
    }
}
