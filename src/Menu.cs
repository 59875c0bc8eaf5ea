/*
 * Base menu whose Refresh re-translates every icon; subclasses extend Refresh.
 */
using UnityEngine;

public class Menu : MonoBehaviour
{
    public TranslatableIcon[] icons;

    public virtual void Refresh()
    {
        for(int i = 0; i < icons.Length; i++)
        {
            icons[i].Translate();
        }
    }
}
