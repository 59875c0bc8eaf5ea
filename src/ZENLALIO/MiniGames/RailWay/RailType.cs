/*
 * Rail piece kinds, and directions with None meaning no direction.
 */
namespace ZENLALIO.MiniGames.RailWay
{
    public enum RailType { Straight_V, Straight_H, Turn_UL, Turn_UR, Turn_DL, Turn_DR, Cross }
    public enum Direction { None, Up, Down, Left, Right }
}
