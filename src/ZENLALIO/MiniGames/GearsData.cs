/*
 * Adds no data of its own to MiniGameData; GearsManager requires this type when data is passed in.
 */
using UnityEngine;

namespace ZENLALIO.MiniGames {
    public class GearsData : MiniGameData {
    }
}
