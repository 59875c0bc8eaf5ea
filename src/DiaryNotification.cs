/*
 * Shows or hides the notification by enabling or disabling its Image component.
 */
using UnityEngine;

public class DiaryNotification : MonoBehaviour
{
    public void Notify()
    {
        GetComponent<UnityEngine.UI.Image>().enabled = true;
    }

    public void Calm()
    {
        GetComponent<UnityEngine.UI.Image>().enabled = false;
    }
}
