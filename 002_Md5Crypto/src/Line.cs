/*
 * Stores two public endpoint positions, p0 and p1, and has no behaviour.
 */
using UnityEngine;
 
public class Line : MonoBehaviour {
	public Vector3 p0;
	public Vector3 p1;
}
