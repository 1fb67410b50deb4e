/*
 * Serializable pair of a hidden coordinate and an editable color.
 */
using UnityEngine;

[System.Serializable]
public class GizmoPoint  {
	[HideInInspector]
	public Vector3 cordinate;
	public Color color;
}
