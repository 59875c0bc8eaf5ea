/*
 * Turns single-finger taps into player actions. Update passes a tap's release point to GetInput,
 * which ignores taps over UI on the UI_block layer and otherwise raycasts into the world.
 * Depending on the hit object's layer, the player walks there, talks to a character, enters a
 * location or triggers an interactable. Within 2 units these act at once; farther away they go
 * through a MoveTo callback that runs on arrival. canControll gates all taps and is toggled by the
 * Block and Available methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PlayerController : CharController
{
    //UI
    public Pointer playerTargetMark;

    //Control
    public LayerMask raycastLayer;
    bool canTouch = true;
    bool canControll = true;
    /// <summary>
    /// A second tap counts as a double click (run) when it comes within 0.75 unscaled seconds of
    /// the previous world hit and within 32 pixels per 450 of screen height of it.
    /// </summary>
    readonly float doubleClickMaxTime = 0.75f;
    readonly float doubleClickMaxDistance = 32f;
    Vector3 lastInput = Vector3.zero;
    /// <summary>
    /// Starts far in the past, so the first tap never counts as a double click.
    /// </summary>
    float lastInputTime = -100f;

    // Start is called before the first frame update
    void Start()
    {
        // Makes the game camera follow this player and snap to it, then passes this transform to
        // AudioManager.
        GameManager.Get().Cam.GetComponent<CameraFollow>().target = this.gameObject;
        GameManager.Get().Cam.GetComponent<CameraFollow>().Positionate();
        AudioManager.Get().Attach(transform);
        playerTargetMark = GameManager.Get().playerTargetMark;
    }

    public void AvailableControlls()
    {
        canControll = true;
    }

    public void AvailableControllsDelayed(float delay)
    {
        StartCoroutine(AvailableControllsDelayedRoutine(delay));
    }

    public void AvailableControllsNextFrame()
    {
        StartCoroutine(AvailableControllsNextFrameRoutine());
    }

    IEnumerator AvailableControllsDelayedRoutine(float time)
    {
        yield return new WaitForSeconds(time);
        AvailableControlls();
    }

    IEnumerator AvailableControllsNextFrameRoutine()
    {
        yield return null;
        AvailableControlls();
    }

    public void BlockControlls()
    {
        if (playerTargetMark) playerTargetMark.Clear();
        // Stopping all coroutines cancels any pending delayed or next-frame re-enable, so an
        // earlier timer cannot undo this block.
        StopAllCoroutines();
        canControll = false;
    }

    /// <summary>
    /// Block controlls without clearing movement
    /// </summary>
    public void SoftBlockControlls()
    {
        // Unlike BlockControlls, this leaves pending re-enable coroutines running and the target
        // mark in place.
        canControll = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Acts only when a lone finger lifts. Once two or more fingers touch, canTouch stays false
        // until every finger is lifted, so ending a multi-finger gesture does not count as a tap.
        if(Input.touchCount == 1 && canTouch && canControll)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                GetInput(Input.GetTouch(0).position);
            }
        }

        if(Input.touchCount > 1)
        {
            canTouch = false;
        }

        if(Input.touchCount == 0)
        {
            canTouch = true;
        }
    }

    void GetInput(Vector3 pointer)
    {
        //Check UI
        PointerEventData pointerData = new PointerEventData(EventSystem.current);
        pointerData.position = pointer;
        List<RaycastResult> uiHits = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerData, uiHits);

        for(int i = 0; i < uiHits.Count; i++)
        {
            // Any UI hit on the UI_block layer swallows the tap entirely, including its
            // double-click timing.
            if(uiHits[i].gameObject.layer == LayerMask.NameToLayer("UI_block"))
            {
                return;
            }
        }

        //Check world
        Ray ray = Camera.main.ScreenPointToRay(pointer);
        RaycastHit hit;
        if(Physics.Raycast(ray, out hit, 1000, raycastLayer))
        {
            bool doubleClick = false;
            // Example: on a 900-pixel-tall screen the distance limit is 32 * 900 / 450 = 64
            // pixels. A double click also requires the current location to allow running.
            if(Time.unscaledTime - lastInputTime < doubleClickMaxTime && Vector3.Distance(pointer,lastInput) < doubleClickMaxDistance * Screen.height/450 && GameManager.Get().currentLocation.allowedRunning)
            {
                doubleClick = true;
            }
            // Only taps that hit raycastLayer within 1000 units update the double-click reference.
            lastInput = pointer;
            lastInputTime = Time.unscaledTime;

            bool validHit = false;
            // Cases are chosen by the hit object's layer number. Layer 8 reads no component from
            // the hit, 9 reads Character, 10 LocationEnterance and 15 Interactable.
            switch (hit.transform.gameObject.layer)
            {
                case 8:
                    GetComponent<CharMovement>().MoveTo(hit.point, doubleClick);
                    validHit = true;
                    break;
                case 9:
                    Debug.Log("CHAR");

                    if(Vector3.Distance(transform.position, hit.transform.position) < 2f)
                    {
                        GetComponent<CharMovement>().Stop();
                        hit.transform.GetComponent<Character>().TalkTo(GetComponent<Character>());
                    }
                    else
                    {
                        // The callback receives the array below, so args[0] is the target's data
                        // and args[1] the player's. It calls TalkTo through each data's instance.
                        GetComponent<CharMovement>().MoveTo(hit.transform, doubleClick,
                            delegate(object[] args)
                            {
                                return ((Character.Data)args[0]).instance.TalkTo(((Character.Data)args[1]).instance);
                            },
                            new object[] { hit.transform.GetComponent<Character>().data,  GetComponent<Character>().data });
                    }
                    validHit = true;
                    break; 
                case 10:

                        LocationEnterance le = hit.transform.GetComponent<LocationEnterance>();

                        if (Vector3.Distance(transform.position, hit.transform.position) < 2f)
                        {
                            // The player is marked uninteruptable and blocked while the location
                            // opens. The completion callback then moves the character, unblocks
                            // the player, clears the flag and re-centres the camera, in that
                            // order.
                            GetComponent<Character>().uninteruptable = true;
                            GameManager.Get().BlockPlayer();

                            GameManager.Get().OpenLocation(hit.transform.GetComponent<LocationEnterance>().locationName,
                                delegate() {
                                    GetComponent<Character>().ChangeLocation(le.locationName, le.enteranceKey);
                                    GameManager.Get().UnBlockPlayer();
                                    GetComponent<Character>().uninteruptable = false;
                                    GameManager.Get().Cam.GetComponent<CameraFollow>().Positionate();
                                });
                        }
                        else
                        {
                            // Same steps as the near case but deferred. The args array carries the
                            // location name, entrance key and player data at positions 0, 1 and 2.
                            GetComponent<CharMovement>().MoveTo(hit.transform, doubleClick,
                                                        delegate (object[] args) {
                                                            ((Character.Data)args[2]).instance.uninteruptable = true;
                                                            GameManager.Get().BlockPlayer();

                                                            GameManager.Get().OpenLocation((string)args[0],
                                                                delegate () {
                                                                    ((Character.Data)args[2]).instance.ChangeLocation((string)args[0], (int)args[1]);
                                                                    GameManager.Get().UnBlockPlayer();
                                                                    ((Character.Data)args[2]).instance.uninteruptable = false;
                                                                    GameManager.Get().Cam.GetComponent<CameraFollow>().Positionate();
                                                                });

                                                            return true;
                                                        },
                                                        new object[]{le.locationName, le.enteranceKey, GetComponent<Character>().data});
                        }                                            
                    validHit = true;
                    break;
                case 15:
                    
                    Interactable i = hit.transform.GetComponent<Interactable>();
                    
                    if (Vector3.Distance(transform.position, hit.transform.position) < 2f)
                    {
                        i.Interact();
                    }
                    else
                    {
                        // On arrival, each event id in interactionEvents runs through EventManager
                        // instead of calling Interact.
                        GetComponent<CharMovement>().MoveTo(hit.transform, doubleClick,
                                                    delegate (object[] args) {
                                                        for (int k = 0; k < ((int[])args[0]).Length; k++)
                                                        {
                                                            EventManager.Get().ExecuteEvent(((int[])args[0])[k]);
                                                        }
                                                        return true;
                                                    },
                                                    new object[] { i.interactionEvents });
                    }                                        
                    validHit = true;
                    break;
            }

            if (playerTargetMark && validHit)
            {
                playerTargetMark.transform.position = hit.point;
                // Toggling the mark off and on makes its enable handling run again for each new
                // tap.
                playerTargetMark.gameObject.SetActive(false);
                playerTargetMark.gameObject.SetActive(true);
            }
        }
    }
}
