/*
 * Loads the sprites in the Resources folder Cutscene/<name> and shows them as a horizontal strip
 * of pages the player swipes through. OpenCutscene clones the template image once per sprite,
 * spaced distance apart, and resets the ScrollHandler. Start opens Comics1, and Update needs both
 * the handler and the sprites that this call creates. Each frame Update adds the drag to the strip
 * offset. updateSocketPos then picks the page: sockets follow the finger while touched and ease to
 * the page after release. On the last page the close button appears and fades in.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class CutsceneHandler : MonoBehaviour
{
    // [  ---------- Variables ---------- ]
    #region Variables

    ScrollHandler scrollHandler;

    /// <summary>
    /// One Image per sprite. SocketsStartPos holds each socket's position at offset zero, at the
    /// same index.
    /// </summary>
    List<Image> Sockets = new List<Image>();
    List<Vector2> SocketsStartPos = new List<Vector2>();
    Sprite[] cutsceneSprites;

    public Image SocketInstance;
    public GameObject closeBtn;
    public float distance;

    /// <summary>
    /// Strip offset: 0 on the first page and minus distance for each later page. clickXDelta sums
    /// the drag since the last release, and its sign gives the swipe direction.
    /// </summary>
    private float socketPosXDelta;
    private float clickXDelta;
    private int currentSprite;

    #endregion Variables
    
    void Start()
    {
        OpenCutscene("Comics1");
    }

    void Update()
    {
        // Alpha rises by deltaTime each frame, so the button goes from 0 to 1 in about one second.
        if (currentSprite == cutsceneSprites.Length-1)
        {
            closeBtn.SetActive(true);
            Color c = closeBtn.GetComponent<Image>().color;
            float a = c.a;
            if (a < 1)
            {
                a += Time.deltaTime;
            }
            else
            {
                a = 1;
            }
            closeBtn.GetComponent<Image>().color = new Color(c.r, c.g, c.b, a);
        }
        scrollHandler.Update(Time.deltaTime);

        if (socketPosXDelta > 0 && scrollHandler.getXDelta() > 0) // ограничения в сторону увеличения слева
        {
            // Past the first page, a further drag to the right moves the strip only 1/20 as far; a
            // 40 unit drag moves it 2.
            socketPosXDelta += scrollHandler.getXDelta() / 20f;
            clickXDelta += scrollHandler.getXDelta() / 20f;
        }
        else if (socketPosXDelta < (Sockets.Count - 1) * -distance && scrollHandler.getXDelta() < 0) // ограничения в сторону уменьшения справа
        {
            // Past the last page, a further left drag is damped by the same 1/20 factor.
            socketPosXDelta += scrollHandler.getXDelta() / 20f;
            clickXDelta += scrollHandler.getXDelta() / 20f;
        }
        else
        {
            socketPosXDelta += scrollHandler.getXDelta();
            clickXDelta += scrollHandler.getXDelta();
        }

        if (scrollHandler.getButtonDown())
        {
            // On press the offset is taken from where the first socket actually is, so a drag that
            // starts mid-ease continues from the visible position.
            socketPosXDelta = Sockets[0].GetComponent<RectTransform>().anchoredPosition.x;
        }

        updateSocketPos(scrollHandler.touched);
    }

    /// <summary>
    /// pageOffset is zero or negative. A swipe must pass 1/3 of a page one way or 2/3
    /// the other way to change page.
    /// </summary>
    void updateSocketPos(bool touched)
    {
        
        int pageOffset;
        if (clickXDelta <= 0 && Mathf.Abs(socketPosXDelta % distance) < distance*1/3) // если свайп вправо и подвинули карту меньше, чем на треть
        {
            // Example with distance 1000 and offset -1200: the remainder is 200, under 333, so
            // pageOffset is -1 and the page is 1.
            pageOffset = (int)(socketPosXDelta/distance);
        }
        else if (clickXDelta > 0 && Mathf.Abs(socketPosXDelta % distance) < distance*2/3) // если свайп влево и подвинули карту меньше, чем на две трети
        {
            // With distance 1000 and offset -1500 on a leftward-signed drag, the remainder 500 is
            // under 667, so pageOffset is -1.
            pageOffset = (int)(socketPosXDelta / distance);
        }
        else
        {
            // With distance 1000, offset -1500 and clickXDelta 0 or less, the remainder 500 is
            // over 333, so pageOffset is (int)(-1.5) - 1 = -2, which is page 2.
            pageOffset = (int)(socketPosXDelta / distance) - 1;
        }

        currentSprite = -pageOffset;

        for (int i = 0; i < Sockets.Count; i++)
        {
            if (touched)
            {
                var currentPos = Sockets[i].GetComponent<RectTransform>().anchoredPosition;
                Vector2 deltaPos = new Vector2(socketPosXDelta, 0);
                Sockets[i].GetComponent<RectTransform>().anchoredPosition = SocketsStartPos[i] + deltaPos;
            }
            else
            {
                var currentPos = Sockets[i].GetComponent<RectTransform>().anchoredPosition;
                Vector2 deltaPos = new Vector2(pageOffset * distance, 0);
                var delta = Mathf.Abs((SocketsStartPos[i] + deltaPos - currentPos).x);
                // After release the offset snaps to the target page, so the next drag's thresholds
                // start from that page while the sockets are still easing.
                socketPosXDelta = pageOffset*distance;
                // Speed per second is 1600 × (0.9 × remaining + 0.1 × distance) / distance. With
                // distance 1000 and 500 left that is 880. It slows near the target but stays at
                // least 160.
                Sockets[i].GetComponent<RectTransform>().anchoredPosition = Vector2.MoveTowards(currentPos, SocketsStartPos[i] + deltaPos, Time.deltaTime * 1600 * ((delta*9/10 + distance / 10) / distance));
            }
        }

        if (scrollHandler.getButtonUp())
        {
            // Cleared only after the page was chosen above, so the next swipe's direction is
            // measured from zero.
            clickXDelta = 0;
        }
    }

    public void OpenCutscene(string sceneName)
    {
        Color c = closeBtn.GetComponent<Image>().color;
        closeBtn.GetComponent<Image>().color = new Color(c.r, c.g, c.b, 0);
        // The template is made active so its clones are active; it is hidden again once the clones
        // exist.
        SocketInstance.gameObject.SetActive(true);
        foreach (Image s in Sockets)
        {
            Destroy(s.gameObject);
        }
        Sockets.Clear();
        SocketsStartPos.Clear();
        if (scrollHandler == null)
        {
            scrollHandler = new ScrollHandler(transform.parent.GetComponent<Canvas>());
        }
        scrollHandler.reset();
        string scenePath = Path.Combine("Cutscene", sceneName);
        cutsceneSprites = loadSprites(scenePath);
        float xPos = 0;
        for (int i = 0; i < cutsceneSprites.Length; i++)
        {
            float h = SocketInstance.GetComponent<RectTransform>().sizeDelta.y;
            // Keeps the sprite's aspect at the template height: a 1600×900 sprite at height 450
            // gets width 800.
            float w = cutsceneSprites[i].rect.width / cutsceneSprites[i].rect.height * h;
            Sockets.Add(Instantiate(SocketInstance.gameObject, Vector3.zero, Quaternion.identity).GetComponent<Image>());
            Sockets[i].gameObject.transform.parent = SocketInstance.gameObject.transform.parent;
            Sockets[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(xPos, 0);
            Sockets[i].GetComponent<RectTransform>().sizeDelta = new Vector2(w, h);
            SocketsStartPos.Add(Sockets[i].GetComponent<RectTransform>().anchoredPosition);
            xPos += distance;
            Sockets[i].sprite = cutsceneSprites[i];
        }

        closeBtn.SetActive(false);
        SocketInstance.gameObject.SetActive(false);
    }

    Sprite[] loadSprites(string dir)
    {
        return Resources.LoadAll<Sprite>(dir);
    }
}
