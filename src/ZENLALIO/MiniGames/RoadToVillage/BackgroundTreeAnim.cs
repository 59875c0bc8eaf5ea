/*
 * Moves a tree through its waypoints in order and destroys it after the last one. Its scale eases
 * toward each waypoint's scale at a fifth of the position speed. waypoints must be set before
 * Start, which snaps the tree onto the first waypoint; BackTreeSpawn sets them right after
 * Instantiate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ZENLALIO.MiniGames.RoadToVillage
{
	public class BackgroundTreeAnim : MonoBehaviour
	{
		public List<GameObject> waypoints = new List<GameObject>();
		private int targetID = 0;
		public float speed = 1f;
		private GameObject CurrTarget;
		void Start()
		{
			targetID = 0;
			CurrTarget = waypoints[targetID];

			transform.position = CurrTarget.transform.position;
			transform.localScale = CurrTarget.transform.localScale;
		}

		void Update()
		{
			float step = speed * Time.deltaTime;
			transform.position = Vector3.MoveTowards(transform.position, CurrTarget.transform.position, step);
			transform.localScale = Vector3.MoveTowards(transform.localScale, CurrTarget.transform.localScale, step / 5);

			if (Mathf.Abs(Vector3.Distance(transform.position, CurrTarget.transform.position)) <= 0.05f)
			{
				if (targetID < waypoints.Count)
				{
					CurrTarget = waypoints[targetID];
				}
				else
				{
					Destroy(gameObject);
				}
				targetID++;
			}
		}
	}
}
