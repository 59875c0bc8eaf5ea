/*
 * Item kinds in the fishing minigame: plastic, metal, fish.
 */
namespace ZENLALIO.MiniGames.Fishing
{
    public enum ItemType { Plastic, Metal, Fish }
}
