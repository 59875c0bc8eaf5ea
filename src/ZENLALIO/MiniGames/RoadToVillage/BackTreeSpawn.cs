/*
 * Spawns a background tree as a sibling every 1.4 to 3 seconds, with the first after about 1
 * second. Each tree gets the shared BackTreeWaypoints list and the next sprite from Sprites in
 * turn.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ZENLALIO.MiniGames.RoadToVillage
{
	public class BackTreeSpawn : MonoBehaviour
	{
		public BackgroundTreeAnim obj;
		public List<GameObject> BackTreeWaypoints = new List<GameObject>();
		public List<Sprite> Sprites = new List<Sprite>();
		private int spriteID;
		private float timer = 1f;
		// Use this for initialization
		void Start()
		{

		}

		// Update is called once per frame
		void Update()
		{
			if (timer <= 0f)
			{
				timer = UnityEngine.Random.Range(1.4f, 3f);

				BackgroundTreeAnim tree = Instantiate<BackgroundTreeAnim>(obj, transform.parent);

				tree.waypoints = BackTreeWaypoints;

				// After the last sprite the index resets to 0, and the tree spawned on that frame
				// keeps its prefab sprite.
				if (spriteID < Sprites.Count)
				{
					tree.GetComponent<SpriteRenderer>().sprite = Sprites[spriteID];
					spriteID++;
				}
				else spriteID = 0;

			}
			else
			{
				timer -= Time.deltaTime;
			}
		}
	}
}
