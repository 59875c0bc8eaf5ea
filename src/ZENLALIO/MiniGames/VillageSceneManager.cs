/*
 * Swaps child scene objects by name and reports the mini-game result. Awake stores the instance
 * for the static Get. GameWinScene, GameLoseScene and GameRestart open the Win, Lose and MainGame
 * scenes. OpenScene instantiates the first entry in scenes whose sceneName matches, places it
 * under this object at the local origin, destroys currentScene and returns the new scene.
 */
namespace ZENLALIO.MiniGames
{
using UnityEngine;

    public class VillageSceneManager : MiniGameManager
    {
        public VilligeScene[] scenes;
        public VilligeScene currentScene;
        static VillageSceneManager current;
        public Vignette Vigen;

        public static VillageSceneManager Get ()
        {
            return current;
        }

        void Awake ()
        {
            current = this;
        }

        public void GameWinScene ()
        {
            Get ().OpenScene ("Win");
        }

        public void GameLoseScene ()
        {
            Get ().OpenScene ("Lose");
        }

        public void GameRestart ()
        {
            Get ().OpenScene ("MainGame");
        }

        public override void MiniGameStart (MiniGameData data = null)
        {
            FixCameraAspectRatio ();
            StartCoroutine (Skip ());
        }

        public override void MiniGameEnd ()
        {
            MiniGameResult result = new MiniGameResult ();
            result.name = this.name;
            GameManager.Get ().CurrentMiniGameEnd (result);
        }

        public VilligeScene OpenScene (string sceneName)
        {

            for (int i = 0; i < scenes.Length; i++) {
                if (scenes [i].sceneName == sceneName) {
                    var newScene = Instantiate (scenes [i].gameObject, transform); 
                    newScene.transform.localPosition = Vector3.zero;
                    // currentScene must already be assigned, since its object is destroyed here.
                    Destroy (currentScene.gameObject);
                    currentScene = newScene.GetComponent<VilligeScene> ();
                    return currentScene;
                }
            }
            // For an unknown name, currentScene stays in place and null is returned.
            return null;
        }

    }
}
