/*
 * Serializable pair of a language and its sprite.
 */
using UnityEngine;

namespace ZENLALIO.MiniGames.Ending
{
    [System.Serializable]
    public struct TranslatedImage
    {
        public Language language;
        public Sprite image;
    }
}
