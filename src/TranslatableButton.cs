/*
 * Translate finds the first entry for the current language. It sets the button's normal and
 * pressed sprites and resizes the Image to native size. With no match nothing changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class TranslatableButton : TranslatableIcon
{
    [SerializeField] private Translatedbutton[] buttons;
    [HideInInspector] public Button bt;

    public override void Translate()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            if (GameManager.Get().settings.language == buttons[i].language)
            {
                GetComponent<Image>().sprite = buttons[i].image;

                SpriteState spriteState;
                // A fresh SpriteState replaces the whole state, so only the pressed sprite is set
                // and the other state sprites become empty.
                spriteState = new SpriteState();
                spriteState.pressedSprite = buttons[i].pressedImage;
                GetComponent<Button>().spriteState = spriteState;

                GetComponent<Image>().SetNativeSize();
                return;
            }
        }
    }
}

[System.Serializable]
public class Translatedbutton : TranslatedIcon
{
    public Sprite pressedImage;
}
