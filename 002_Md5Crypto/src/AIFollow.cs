/*
 * Samples walkable points over a base mesh at startup. Start takes the mesh's extreme vertices as
 * a rectangle at height 1.1, cuts its x extent into rows and its z extent into cols, and keeps
 * each grid point whose downward raycast first hits a collider tagged "base". The cell sizes are
 * copied into NodeCalculate so path steps match the grid, and AITest reads the extremes, cell
 * sizes and point list to snap agents onto it.
 */
using System.Collections.Generic;
using UnityEngine;


//	Creates agent which follows navmesh

public class AIFollow : MonoBehaviour {

	#region Variables
	/// <summary>
	/// Properties, like speed
	/// </summary>
	[System.Serializable]
	public class AIProperties {
		public float speed;
	}


	/// <summary>
	/// Properties of agent AI including movement speed
	/// </summary>
	public AIProperties properties;
	public Mesh baseMesh;
	[HideInInspector]
	public Vector3 temp;
	[HideInInspector]
	public Vector3 temp1;
	[HideInInspector]
	public Vector3 temp2;
	[HideInInspector]
	public Vector3 temp3;
	Vector3 corner1;
	Vector3 corner2;
	Vector3 corner3;
	Vector3 corner4;
	Vector3[] verticesDraw;
	public int rows;
	public int cols;
	[HideInInspector]
	public List<Vector3> fromPoints;
	[HideInInspector]
	public List<Vector3> invalidPoints;
	public List<Vector3> GetPoints { get { return fromPoints; } }

	public GizmoPoint insideMesh;
	public GizmoPoint outsideMesh;
	public float diffX;
	public float diffZ;
	#endregion

	#region Unity_Methods
	// Use this for initialization
	void Start () {
		verticesDraw = baseMesh.vertices;

		// Vertex positions are used as stored in the mesh, with no object transform applied; each
		// field starts from the value it already holds, so it only changes when a vertex beats it.
		foreach(Vector3 item in baseMesh.vertices)
		{
			if (temp.z > item.z)
				temp = item;
			if (temp1.x > item.x)
				temp1 = item;
			if (temp2.z < item.z)
				temp2 = item;
			if(temp3.x < item.x)
				temp3 = item;
		}

		corner1 = new Vector3(temp1.x, 1.1f, temp2.z);
		corner2 = new Vector3(temp3.x, 1.1f, temp2.z);
		corner3 = new Vector3(temp3.x, 1.1f, temp.z);
		corner4 = new Vector3(temp1.x, 1.1f, temp.z);

		// Example: an x extent of 10 with rows 5 gives diffX 2, so point columns sit at min x, +2,
		// +4, +6 and +8, and the max-x edge itself gets none.
		diffX = Mathf.Abs((corner1.x - corner2.x)) / rows;
		diffZ = Mathf.Abs((corner1.z - corner3.z)) / cols;
		// NodeCalculate keeps these as static step lengths, so the last AIFollow to start sets
		// them for every agent.
		NodeCalculate.DiffX = diffX;
		NodeCalculate.DiffZ = diffZ;
		fromPoints = new List<Vector3>();
        invalidPoints = new List<Vector3>();

        // The outer loop steps x by rows and the inner loop steps z by cols, starting one cell
        // below the top edge.
        for (int i = 0; i< rows; i ++)
		{
			float temp_x = corner1.x + diffX * i;
			for(int j = 1; j <= cols ; j ++)
			{
				Vector3 point = new Vector3(temp_x , corner1.y, corner1.z - diffZ * j);
				// The ray starts 10 above the point and reaches 15 down, so it covers surfaces up
				// to 5 below the point; a miss adds the point to neither list.
				Vector3 rayPoint = new Vector3(temp_x, corner1.y + 10, corner1.z - diffZ * j);
				RaycastHit hit;
				if (Physics.Raycast(rayPoint, Vector3.down , out hit, 15f))
                {
                    if (hit.collider.tag.Equals("base"))
                        fromPoints.Add(point);
                    else
                        invalidPoints.Add(point);
                }
			}
		}
	}
	#endregion

	#region Gizmos
	private void OnDrawGizmos()
	{
        if (verticesDraw != null && fromPoints != null && fromPoints.Count > 0)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawCube(temp, new Vector3(1f,1f,1f));
            Gizmos.DrawCube(temp1, new Vector3(1f, 1f, 1f));
            Gizmos.DrawCube(temp2, new Vector3(1f, 1f, 1f));
            Gizmos.DrawCube(temp3, new Vector3(1f, 1f, 1f));

            Gizmos.color = Color.magenta;
            Gizmos.DrawLine(corner1, corner4);

            Gizmos.color = Color.grey;
            Gizmos.DrawLine(corner4, corner3);
            Gizmos.color = Color.green;
            Gizmos.DrawLine(corner3, corner2);
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(corner2, corner1);

            Gizmos.color = Color.black;
            for (int i = 0; i < fromPoints.Count; i ++)
            {
                Gizmos.DrawSphere(fromPoints[i], 0.1f);
            }

        }
	}
	#endregion
}
