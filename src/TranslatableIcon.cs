/*
 * Translate sets the Image to the first sprite for the current language and resizes it to native
 * size; with no match the sprite stays. TranslatableButton overrides it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TranslatableIcon : MonoBehaviour
{
    [SerializeField] private TranslatedIcon[] images;
    [HideInInspector] public Image sr;

    public virtual void Translate()
    {
        for (int i = 0; i < images.Length; i++)
        {
            if (GameManager.Get().settings.language == images[i].language)
            {
                GetComponent<Image>().sprite = images[i].image;
                GetComponent<Image>().SetNativeSize();
                return;
            }
        }
    }
}

[System.Serializable]
public class TranslatedIcon
{
    public Language language;
    public Sprite image;
}
