/*
 * Two-state image toggle. Switch() flips currentState; Switch(bool) sets it and shows trueSprite
 * or falseSprite.
 */
using UnityEngine;

public class SpriteSwitcher : MonoBehaviour
{
    public Sprite trueSprite;
    public Sprite falseSprite;

    public bool currentState = true;

    public void Switch()
    {
        currentState = !currentState;
        Switch(currentState);
    }

    public void Switch(bool state)
    {
        currentState = state;

        if(state == true)
        {
            GetComponent<UnityEngine.UI.Image>().sprite = trueSprite;
        }
        else
        {
            GetComponent<UnityEngine.UI.Image>().sprite = falseSprite;
        }
    }
}
