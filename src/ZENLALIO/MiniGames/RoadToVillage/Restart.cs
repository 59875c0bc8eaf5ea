/*
 * While canReload is set, any mouse press restarts the game; Reload instead ends the mini game.
 */
using UnityEngine;

namespace ZENLALIO.MiniGames.RoadToVillage
{
	public class Restart : MonoBehaviour
	{
		public bool canReload = false;

		void Update()
		{

			if(Input.GetMouseButtonDown(0) && canReload)
			{
				VillageSceneManager.Get().GameRestart();
			}
			
		}
		public void Reload()
		{
			VillageSceneManager.Get().MiniGameEnd();
		}
	}
}
