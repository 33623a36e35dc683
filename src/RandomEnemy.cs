/*
 * Picks the enemy for an encounter by type name. Common and Unique draw at random from those whose
 * segment range covers Info.depth and avoid repeating the previous pick of that type. Bosses,
 * mini-bosses and events come from fixed slots in their arrays.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RandomEnemy : MonoBehaviour
{
	public MapManager mm;
	int r;
	public Enemy[] commonArray;
	public Enemy lastCommon; //Used to prevent duplicates
	public Enemy[] uniqueArray;
	public Enemy lastUnique; //Used to prevent duplicates
	public Enemy[] bossArray;
	public Enemy[] miniBossArray;
	
	public string boss;
	public Enemy[] eventArray;

	List<Enemy> validEnemy;

	public Enemy en;


	void Awake ()
	{
		validEnemy = new List<Enemy>();
	}

	public Enemy GetEnemy(string enemyType)
	{
		switch (enemyType)
		{
		case "Common":
			for (int i = 0; i < commonArray.Length; ++i)
			{
				// Each segment spans 16 depth, so firstSegment 2 and lastSegment 3 accept depths
				// 16 through 48 inclusive.
				if ((commonArray [i].firstSegment -1) * 16 <= Info.depth && commonArray [i].lastSegment * 16 >= Info.depth)
				{
					validEnemy.Add (commonArray [i]);
				}
			}
			// At least one enemy must match the depth, or indexing the empty list throws. The loop
			// rerolls until the pick differs from the last one, unless only one is valid.
			en = validEnemy [UnityEngine.Random.Range(0, validEnemy.Count)];
			while (en == lastCommon && validEnemy.Count > 1)
			{
				en = validEnemy [UnityEngine.Random.Range(0, validEnemy.Count)];
			}
			lastCommon = en;
			break;

		case "Unique":
			for (int i = 0; i < uniqueArray.Length; ++i)
			{
				if ((uniqueArray [i].firstSegment -1) * 16 <= Info.depth && uniqueArray [i].lastSegment * 16 >= Info.depth)
				{
					validEnemy.Add (uniqueArray [i]);
				}
			}
			en = validEnemy [UnityEngine.Random.Range(0, validEnemy.Count)];
			while (en == lastUnique && validEnemy.Count > 1)
			{
				en = validEnemy [UnityEngine.Random.Range(0, validEnemy.Count)];
			}
			lastUnique = en;
			break;
		case "Boss":
			en = bossArray [0];
			break;
		case "MiniBoss":
			// Depth below 20 uses slot 0, depth 20 to 39 uses slot 1, and depth 40 and above uses
			// slot 2.
			if (Info.depth < 20)
			{
				en = miniBossArray [0];
			}
			else if (Info.depth < 40)
			{
				en = miniBossArray [1];
			}
			else 
			{
				en = miniBossArray [2];
			}
			break;
		case "EventRedEyes":
			en = eventArray [0];
			break;
		case "EventToC":
			en = eventArray [1];
			break;
		case "EventCult":
			en = eventArray [2];
			break;
		case "EventOctopus":
			en = eventArray [3];
			break;
		case "Octogod":
			en = eventArray [4];
			break;
		case "Mimic":
			en = eventArray [5];
			break;
		case "EventDarkness":
			en = eventArray [6];
			break;
		}

		// Clearing the list keeps it empty for the next call. An unknown type returns the previous
		// en unchanged.
		validEnemy.Clear ();
		return en;
	}
}
