/*
 * Every 8 seconds, starting after 1, spawns a boulder at one of four start positions and pushes it
 * with a random impulse, removing it after 6 seconds.
 */
using UnityEngine;

public class BoulderMechanics : MonoBehaviour {
    
    public GameObject Boulder1;
    
    public GameObject Boulder2;

    public Vector3[] startPos = new Vector3[4];

    private GameObject boulder;

	// Use this for initialization
	void Start () {
        InvokeRepeating("BoulderThrow", 1, 8);
    }

    private void BoulderThrow()
    {
        // One roll in three picks Boulder1, and startPos must hold at least four entries.
        if (Random.Range(0, 3) == 2)
        {

            boulder = Instantiate(Boulder1, startPos[Random.Range(0, 4)], Quaternion.Euler(0, 0, 0));
        }
        else
        {
            boulder = Instantiate(Boulder2, startPos[Random.Range(0, 4)], Quaternion.Euler(0, 0, 0));
        }
        boulder.SetActive(true);
        boulder.GetComponent<Rigidbody>().AddRelativeForce(transform.forward * Random.Range(20f, 60f), ForceMode.Impulse);

        Destroy(boulder, 6);
    }

	// Update is called once per frame
	void Update () {
		
	}
}
