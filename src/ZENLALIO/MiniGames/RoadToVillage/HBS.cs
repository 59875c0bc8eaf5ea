/*
 * Generate adds n hats at x offsets 1, 2, 3 and so on. Hurt hides the last hat's Mask and removes
 * that hat, and it needs at least one hat left.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace ZENLALIO.MiniGames.RoadToVillage
{
	public class HBS : MonoBehaviour
	{
		public Hat hb;
		List<Hat> Hats = new List<Hat>();
		
		public void Generate(int n)
		{
			for(int i = 0;i<n;i++)
			{
				Hats.Add( Instantiate(hb, transform));
				Hats[Hats.Count-1].transform.Translate(Hats.Count,0,0);
			}
		}
		public void Hurt()
		{
			Hats[Hats.Count-1].Mask.SetActive(false);
			Hats.Remove(Hats[Hats.Count - 1]);
		}
	}
}
