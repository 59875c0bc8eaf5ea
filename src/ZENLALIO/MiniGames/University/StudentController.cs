/*
 * Moves one student back and forth along its own route between waypoints, and animates it by
 * direction and by whether it carries an item. Start clones the scene's shared path object, picks
 * a random item and a matching door, and asks the clone for the route from StartWP. The spawner
 * sets StartWP right after Instantiate, before Start runs. Update waits a random delay and then
 * hands the item over through SetItem. Each frame it also turns the student, sets its animation
 * and steps it toward the current waypoint. Dragged and Dropped pause the walk, then send the
 * student back at high speed to where the drag began.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ZENLALIO.MiniGames.University
{
    public class StudentController : MonoBehaviour
    {
        /// <summary>
        /// The member order matters: the index picks the door in Start, is copied into CU and sets
        /// the gift animator state as index+1, times 10 or 11 in Update.
        /// </summary>
        [System.Serializable]
        enum Item
        {
            BlueGift,
            Book,
            RedGift,
        }

        /// <summary>
        /// Shared template found by name in the scene; doors and routes are read only from the
        /// clone MyPath.
        /// </summary>
        SpawnCode spawnCode;
        List<Waypoint> bluePath;
        Vector3 cTarg;
        public GameObject Gift;
        Animator anim;
        public bool canChangeState = true;
        public bool CanMove = true;
        public bool hasGift = false;
        public bool hasBook = false;
        /// <summary>
        /// Walking direction along Targets: true raises targetID, false lowers it; Update flips it
        /// at either end.
        /// </summary>
        private bool ping = true;
        private bool isDragged = false;
        public float StartSpeed = 1;
        private float speed = 1;
        /// <summary>
        /// Index into Targets of the waypoint being walked to; Dragged hands it out and Dropped
        /// takes it back.
        /// </summary>
        private int targetID; // Target waypoint co-oridinate
        public int StartWP; // The waypoint that the student originates from
        public int EndWP; // The destination waypoint for the student
        /// <summary>
        /// Item index copied out at the end of Start: 0 BlueGift, 1 Book, 2 RedGift; SetBook does
        /// not update it.
        /// </summary>
        public int CU;
        float step;
        float timer = 0;
        float mTime; //Max time for behaviour change
        float startAnimSpeed;
        float startGiftAnimSpeed;

        /// <summary>
        /// Position recorded when a drag begins; Dropped sends the student back here.
        /// </summary>
        Vector3 DraggedPos;

        Vector3 Target;

        /// <summary>
        /// Overwritten in Start with the result of ShortestPath; Update walks it by targetID.
        /// </summary>
        public List<Waypoint> Targets = new List<Waypoint>();

        Item currItem;

        SpawnCode MyPath;

        /// <summary>
        /// Set by Dropped, so the next arrival at DraggedPos ends the drag instead of advancing
        /// targetID.
        /// </summary>
        bool returning = false;

        void Start()
        {
            anim = GetComponent<Animator>();
            speed = StartSpeed;
            int cm = Random.Range(0, Targets.Count); // Get a random destination on the grid

            targetID = 0;

            mTime = (float)Random.Range(1, 6);
            startAnimSpeed = anim.speed;
            startGiftAnimSpeed = Gift.GetComponent<Animator>().speed;



            spawnCode = GameObject.Find("Path").GetComponent<SpawnCode>();
            // Each student works on its own clone of the path, parented under the statics object
            // and destroyed in OnDestroy.
            MyPath = Instantiate(spawnCode, UniversityStatics.Get().transform);
            MyPath.name = "Path of " + this.gameObject.name;
            MyPath.transform.position = spawnCode.transform.position;
            // Integer Random.Range excludes its upper bound, so this gives 0, 1 or 2, one per Item
            // member.
            currItem = (Item)Random.Range(0, 3);
            // BlueGift (0) goes to the blue door and RedGift to the red door; Book is reassigned
            // just below to either door at even odds.
            EndWP = (int)currItem == 0 ? MyPath.BlueDoor.id : MyPath.RedDoor.id;

            if (currItem == Item.Book)
            {
                EndWP = Random.Range(0, 2) == 0 ? MyPath.BlueDoor.id : MyPath.RedDoor.id;
            }

            List<Waypoint> endPointHolder = new List<Waypoint>();
            endPointHolder.Add(MyPath.GetItemWithID(EndWP));

            // Both ends are looked up by id on the clone before the route is requested from it.
            Targets = MyPath.ShortestPath(endPointHolder, MyPath.GetItemWithID(StartWP), endPointHolder[0]);

            // An empty route leaves cTarg at the zero vector, and Update then neither retargets
            // nor moves the student.
            if (Targets.Count > 0)
            {
                cTarg = Targets[0].transform.position;
            }

            CU = (int)currItem;
        }

        /// <summary>
        /// The null check covers a student destroyed before its Start created the clone.
        /// </summary>
        private void OnDestroy()
        {
            if (MyPath != null)
            {
                Destroy(MyPath.gameObject);
            }
        }

        /// <summary>
        /// Stops walking and state changes and records where the drag began. It returns the current
        /// waypoint index so the caller can pass it to Dropped. Speed is already 20 times
        /// StartSpeed for the trip back.
        /// </summary>
        public int Dragged()
        {
            CanMove = false;
            canChangeState = false;
            speed = StartSpeed * 20;
            isDragged = true;
            DraggedPos = this.transform.position;
            return this.targetID;
        }

        /// <summary>
        /// Resumes at 20x speed toward the drag start point. Update restores normal speed on
        /// arrival, and resumeTargetID is the waypoint index to continue from.
        /// </summary>
        public void Dropped(int resumeTargetID)
        {
            
            CanMove = true;
            canChangeState = true;
            // isDragged stays true until arrival, so Update keeps aiming at DraggedPos rather than
            // the restored waypoint.
            returning = true;
            targetID = resumeTargetID;
            speed = StartSpeed * 20;
            cTarg = DraggedPos;
        }

        public void SetSpeed(float s)
        {
            speed = s;
        }

        void Update()
        {
            // mTime is a whole number from 1 to 5 seconds. After it the item is picked up once;
            // later rounds leave the item, speed and sound alone.
            if (timer >= mTime)
            {
                if (!hasGift)
                    SetItem(currItem);
                timer = 0;
                canChangeState = false;
            }
            else
            {
                timer += Time.deltaTime;
            }

            if (CanMove)
            {
                #region Moving Direction
                // Clamping a value to a range centred on itself returns it unchanged, so this
                // compares plain x positions. A target to the right gives a positive x scale, and
                // any other target mirrors the sprite.
                if (Mathf.Clamp(transform.position.x, transform.position.x - 2, transform.position.x + 2) < Mathf.Clamp(cTarg.x, cTarg.x - 2, cTarg.x + 2)) // Face towards the target
                {
                    transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x), transform.localScale.y,
                             transform.localScale.z);
                }
                else
                {
                    transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * -1, transform.localScale.y,
                            transform.localScale.z);
                }
                #endregion

                step = speed * Time.deltaTime; // calculate distance to move
                // Outside a drag the index wraps with modulo: with 5 waypoints, targetID 7 aims at
                // index 2.
                if (isDragged)
                {
                    cTarg = DraggedPos;
                }
                else if (Targets.Count > 0)
                {
                    cTarg = Targets[targetID % Targets.Count].transform.position;
                }

                //Animation Controller
                if ((transform.position.y - cTarg.y) > 1.5f)
                {
                    
                    
                    // Target more than 1.5 units below. Carrying uses state 2, with gift state
                    // (index+1)*10: 10, 20 or 30 for BlueGift, Book or RedGift. Empty-handed uses
                    // 5.
                    if (hasGift == true)
                    {

                        anim.SetInteger("State", 2);
                        Gift.GetComponent<Animator>().SetInteger("State", ((int)currItem + 1) * 10);
                    }
                    else
                    {

                        anim.SetInteger("State", 5);
                    }
                }
                else if ((transform.position.y - cTarg.y) < -1.5f)
                {
                    // Target more than 1.5 units above. Carrying uses state 4, with gift state
                    // (index+1)*11: 11, 22 or 33. Empty-handed uses 3.
                    if (hasGift == true)
                    {
                        anim.SetInteger("State", 4);
                        Gift.GetComponent<Animator>().SetInteger("State", ((int)currItem + 1) * 11);
                    }
                    else
                    {
                        anim.SetInteger("State", 3);
                    }

                }
                else
                {
                    // Within 1.5 units vertically: carrying uses state 1 with gift state index+1,
                    // empty-handed uses 0.
                    if (hasGift == true)
                    {
                        anim.SetInteger("State", 1);
                        Gift.GetComponent<Animator>().SetInteger("State", ((int)currItem + 1));
                    }
                    else
                    {
                        anim.SetInteger("State", 0);
                    }
                }


                if (Targets.Count > 0) //If there are any targets to navigate to
                {
                    step = speed * Time.deltaTime; // calculate distance to move
                    // MoveTowards below never overshoots cTarg, so even the large step of the
                    // return trip lands inside this 0.5 radius.
                    if (Vector3.Distance(transform.position, cTarg) < 0.5f)
                    { // If the next target is less than 0.5 distance away
                        if (returning)
                        {
                            isDragged = false;
                            // A carrying student goes back to double speed, as set by SetItem;
                            // others go back to StartSpeed.
                            speed = hasGift ? StartSpeed * 2 : StartSpeed;
                            returning = false;
                        }
                        // Otherwise step to the next waypoint, turning back at either end of the
                        // path; a return ends heading for the waypoint Dropped restored.
                        else if (ping == true)
                        {
                            targetID++;
                        }
                        else
                        {
                            targetID--;
                        }

                        // Clamp at the last index and turn back. With 4 waypoints and ping true, 2
                        // becomes 3, which sets ping false. The next arrivals go 2, 1, 0, and 0
                        // turns ping true again.
                        if (targetID >= Targets.Count - 1)
                        {
                            this.targetID = Targets.Count - 1;
                            this.ping = false;
                        }

                        if (targetID <= 0)
                        {
                            this.ping = true;
                        }
                        // No modulo here; the two bounds checks keep targetID within 0 to Count-1
                        // as long as it started in that range.
                        cTarg = Targets[targetID].transform.position;
                    }

                    // Move the student towards the target destination
                    this.transform.position = Vector3.MoveTowards(this.transform.position, cTarg, step);
                }
            }
        }

        /// <summary>
        /// Does nothing and returns false once canChangeState is false. Otherwise it doubles both
        /// speeds, plays the sound and sets gift state 1 whatever the item.
        /// </summary>
        bool SetGift()
        {
            if (canChangeState)
            {

                hasGift = true;
                Gift.SetActive(true);
                Gift.GetComponent<Animator>().speed = startGiftAnimSpeed * 2;
                Gift.GetComponent<Animator>().SetInteger("State", 1);
                speed = StartSpeed * 2;

                anim.speed = startAnimSpeed * 2;
                anim.SetInteger("State", 1);


                GetComponent<AudioSource>().Play();
                return true;
            }
            return false;
        }

        /// <summary>
        /// currItem is set first, so SetItem and later Update frames use the book's index. EndWP
        /// from Start is not recomputed, and CU keeps the old index.
        /// </summary>
        public void SetBook()
        {
            currItem = Item.Book;
            SetItem(currItem);
        }

        /// <summary>
        /// Speeds come from the values cached in Start rather than being multiplied, so a second
        /// call keeps them at double instead of compounding. A book sets hasBook and skips the
        /// sound.
        /// </summary>
        void SetItem(Item item)
        {
            hasGift = true;
            if (item == Item.Book)
            {
                hasBook = true;
            }
            else
            {
                GetComponent<AudioSource>().Play();
            }
            Gift.SetActive(true);
            Gift.GetComponent<Animator>().speed = startGiftAnimSpeed * 2;
            Gift.GetComponent<Animator>().SetInteger("State", ((int)item + 1));
            speed = StartSpeed * 2;

            anim.speed = startAnimSpeed * 2;
            anim.SetInteger("State", 1);


        }
    }
}
