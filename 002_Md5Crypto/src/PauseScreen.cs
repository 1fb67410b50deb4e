using UnityEngine;

/// <summary>
/// Empty behaviour left in place so scene and prefab references still resolve.
/// </summary>
public class PauseScreen : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
