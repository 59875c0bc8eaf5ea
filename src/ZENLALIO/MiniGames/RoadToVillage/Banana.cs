/*
 * Drops a banana toward the floor's height at its decal's x. Meanwhile the decal fades in over one
 * second and grows from 0.1 toward 2.3 scale. On landing, the banana spawns the manager's
 * HitTheFloor object and destroys itself.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZENLALIO.MiniGames.RoadToVillage
{
	public class Banana : MonoBehaviour
	{
		public float speed = 1f;
		public float maxSpeed = 5f;
		public Transform DimondBanana, Decal;
		public List<Sprite> spt = new List<Sprite>();

		private Vector3 FinalPos;
		private Transform floor;
		void Start()
		{
			if (spt.Count > 0)
			{
				DimondBanana.GetComponent<SpriteRenderer>().sprite = spt[UnityEngine.Random.Range(0, spt.Count)];
			}
			StartCoroutine(Normal());
			Decal.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			floor = RoadToVillageManager.Get().floor;
			// The landing point keeps the decal's x, takes the floor's y, and sits 5 units lower
			// in z than the decal.
			FinalPos = new Vector3(Decal.position.x, floor.position.y, Decal.position.z - 5);
		}

		void Update()
		{
			float step = speed * Time.deltaTime;
			// Speed grows by 5 per second until it reaches maxSpeed, so going from 1 to 5 takes
			// about 0.8 seconds. It can overshoot by one frame's increment.
			if (speed < maxSpeed)
			{
				speed += Time.deltaTime * 5;
			}
			Decal.transform.localScale = Vector3.MoveTowards(Decal.localScale, new Vector3(2.3f, 2.3f, 2.3f), step / 3);
			DimondBanana.position = Vector3.MoveTowards(DimondBanana.position, FinalPos, step);
			if (Mathf.Abs(Vector3.Distance(DimondBanana.position, FinalPos)) < 0.1f)
			{
				Instantiate(RoadToVillageManager.Get().HitTheFloor, RoadToVillageManager.Get().transform);
				Destroy(gameObject);
			}
		}
		IEnumerator Normal()
		{
			float duration = 1f;
			var startTime = Time.time;
			Decal.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
			do
			{
				Decal.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, (Time.time - startTime) / duration);
				yield return new WaitForEndOfFrame();
			} while ((Time.time - startTime) < duration);
			Decal.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
		}
	}
}
