/*
 * On start, shrinks the object on screens narrower than 16:9 by their aspect ratio over 16:9; 4:3
 * gives 0.75.
 */
using UnityEngine;

public class CanvasScalerThatActualyDoesAShit : MonoBehaviour
{
    private void Start()
    {
        if((float)Screen.width / (float)Screen.height < (16f / 9f))
        {
            gameObject.transform.localScale *= ((float)Screen.width / (float)Screen.height) / (16f / 9f);
        }
    }
}
