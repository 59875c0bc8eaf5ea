/*
 * Picks the sprite for a spawned tree from the manager's procent. For that stage it also sets the
 * manager's banana spawn rate and the spawner's state and interval. Each tree destroys its parent
 * after 10 seconds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ZENLALIO.MiniGames.RoadToVillage
{
	public class Tree : MonoBehaviour
	{
		public List<Sprite> Trees = new List<Sprite>();
		public List<Sprite> Field = new List<Sprite>();
		public List<Sprite> Corn = new List<Sprite>();
		public List<Sprite> Village = new List<Sprite>();
		private Sprite currSprite;
		public Sprite eg;
		/// <summary>
		/// Static, so it is shared by every Tree: once any tree has shown eg, no later tree will.
		/// </summary>
		private static bool isEG = false;
		private float timer = 10f;
		public void SetRandomSprite(TreeSpawner mother)
		{
			float procent = RoadToVillageManager.Get().procent;
			float ProcToVillage = RoadToVillageManager.Get().ProcToVillage;

			currSprite = Trees[UnityEngine.Random.Range(0, Trees.Count)];

			// The three checks run in order, and each passing check overwrites the settings and
			// sprite set by the earlier ones, so the last passing check decides.
			if (procent >= RoadToVillageManager.Get().ProcToField)
			{
				RoadToVillageManager.Get().BananaSpawnRate.x = 0.75f;
				RoadToVillageManager.Get().BananaSpawnRate.y = 1f;
				mother.SpawnState = 1;
				mother.TimeInterval.x = 0.1f;
				// Copying x into y sets both ends of TimeInterval to 0.1, giving a fixed interval.
				mother.TimeInterval.y = mother.TimeInterval.x;
				currSprite = Field[UnityEngine.Random.Range(0, Field.Count)];
				int roll = UnityEngine.Random.Range(0, 100);
				// roll is in 0 to 99, so 1 to 9 gives about a 9% chance.
				if(roll > 0 && roll < 10 && !isEG)
				{
					currSprite =eg;
					isEG = true;
				}
			}
			if (procent >= RoadToVillageManager.Get().ProcToCorn)
			{
				RoadToVillageManager.Get().BananaSpawnRate.x = 0.9f;
				RoadToVillageManager.Get().BananaSpawnRate.y = 1.25f;
				mother.SpawnState = 1;
				mother.TimeInterval.x = 0.25f;
				mother.TimeInterval.y = mother.TimeInterval.x;
				currSprite = Corn[UnityEngine.Random.Range(0, Corn.Count)];
			}
			if (procent >= ProcToVillage)
			{

				RoadToVillageManager.Get().BananaSpawnRate.x = 0.45f;
				RoadToVillageManager.Get().BananaSpawnRate.y = 0.75f;
				mother.SpawnState = 0;
				mother.TimeInterval.x = 0.8f;
				mother.TimeInterval.y = 1f;
				currSprite = Village[UnityEngine.Random.Range(0, Village.Count)];
			}

			GetComponent<SpriteRenderer>().sprite = currSprite;
		}
		void Update()
		{
			timer -= Time.deltaTime;
			if (timer <= 0f)
			{
				Destroy(transform.parent.gameObject);
			}
		}
	}
}
