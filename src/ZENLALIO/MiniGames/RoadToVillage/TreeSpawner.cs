/*
 * Spawns copies of obj under its parent at random intervals drawn from TimeInterval, and gives
 * each a random sprite through Tree.SetRandomSprite. SpawnState picks the layout: state 1 places a
 * mirrored pair, and any other value places one tree flipped at random.
 */
namespace ZENLALIO.MiniGames.RoadToVillage
{
using UnityEngine;

    public class TreeSpawner : MonoBehaviour
    {
        public GameObject obj;
        public Vector2 TimeInterval;
        
        public int SpawnState;

        public static RoadToVillageManager current;
        /// <summary>
        /// Starts just above zero, so the first tree spawns almost at once.
        /// </summary>
        float timer = 0.01f;

        void Start ()
        {
        }
	
        // Update is called once per frame
        void Update ()
        {
            if (timer <= 0) {
                timer = Random.Range (TimeInterval.x, TimeInterval.y);
                GameObject tree = Instantiate (obj, transform.parent);
                tree.GetComponentInChildren<Tree> ().SetRandomSprite (this);
                switch (SpawnState) {
                    case 0:
                        // The integer Random.Range excludes 2, so this gives 0 or 1, which maps to
                        // an x scale of -1 or 1.
                        tree.transform.localScale = new Vector3 (Random.Range (0, 2) * 2 - 1, 1, 1);
                        break;
                    case 1:
                        tree.transform.localScale = new Vector3 (-1, 1, 1);

                        GameObject secondTree = Instantiate (obj, transform.parent);
                        secondTree.transform.localScale = new Vector3 (1, 1, 1);
                        secondTree.GetComponentInChildren<Tree> ().SetRandomSprite (this);
                        break;
                    default:
                        tree.transform.localScale = new Vector3 (Random.Range (0, 2) * 2 - 1, 1, 1);
                        break;
                }
            } else
            {
                timer -= Time.deltaTime;
            }
        }
    }
}
