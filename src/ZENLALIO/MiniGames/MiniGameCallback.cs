/*
 * Parameterless void delegate type used for minigame callbacks.
 */
using UnityEngine;

namespace ZENLALIO.MiniGames
{
    [System.Serializable]
    public delegate void MiniGameCallBack();
}
