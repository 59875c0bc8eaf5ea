/*
 * Refresh colors each diary icon whose quest is marked true in the player's checklist; missing or
 * false quests show black-and-white.
 */
using UnityEngine;

public class Diary : MonoBehaviour
{
    public DiaryIcon[] icons;

    public void Refresh()
    {
        for(int i = 0; i < icons.Length; i++)
        {
            icons[i].Colorize(GameManager.Get().playerData.questList.checklist.ContainsKey(icons[i].questName) && GameManager.Get().playerData.questList.checklist[icons[i].questName]);
        }
    }
}
