using UnityEngine;

/// <summary>
/// Holds the marker object for a pen mission and has no logic of its own.
/// </summary>
public class PenMission : MonoBehaviour {

	public GameObject marker;

	// Use this for initialization
	void Start () {
	
	}

}
