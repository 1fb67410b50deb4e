/*
 * Moves agents over the grid that AIFollow samples. Each agent snaps its position to a grid cell
 * as nearestPoint, and one with a target grows a path toward the target's nearestPoint by one
 * NodeCalculate.NextNode step per tick, then replans half a second after reaching it. Agents
 * without a target refresh their nearestPoint every 0.5 s, and one tagged Player is also steered
 * by the input axes. NodeCalculate holds its step sizes and visited list in static fields, so the
 * list must be assigned before every NextNode call.
 */
using System.Collections.Generic;
using UnityEngine;
public class AITest : MonoBehaviour {
    AIFollow aiFollow;
    List<Vector3> points;
    [HideInInspector]
    public Vector3 nearestPoint;
    public AITest target;
    List<Vector3> nodePoints;
    /// <summary>
    /// Visited list owned by this agent and lent to NodeCalculate on every planning tick.
    /// </summary>
    List<Vector3> visited;
    Vector3 movePoint;
    int milestoneCounter;
    int temp=1;
    public float speed = 1f;
    // Use this for initialization
    void Start () {
        aiFollow = FindObjectOfType<AIFollow>();
        // Targets refresh nearestPoint every 0.5 s so a follower's replanning sees their new cell;
        // a follower reads the grid once, 0.2 s in.
        if (target == null)
            InvokeRepeating("FillPoints", 0.1f, 0.5f);
        else
        Invoke("FillPoints", 0.2f);
    }
    void FillPoints()
    {
        // The list is null until AIFollow.Start has run; the repeating call tries again later, the
        // single follower call does not.
        if (aiFollow.GetPoints == null)
            return;
        points = aiFollow.GetPoints;
        FindNearestPoint();

    }
	// Update is called once per frame
	void Update () {
        // Translate moves along the object's local axes by default, at speed units per second of
        // full input.
        if (transform.tag.Equals("Player"))
            transform.Translate(Input.GetAxis("Horizontal") * Time.deltaTime * speed, 0, Input.GetAxis("Vertical") * Time.deltaTime * speed);

	}
    void FixedUpdate1()
    {
        if (temp % 4 == 0)
        {

            if (target != null && !movePoint.Equals(Vector3.zero) && NodeCalculate.IsEqual(movePoint, transform.position))
            {
                transform.position = movePoint;
                movePoint = new Vector3(nodePoints[milestoneCounter].x, transform.position.y, nodePoints[milestoneCounter].z);
                milestoneCounter++;
            }
        }
    }
    void FindNearestPoint()
    {
        // With two or fewer grid points nothing is snapped or planned.
        if (points.Count > 2) {
            // Cells are counted from the lowest-x and lowest-z vertices and truncated: with min x
            // -10, diffX 2 and x 3.5, (3.5 + 10) / 2 = 6.75 gives 6, so the snapped x is -10 + 12
            // = 2.
            int xAdjust = (int)((transform.position.x + Mathf.Abs(aiFollow.temp1.x)) / aiFollow.diffX);
            int zAdjust = (int)((transform.position.z + Mathf.Abs(aiFollow.temp.z)) / aiFollow.diffZ);

            nearestPoint = new Vector3(aiFollow.temp1.x + xAdjust * aiFollow.diffX, transform.position.y, aiFollow.temp.z + zAdjust * aiFollow.diffZ);

            if (target != null)
            {
                nodePoints = new List<Vector3>();
                // Each agent plans with its own visited list, handed to NodeCalculate before each step.
                NodeCalculate.pointsCalculated = visited = new List<Vector3>();
                // Grows the path by one node every 0.01 s until it reaches the target.
                InvokeRepeating("GetAllPoints", 0.2f, 0.01f);
            }
        }
    }
    void GetAllPoints()
    {
        // Another agent's tick may have swapped the shared list in between.
        NodeCalculate.pointsCalculated = visited;
        // The first tick starts from the agent's own position; NextNode reads only its x and z.
        if (nodePoints == null || nodePoints.Count <= 0)
        {
            nodePoints.Add(NodeCalculate.NextNode(transform.position, target.nearestPoint));
            movePoint = new Vector3(nodePoints[0].x, transform.position.y, nodePoints[0].z);
            return;
        }
        // Runs before the end check, so the final tick also adds a point to the visited list that
        // the path never uses.
        Vector3 nextNode = NodeCalculate.NextNode(nodePoints[nodePoints.Count - 1], target.nearestPoint);
        // The plan ends once its last node has reached the target (NextNode then returns x and z
        // of 0, which a real node can hold too). Replanning follows after 0.5 s.
        if (nodePoints[nodePoints.Count - 1].x == target.nearestPoint.x && nodePoints[nodePoints.Count - 1].z == target.nearestPoint.z)
        {
            // CancelInvoke with no name stops every pending Invoke on this component, including
            // the GetAllPoints repeat.
            CancelInvoke();
            Invoke("FindNearestPoint", 0.5f);
            return;
        }
        nodePoints.Add(nextNode);
    }
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        Gizmos.DrawSphere(nearestPoint, 0.25f);
        Gizmos.color = Color.cyan;
        if (nodePoints != null && nodePoints.Count > 0)
            for (int i = 0; i < nodePoints.Count; i++)
            {
                Gizmos.DrawSphere(nodePoints[i], 0.3f);

            }
    }
}
public static class NodeCalculate
{
    public static float DiffX { get; set; }
    public static float DiffZ { get; set; }
    /// <summary>
    /// Number of candidates tried in the current NextNode call; it picks the switch case and caps
    /// the retries.
    /// </summary>
    static int counter;
    public static List<Vector3> pointsCalculated;
    /// <summary>
    /// Rounds every component up before an exact compare: (2.3, 1, 4.0) and (2.9, 1, 3.2) both
    /// become (3, 1, 4) and match, while 3.0 and 3.01 round to 3 and 4 and do not.
    /// </summary>
    public static bool IsEqual(this Vector3 sourceVector, Vector3 toCompare)
    {
        Vector3 roundedSource = new Vector3(Mathf.CeilToInt(sourceVector.x),
            Mathf.CeilToInt(sourceVector.y),
            Mathf.CeilToInt(sourceVector.z));
        Vector3 roundedToCompare = new Vector3(Mathf.CeilToInt(toCompare.x),
            Mathf.CeilToInt(toCompare.y),
            Mathf.CeilToInt(toCompare.z));
        return roundedSource.Equals(roundedToCompare);
    }
    public static Vector3 NextNode(this Vector3 sourceNode, Vector3 targetNode)
    {
        counter = 0;
        return CreatePoint(sourceNode, targetNode);
    }
    static Vector3 CreatePoint(Vector3 sourceNode, Vector3 targetNode)
    {
        // Deltas point from target to source; each case negates or keeps them, clamped to one
        // cell, to step toward or away from the target.
        float deltaX = sourceNode.x - targetNode.x;
        float deltaZ = sourceNode.z - targetNode.z;

        Vector3 point = new Vector3(0.0f, 1.1f, 0.0f);
        // Reaching the target returns (0, 1.1, 0).
        if (deltaX == 0 && deltaZ == 0)
        {
            pointsCalculated.Add(point);
            return point;
        }

        switch (counter)
        {
            // Diagonal step toward the target: with DiffX 2, source x 0 and target x 5, deltaX is
            // -5 and clamps to a move of +2.
            case 0:
                point = new Vector3(sourceNode.x + Mathf.Clamp(-deltaX, -DiffX, DiffX), 1.1f,
                sourceNode.z + Mathf.Clamp(-deltaZ, -DiffZ, DiffZ));
                break;
            // When source and target share a z (or an x), cases 1 and 2 keep the toward step and
            // add a sideways cell, + in case 1 and - in case 2; otherwise they try the z-only and
            // x-only toward steps.
            case 1:
                if (deltaZ == 0)
                {
                    point = new Vector3(sourceNode.x + Mathf.Clamp(-deltaX, -DiffX, DiffX), 1.1f,
                sourceNode.z + DiffZ);
                }
                else if (deltaX == 0)
                {
                    point = new Vector3(sourceNode.x + DiffX, 1.1f,
                sourceNode.z + Mathf.Clamp(-deltaZ, -DiffZ, DiffZ));
                }
                else
                    point = new Vector3(sourceNode.x, 1.1f,
                sourceNode.z + Mathf.Clamp(-deltaZ, -DiffZ, DiffZ));
                break;
            case 2:
                if (deltaZ == 0)
                {
                    point = new Vector3(sourceNode.x + Mathf.Clamp(-deltaX, -DiffX, DiffX), 1.1f,
                sourceNode.z - DiffZ);
                }
                else if (deltaX == 0)
                {
                    point = new Vector3(sourceNode.x - DiffX, 1.1f,
                sourceNode.z + Mathf.Clamp(-deltaZ, -DiffZ, DiffZ));
                }
                else
                    point = new Vector3(sourceNode.x + Mathf.Clamp(-deltaX, -DiffX, DiffX), 1.1f,
                sourceNode.z);
                break;
            // Cases 3 to 6 give up progress: on a shared line they sidestep, alone or while
            // stepping away; otherwise cases 3 and 4 move away on one axis while closing on the
            // other, and cases 5 and 6 move away on one axis only.
            case 3:
                if (deltaZ == 0)
                {
                    point = new Vector3(sourceNode.x, 1.1f,
                sourceNode.z + DiffZ);
                }
                else if (deltaX == 0)
                {
                    point = new Vector3(sourceNode.x + DiffX, 1.1f,
                sourceNode.z);
                }
                else
                    point = new Vector3(sourceNode.x + Mathf.Clamp(deltaX, -DiffX, DiffX), 1.1f,
                        sourceNode.z + Mathf.Clamp(-deltaZ, -DiffZ, DiffZ));
                break;
            case 4:
                if (deltaZ == 0)
                {
                    point = new Vector3(sourceNode.x, 1.1f,
                sourceNode.z - DiffZ);
                }
                else if (deltaX == 0)
                {
                    point = new Vector3(sourceNode.x - DiffX, 1.1f,
                sourceNode.z);
                }
                else
                    point = new Vector3(sourceNode.x + Mathf.Clamp(-deltaX, -DiffX, DiffX), 1.1f,
                        sourceNode.z + Mathf.Clamp(deltaZ, -DiffZ, DiffZ));
                break;
            case 5:
                if (deltaZ == 0)
                {
                    point = new Vector3(sourceNode.x + Mathf.Clamp(deltaX, -DiffX, DiffX), 1.1f,
                sourceNode.z + DiffZ);
                }
                else if (deltaX == 0)
                {
                    point = new Vector3(sourceNode.x + DiffX, 1.1f,
                sourceNode.z + Mathf.Clamp(deltaZ, -DiffZ, DiffZ));
                }
                else
                    point = new Vector3(sourceNode.x, 1.1f,
                        sourceNode.z + Mathf.Clamp(deltaZ, -DiffZ, DiffZ));
                break;
            case 6:
                if (deltaZ == 0)
                {
                    point = new Vector3(sourceNode.x + Mathf.Clamp(deltaX, -DiffX, DiffX), 1.1f,
                sourceNode.z - DiffZ);
                }
                else if (deltaX == 0)
                {
                    point = new Vector3(sourceNode.x - DiffX, 1.1f,
                sourceNode.z + Mathf.Clamp(deltaZ, -DiffZ, DiffZ));
                }
                else
                    point = new Vector3(sourceNode.x + Mathf.Clamp(deltaX, -DiffX, DiffX), 1.1f,
                        sourceNode.z);
                break;
            // Last resort: a step straight away from the target on both axes, or on the one axis
            // that differs.
            default:
                if (deltaZ == 0)
                {
                    point = new Vector3(sourceNode.x + Mathf.Clamp(deltaX, -DiffX, DiffX), 1.1f,
                sourceNode.z);
                }
                else if (deltaX == 0)
                {
                    point = new Vector3(sourceNode.x, 1.1f,
                sourceNode.z + Mathf.Clamp(deltaZ, -DiffZ, DiffZ));
                }
                else
                    point = new Vector3(sourceNode.x + Mathf.Clamp(deltaX, -DiffX, DiffX), 1.1f,
                        sourceNode.z + Mathf.Clamp(deltaZ, -DiffZ, DiffZ));
                break;

        }
        // If this ray hits nothing within 15, the candidate is kept at once without the visited
        // check.
        Vector3 rayPoint = new Vector3(point.x, point.y + 10, point.z);
        counter++;
        // A candidate over "base" or "Player" is accepted unless it was visited already. Any other
        // tag makes it retry with the next case. The ninth try repeats case 7, and once counter
        // passes 8 that last candidate is kept anyway.
        if (Physics.Raycast(rayPoint, Vector3.down, out RaycastHit hit, 15f ))
        {
            if (hit.collider.tag.Equals("base") || hit.collider.tag.Equals("Player"))
            {
                if (pointsCalculated.Contains(point))
                {
                    if (counter <= 8)
                        point = CreatePoint(sourceNode, targetNode);
                }
            }
            else
            {
                if (counter <= 8)
                    point = CreatePoint(sourceNode, targetNode);
            }
        }
        // Each level of a retry chain adds the returned point again, so the list can hold
        // duplicates; Contains is unaffected.
        pointsCalculated.Add(point);
        return point;

    }
}
