/*
 * Grid cell with its level, x/y coordinates, current rail and blocked flag.
 */
using UnityEngine;

namespace ZENLALIO.MiniGames.RailWay
{
	public class Slot : MonoBehaviour
	{
		public int levelID;
		public int x;
		public int y;
		public Rail rail;
		public bool isBlocked;
	}
}
