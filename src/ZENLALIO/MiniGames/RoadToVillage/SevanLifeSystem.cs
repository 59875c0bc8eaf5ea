/*
 * Tracks lives. Start shows MaxLife hats. Each banana trigger costs a life, destroys the banana's
 * parent, plays a sound and removes a hat.
 */
using UnityEngine;

namespace ZENLALIO.MiniGames.RoadToVillage
{
	public class SevanLifeSystem : MonoBehaviour
	{
		public int MaxLife = 3;
		public int Life = 3;
		public HBS hbs;
		// Use this for initialization
		void Start()
		{
			Life = MaxLife;
			hbs.Generate(Life);
		}

		void Hurt()
		{
			Life--;
			VillageSceneManager.Get().Vigen.Animate();
			GetComponent<AudioSource>().Play();
			// At zero lives the Lose scene opens, but the hat is still removed below.
			if(Life <= 0)
			{
				VillageSceneManager.Get().OpenScene("Lose");
			}
			hbs.Hurt();
		}
		void Update()
		{
			
		}
		private void OnTriggerEnter2D(Collider2D other)
		{
			if(other.transform.parent.GetComponent<Banana>() != null)
			{
				Hurt();
				Destroy(other.transform.parent.gameObject);
			}
		}
	}
}
