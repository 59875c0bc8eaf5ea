/*
 * Holds the Mask object that HBS hides when a life is lost.
 */
using UnityEngine;

namespace ZENLALIO.MiniGames.RoadToVillage
{
	public class Hat : MonoBehaviour
	{
		public GameObject Mask;
	}
}
