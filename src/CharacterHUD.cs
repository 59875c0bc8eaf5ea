/*
 * Picks the parent character's marker sprite: the special sprite for an active dialogue, the
 * normal sprite when it has only passive dialogues, and none otherwise. Each frame it resets the
 * marker's rotation to a fixed angle.
 */
using UnityEngine;

public class CharacterHUD : HUD
{
    public override void UpdateHUD()
    {
        Character c = transform.parent.GetComponent<Character>();
        if (c)
        {
            if (c.data.activeDialogueName != null && c.data.activeDialogueName != string.Empty && c.data.activeDialogueName != "_")
            {
                GetComponent<SpriteRenderer>().sprite = spriteSpecial;
            }
            else if (c.data.passiveDialogueNames.Length > 0)
            {
                GetComponent<SpriteRenderer>().sprite = spriteNormal;
            }
            else
            {
                GetComponent<SpriteRenderer>().sprite = null;
            }
        }
    }

    void Update()
    {

        transform.eulerAngles = new Vector3(30, -45, 0);
    }
}
