/*
 * Holds the image's own index, which the manager compares with slot indexes.
 */
namespace ZENLALIO.MiniGames.TrueStory
{
    using UnityEngine;

    public class TSImage : MonoBehaviour
    {
        [HideInInspector]
        public int index;
    }
}
