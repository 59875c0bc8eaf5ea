using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Jobs 5-8 start in the example's village with Sevan under the player's control: the main scene
/// is loaded with GameManager.DEVELOPER_LAUNCH on, so GameManager.Start spawns Sevan at
/// SevanStartPosition and shows the game UI (Grand comes from his placeholder), and English is
/// picked on the language select a first launch shows.
/// </summary>
public abstract class VillageTest : GameTest
{
    protected static Character Sevan { get { return Player.GetPlayer().GetComponent<Character>(); } }
    protected static Character Grand { get { return Character.GetCharacter("Grand"); } }

    /// <param name="prefabs">Runs after the example's prefabs are registered, to replace some.</param>
    protected static void StartInVillage(System.Action prefabs = null)
    {
        Launch("Btn_English", true, prefabs);
        EngineHost.Step();
    }

    /// <summary>Taps through the open dialog as a player would (Btn_DialogNext, the first option, Yes) until it ends.</summary>
    protected static void FinishDialog()
    {
        RunUntil(() =>
        {
            if (!Gm.gameStateData.isDialogueOn) return true;
            RPGDialogUIHandler d = RPGDialogUIHandler.Get();
            if (!d.optionBox_UI.activeSelf) d.DefenetlyGoToNextMessage_Handler();
            else if (d.optionBox_UI.GetComponent<RPGOptionBox>().yesConfirmButton.activeSelf) Press("Btn_Yes");
            else Press("Btn_Option");
            return false;
        }, 20);
    }

    /// <summary>Placeholder art: a 1x1 sprite with a name.</summary>
    protected static Sprite Blank(string name)
    {
        Sprite s = Sprite.Create(new Texture2D(1, 1, TextureFormat.RGBA32, false), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    protected static float Flat(Vector3 a, Vector3 b) { a.y = b.y = 0; return Vector3.Distance(a, b); }

    protected static bool Near(Component c, Vector3 p, float d = 0.6f) { return c != null && Flat(c.transform.position, p) < d; }
}
