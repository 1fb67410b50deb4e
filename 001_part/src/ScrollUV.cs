/*
 * Scrolls this object's main texture offset every frame at fixed per-axis speeds.
 */
using UnityEngine;

[System.Serializable]
public class ScrollUV : MonoBehaviour
{
	
	public float scrollSpeed_X = 0.5f;
	public float scrollSpeed_Y = 0.5f;

	public virtual void Update ()
	{
		// Offset comes from total elapsed time, so at 4 s with speed 0.5 it is 2.
		float offset_X = Time.time * scrollSpeed_X;
		float offset_Y = Time.time * scrollSpeed_Y;
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offset_X, offset_Y);
	}

	public virtual void Main()
	{
	}
}
