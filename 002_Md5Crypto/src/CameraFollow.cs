/*
 * Each frame, places this object at an offset from the object tagged "Player" and then either aims
 * at it or copies only its yaw. That object is looked up once, in Start.
 */
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine;

public class CameraFollow : MonoBehaviour   
{
    [SerializeField]
    private Transform target;

	[SerializeField]
	private Vector3 offsetPosition;

	[SerializeField]
	private Space offsetPositionSpace = Space.Self;

	[SerializeField]
	private bool lookAt = true;

	private void Start()
	{
		target = GameObject.FindGameObjectWithTag("Player").transform;
	}

	private void Update()
	{
		Refresh();
	}

	public void Refresh()
	{
		if (target == null)
		{
			return;
		}

		// compute position
		if (offsetPositionSpace == Space.Self)
		{
			// In Self space the offset is turned by the target's rotation, so an offset behind the
			// target stays behind it as it turns.
			transform.position = target.TransformPoint(offsetPosition);
		}
		else
		{
			transform.position = target.position + offsetPosition;
		}

		// compute rotation
		if (lookAt)
		{
			transform.LookAt(target);
		}
		else
		{
			transform.eulerAngles = new Vector3(transform.eulerAngles.x, target.transform.eulerAngles.y, transform.eulerAngles.z);
		}
	}
}
