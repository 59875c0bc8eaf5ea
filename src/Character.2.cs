using UnityEngine;

/// <summary>
/// Callback for arrival at a target, taking any arguments.
/// </summary>
[System.Serializable]
public delegate bool ArrivalCallback(params object[] args);

/// <summary>
/// Behaviour step types.
/// </summary>
public enum BehaviorActionType { Wait, Animate, Move }
