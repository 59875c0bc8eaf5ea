/*
 * Enums shared by character code: location kind, wander and movement modes, importance status and
 * activity state.
 */
using UnityEngine;

public enum LocationType { Main, Secondary }

#region Common

public enum WanderMode { Origin, WayPoint, StrictBehavior, Custom }
[System.Serializable]
public enum MovementType { Position, Target, Follow }
[System.Serializable]
public enum CharacterStatus { Important, ImportantEnd, Normal }
public enum CharacterState { Idle, Talk, Move, Behavior }

#endregion Common
