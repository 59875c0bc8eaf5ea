using UnityEngine;

/// <summary>
/// An icon over a character, on a child of it. Subclasses pick the sprite in UpdateHUD.
/// </summary>
public class HUD : MonoBehaviour
{
    public Sprite spriteSpecial;
    public Sprite spriteNormal;

    /// <summary>
    /// The icon is set once the character's data is in place; events call UpdateHUD when the data
    /// changes later.
    /// </summary>
    protected void Start()
    {
        UpdateHUD();
    }

    public virtual void UpdateHUD()
    {

    }
}
