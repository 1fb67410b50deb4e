/*
 * Slides three coin-wave objects forward every frame and recycles them in a ring: while one wave
 * is visible to a camera, the next wave in the ring is snapped back to StartPos.
 */
using UnityEngine;

public class WaveController : MonoBehaviour
{
	public float WaveLength;
	public float Wavespeed;
	public Transform StartPos;
	public GameObject[] CoinWave = new GameObject[3];
	void Start ()
	{
	
	}
	void Update ()
	{
		// The step is Wavespeed units per frame and is not scaled by Time.deltaTime, so the speed
		// per second follows the frame rate.
		CoinWave[0].transform.Translate(Vector3.forward * Wavespeed);
		CoinWave[1].transform.Translate(Vector3.forward * Wavespeed);
		CoinWave[2].transform.Translate(Vector3.forward * Wavespeed);
        

		if (CoinWave[0].GetComponent<Renderer>().isVisible)
		{
			CoinWave[1].transform.position =new Vector3(StartPos.position.x,StartPos.position.y,StartPos.position.z);
            
		}
		else if (CoinWave[1].GetComponent<Renderer>().isVisible)
		{
			CoinWave[2].transform.position=new Vector3(StartPos.position.x,StartPos.position.y,StartPos.position.z);
            
		}
		else if (CoinWave[2].GetComponent<Renderer>().isVisible)
		{
			CoinWave[0].transform.position=new Vector3(StartPos.position.x,StartPos.position.y,StartPos.position.z);
            
		}
	}
}
