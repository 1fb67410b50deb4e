/*
 * Collects every object tagged "map" at start; checkAct logs which of them any camera currently
 * renders.
 */
using UnityEngine;
using System.Collections.Generic;
public class objPooling : MonoBehaviour
	{

public List<GameObject> mapNum = new List<GameObject>();
	public int indexPos;
	public bool check;
		void Start()
		{
		GameObject[] mapTiles = GameObject.FindGameObjectsWithTag("map");
		foreach (var mapTile in mapTiles)
			{
			mapNum.Add(mapTile);
			}


		}

		// Update is called once per frame
		void Update()
		{
		if (check == true)
			{


		}

		}

	void checkAct()
		{
	for(int i =0 ; i <= mapNum.Count-1;i++)
			{
			
				// Each collected object needs a Renderer.
				if (mapNum[i].GetComponent<Renderer>().isVisible)
					{
					PrineRiaLog.Log(mapNum[i].name + " is visible");
					}
			}


		}

	}
