/*
 * Moves a vehicle along a BezierSpline by turning a normalized progress value into a position and
 * heading, spins its tyres, and changes speed when something is ahead. AI is the public per-step
 * entry point. It either respawns the hidden vehicle, or retires it once it has finished the
 * spline and the player is far away, or, while nothing touches it, picks a speed state from a
 * forward box cast and calls Move. The collision callbacks share the collidingObjects list and the
 * shouldMove flag with AI. They halt travel while anything touches the vehicle, and they push or
 * shatter tagged obstacles that stay in contact.
 */
using System.Collections.Generic;
using UnityEngine;

public class Vehicle : MonoBehaviour
{
    [SerializeField] private BezierSpline spline = null;
    [SerializeField] private List<Transform> frontTyres = new List<Transform>();
    [SerializeField] private List<Transform> backTyres = new List<Transform>();

    [SerializeField] private LayerMask vehicleCollision;
    /// <summary>
    /// Travel time for the whole spline at cruising speed; duration starts here and speeds back up
    /// toward it after a slowdown.
    /// </summary>
    [SerializeField] private float minTime;
    /// <summary>
    /// Amount duration changes per AI call, and also the unit of the slowdown cap of 120 steps.
    /// </summary>
    [SerializeField] private float offset;

    private Rigidbody player;
    private Transform vehicle;
    private BoxCollider boxCollider;

    private float xRotation;
    private float rotationAtPreviousFrame;

    /// <summary>
    /// Seconds the whole spline would take at the current pace, so a larger value means a slower
    /// vehicle.
    /// </summary>
    private float duration;
    private float progress;
    private VehicleSpeedState state;

    /// <summary>
    /// Objects touching the vehicle right now; movement resumes only when this list becomes empty.
    /// </summary>
    private List<GameObject> collidingObjects;
    private bool shouldMove;
    private bool shouldRespawn;

    private Vector3 startingPoint;

    private void Awake()
    {
        player = GameObject.FindWithTag("Player").GetComponent<Rigidbody>();
        vehicle = transform;
        startingPoint = vehicle.localPosition;
        boxCollider = GetComponent<BoxCollider>();

        // Puts the vehicle at progress 0 and records its yaw, so the first tyre steer angle starts
        // at zero.
        SetVehiclePosition();
        rotationAtPreviousFrame = vehicle.localEulerAngles.y;

        duration = minTime;

        collidingObjects = new List<GameObject>();
        shouldMove = true;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Every contact is stored and halts movement; each exit removes one matching entry.
        collidingObjects.Add(collision.gameObject);
        shouldMove = false;
    }

    private void OnCollisionStay(Collision collision)
    {
        switch (collision.gameObject.tag)
        {
            case "ExplodingObstacle":
                // Explodes only while the touched object has no Rigidbody or one without gravity;
                // Explode gives the pieces gravity, so the same obstacle does not explode twice.
                if (collision.gameObject.GetComponent<Rigidbody>() == null || !collision.gameObject.GetComponent<Rigidbody>().useGravity)
                {
                    Explode(collision.transform.parent);
                }
                break;

            case "MovingObstacle":
            // Impulse of 2500 along a random blend of forward and up; if both random factors are
            // 0, the normalized vector is zero and no push is applied. The obstacle needs a
            // Rigidbody.
            collision.gameObject.GetComponent<Rigidbody>().AddForce((vehicle.transform.forward * Random.Range(0f, 1f) + vehicle.transform.up * Random.Range(0f, 1f)).normalized * 2500f, ForceMode.Impulse);
                break;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        collidingObjects.Remove(collision.gameObject);

        if (collidingObjects.Count == 0)
        {
            shouldMove = true;
        }
    }

    public void AI()
    {
        if (shouldRespawn)
        {
            // The spawn point is measured against the player, so the vehicle reappears at progress
            // 0 only once that spot is beyond cameraBounds.
            if (Vector3.Distance(player.position, startingPoint) > Utility.instance.cameraBounds)
            {
                shouldRespawn = false;
                shouldMove = true;
                SetVehiclePosition();
                rotationAtPreviousFrame = vehicle.localEulerAngles.y;
                gameObject.SetActive(true);
            }
        }
        else if (progress >= 1f)
        {
            // At the end of the spline the vehicle hides only once the player is beyond
            // cameraBounds; resetting progress makes the respawn start at the beginning.
            if (Vector3.Distance(player.position, vehicle.position) > Utility.instance.cameraBounds)
            {
                gameObject.SetActive(false);
                progress = 0f;
                shouldRespawn = true;
            }
        }
        else if (shouldMove)
        {
            // Sweeps a box the size of the collider, scaled by the x scale only, 50 units forward
            // on the vehicleCollision layers; any hit counts as something ahead.
            if (Physics.BoxCast(vehicle.position + boxCollider.center, boxCollider.size * vehicle.localScale.x / 2f, vehicle.forward, vehicle.rotation, 50f, (int)vehicleCollision))
            {
                state = VehicleSpeedState.Decreasing;
            }
            else if (duration <= minTime)
            {
                state = VehicleSpeedState.Constant;
            }
            else
            {
                state = VehicleSpeedState.Increasing;
            }

            // Example with minTime 5 and offset 0.1: each blocked call adds 0.1 until duration is
            // no longer below 12 (120 × 0.1), and each clear call then subtracts 0.1 until it is
            // back at or below 5.
            if (state == VehicleSpeedState.Increasing)
            {
                duration -= offset;
            }
            else if (state == VehicleSpeedState.Decreasing && duration < 120f * offset)
            {
                duration += offset;
            }

            Move();
        }
    }

    private void Move()
    {
        // With duration 10 and fixedDeltaTime 0.02, progress grows by 0.002 per call, so about 500
        // calls cover the spline; the clamp lets AI see exactly 1 at the end.
        progress += Time.fixedDeltaTime / duration;

        if (progress > 1f)
        {
            progress = 1f;
        }

        SetVehiclePosition();
        SetTyreRotation();
    }

    private void SetVehiclePosition()
    {
        Vector3 point = spline.GetPoint(progress);
        vehicle.localPosition = point;
        // Faces along the spline tangent at the same progress.
        vehicle.LookAt(point + spline.GetDirection(progress));
    }

    private void SetTyreRotation()
    {
        // Wheels spin 10 degrees per move whatever the speed, wrapping to 0 at 360.
        xRotation += 10f;

        if (xRotation >= 360f)
        {
            xRotation = 0f;
        }

        // Steer angle is the change in yaw since the last update, limited to ±15 degrees; when yaw
        // wraps across 0/360, the large difference is cut to the limit.
        float yRotation = Mathf.Clamp(vehicle.localEulerAngles.y - rotationAtPreviousFrame, -15f, 15f);

        // Only the first two entries of each tyre list are used, so each list needs at least two;
        // back tyres spin without steering.
        frontTyres[0].localEulerAngles = new Vector3(xRotation, yRotation, 0f);
        frontTyres[1].localEulerAngles = new Vector3(xRotation, yRotation, 0f);

        backTyres[0].localEulerAngles = new Vector3(xRotation, 0f, 0f);
        backTyres[1].localEulerAngles = new Vector3(xRotation, 0f, 0f);

        rotationAtPreviousFrame = vehicle.localEulerAngles.y;
    }

    private void Explode(Transform obstacle)
    {
        // Each child of the obstacle's parent becomes a dynamic body with gravity and is thrown
        // along the player's forward direction with an impulse of 50.
        for (int i = 0; i < obstacle.childCount; i++)
        {
            Rigidbody childRigidbody = null;

            childRigidbody = obstacle.GetChild(i).gameObject.GetComponent<Rigidbody>();

            if (childRigidbody == null)
            {
                // Added bodies get continuous collision detection; bodies that already exist are
                // switched out of kinematic mode instead.
                childRigidbody = obstacle.GetChild(i).gameObject.AddComponent<Rigidbody>();
                childRigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
            }
            else
            {
                childRigidbody.isKinematic = false;
                childRigidbody.useGravity = true;
            }

            childRigidbody.AddForce(player.transform.forward * 50f, ForceMode.Impulse);
        }
    }
}
