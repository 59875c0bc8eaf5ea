/// <summary>
/// The player's inventory, saved in Player.Data. Nothing is kept in it yet.
/// </summary>
[System.Serializable]
public class Inventory
{

}
