/*
 * Shows a comic as a horizontal strip of pages that the player drags between. OpenComic loads the
 * page images and the per-language text images from Resources. It clones a hidden template Image
 * twice per page and lays the clones out distanceBtwSprites apart. Update then feeds touch drags
 * from a ScrollHandler into currentPosX, snaps to the nearest page on release, and fades in the
 * close button on the last page. CloseComic_Handler destroys the clones and hands control back to
 * GameManager. Update does nothing until OpenComic sets isComicOpened.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.IO;

public class Comic : MonoBehaviour {
    #region Private Variables
    /// <summary>
    /// Parallel to texts: the same index holds a page's picture and its text overlay, and both are
    /// always moved together.
    /// </summary>
    List<Image> Sockets = new List<Image>();
    List<Image> texts = new List<Image>();
    ScrollHandler scrollHandler = null;
    #endregion

    #region Public Variables
    public float slideSpeed = 1f;
    public Image SocketInstance;
    public GameObject content;
    public GameObject closeButton;
    public int currentSocketIdx;
    public float distanceBtwSprites;
    public float timeMultiplier = 1f;
    /// <summary>
    /// Horizontal offset of the whole strip. Page i sits at currentPosX + i * distanceBtwSprites,
    /// so the offset turns more negative as the player moves forward.
    /// </summary>
    public float currentPosX;
    bool isComicOpened;
    public string[] spriteNames;
    public string[] textNames;
    #endregion

    #region MonoBehaviour
    private void Start ()
    {
        SocketInstance.gameObject.SetActive(false);
    }
	
	private void Update () {
        if(!isComicOpened)
        {
            return;
        }

        scrollHandler.Update(Time.deltaTime);
        //update position

        var tmpPosX = currentPosX;
        if (scrollHandler.touched)
        {
            tmpPosX += scrollHandler.getXDelta() * slideSpeed;
        }

        // Drops this frame's drag if it would pull page 0 more than half a page right, or the last
        // page more than half a page past its slot. For example, with 4 pages 1000 apart the strip
        // stops at -3500.
        if (currentSocketIdx == 0 && tmpPosX > distanceBtwSprites / 2f) return;
        if (currentSocketIdx == Sockets.Count - 1 && tmpPosX < -((Sockets.Count - 1) * distanceBtwSprites + distanceBtwSprites / 2f)) return;
        currentPosX = tmpPosX;
        UpdateSocketPoses(scrollHandler.touched);

        if (currentSocketIdx == Sockets.Count - 1)
        {
            closeButton.SetActive(true);
            Color color = closeButton.GetComponent<Image>().color;
            float a = color.a;
            // Alpha grows by the frame time, so the button is fully visible about one second after
            // the last page is reached.
            if (a < 1)
                a += Time.deltaTime;
            else
                a = 1;
            closeButton.GetComponent<Image>().color = new Color(color.r, color.g, color.b, a);
        }
    }
    #endregion

    #region Private Functions

    void UpdateSocketPoses(bool touching)
    {
        // Picks the nearest page. With distance 1000 and currentPosX -1400, (1400 + 500) / 1000 =
        // 1.9 truncates to page 1. The cap below keeps the index inside the list.
        float halfMaxX = distanceBtwSprites / 2f;

        //calc new currentViewSocketIdx
        currentSocketIdx = (int)(((-1f) * currentPosX + halfMaxX) / distanceBtwSprites);

        if (currentSocketIdx >= Sockets.Count)
            currentSocketIdx = Sockets.Count - 1;

        //update panels poses
        for (int i = 0; i < Sockets.Count; i++)
        {
            float newPosX;

            // While touching, pages follow the finger exactly. After release, each page eases
            // toward its slot relative to the current page.
            if (touching)
            {
                newPosX = currentPosX + i * distanceBtwSprites;
            }
            else
            {
                float curVel = 0f;
                float socketPosX = Sockets[i].GetComponent<RectTransform>().anchoredPosition.x;
                float targetPos = (i - currentSocketIdx) * distanceBtwSprites;
                newPosX = Mathf.SmoothDamp(socketPosX, targetPos, ref curVel, timeMultiplier * Time.deltaTime);

                // Page 0's eased position becomes the new strip offset, so the next drag starts
                // from where the pages actually are.
                if (i == 0)
                {
                    currentPosX = newPosX;
                }
            }
            Sockets[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(newPosX, 0);
            texts[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(newPosX, 0);
        }
    }
    #endregion

    #region public functions
    public void OpenComic(string name)
    {
        isComicOpened = true;
        // The handler is created once, from the parent Canvas, and is only reset on later opens.
        if (scrollHandler == null)
            scrollHandler = new ScrollHandler(transform.parent.GetComponent<Canvas>());
        
        scrollHandler.reset();
        content.SetActive(true);
        closeButton.SetActive(false);
        Color color = closeButton.GetComponent<Image>().color;
        closeButton.GetComponent<Image>().color = new Color(color.r, color.g, color.b, 0);

        string path = Path.Combine("Cutscene", name);
        string language = GameManager.Get().settings.language.ToString();

        // Pages come from Cutscene/<name>/Images and their text from Cutscene/<name>/<language>.
        // The loop indexes textSprites by the page count, so a comic needs at least as many text
        // images as page images.
        comicSprites = LoadSprites(Path.Combine(path, "Images"));
        textSprites = LoadSprites(Path.Combine(path, language));

        float posX = 0f;
        
        for(int i = 0; i<comicSprites.Length; i++)
        {
            // The template is inactive after Start, so each clone is activated and given the
            // template's parent, unit scale and its page slot.
            GameObject socket = Instantiate(SocketInstance.gameObject, Vector3.zero, Quaternion.identity);
            socket.SetActive(true);
            socket.transform.parent = SocketInstance.transform.parent;
            socket.GetComponent<RectTransform>().anchoredPosition = new Vector2(posX, 0);
            socket.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            socket.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            socket.GetComponent<Image>().sprite = comicSprites[i];
            socket.GetComponent<Image>().preserveAspect = true;
            Sockets.Add(socket.GetComponent<Image>());
            GameObject text = Instantiate(SocketInstance.gameObject, Vector3.zero, Quaternion.identity);
            text.SetActive(true);
            text.transform.parent = SocketInstance.transform.parent;
            text.GetComponent<RectTransform>().anchoredPosition = new Vector2(posX, 0);
            text.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 0);
            text.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            text.GetComponent<Image>().sprite = textSprites[i];
            text.GetComponent<Image>().preserveAspect = true;
            texts.Add(text.GetComponent<Image>());
            posX += distanceBtwSprites;
        }

        // A sibling index at or past the child count moves the button to the end of its sibling
        // order, so it draws above earlier siblings.
        int lastChildInd = content.transform.childCount;
        closeButton.transform.SetSiblingIndex(lastChildInd);
    }

    /// <summary>
    /// Destroying every page empties both lists and the view goes back to page 0, so the next
    /// OpenComic starts fresh.
    /// </summary>
    public void CloseComic_Handler()
    {
        isComicOpened = false;
        currentPosX = 0;
        currentSocketIdx = 0;
        for (int i = 0; i < Sockets.Count; i++)
        {
            Destroy(Sockets[i].gameObject);
        }
        Sockets.Clear();
        for (int i = 0; i < texts.Count; i++)
        {
            Destroy(texts[i].gameObject);
        }
        texts.Clear();
        content.SetActive(false);
        GameManager.Get().EndComic();
    }
    
    Sprite[] comicSprites;
    Sprite[] textSprites;

    Sprite[] LoadSprites(string dir)
    {
        Texture2D[] all_textues = Resources.LoadAll<Texture2D>(dir);
        List<Sprite> all_sprites = new List<Sprite>();
        for (int i = 0; i < all_textues.Length; i++)
        {
            if (all_textues[i] != null)
            {
                // Each texture becomes a full-size sprite with its pivot at the bottom-left
                // corner.
                Sprite sprite = Sprite.Create(all_textues[i], new Rect(0, 0, all_textues[i].width, all_textues[i].height), new Vector2(0,0));
                all_sprites.Add(sprite);
            }
        }
        return all_sprites.ToArray();
    }

    #endregion
}
