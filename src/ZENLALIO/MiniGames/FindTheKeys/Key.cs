/*
 * Runs one key in the find-the-keys game, either as a key lying in a room or as a key in the
 * inventory. Clicking a room key hands it to FindTheKeysManager.TakeKey_Handler, which lights up
 * the matching inventory key and destroys the room key. Only an inventory key with canDrag set can
 * be dragged. When it is released over a lock that is still empty, PassKey places it in that lock.
 * currentDraggingKey is static, so all keys share the one value for the key being dragged.
 */
using UnityEngine;

namespace ZENLALIO.MiniGames.FindTheKeys
{
    public class Key : MonoBehaviour
    {
        public delegate void TakeKeyAction(Key key);
        public static event TakeKeyAction OnKeyTaked;

        public int id;
        public bool isInInventory; // if inventory, no moving and rotate
        public bool canDrag; // is possible dragging in inventory

        [HideInInspector]
        public static Key currentDraggingKey; // used in lock
        [HideInInspector]
        public bool isDragging;
        [HideInInspector]
        public bool isKeyPass;
        [HideInInspector]
        public bool isTrueKey;
        [HideInInspector]
        private Lock safeLock;

        public float checkForTrueKeyTime = 1f;

        void OnMouseDown()
        {
            if (!isInInventory)
            {
                FindTheKeysManager.Get().TakeKey_Handler(this);
            }
            else // inInvnoentory
            {
                // canDrag stays false until TakeKey_Handler enables it. isKeyPass keeps a key that
                // sits in a lock from being picked up again.
                if (canDrag && !isKeyPass) // Key is in inventory.
                {
                    isDragging = true;
                    currentDraggingKey = this;
                }
            }
        }

        void OnMouseDrag()
        {
            if (canDrag && isInInventory && !isKeyPass)
            {
                Vector3 mouseWorldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // The z of the key is dropped to 0, so it stays on the 2D plane whatever depth the
                // camera conversion returns.
                transform.position = new Vector3(mouseWorldPoint.x, mouseWorldPoint.y);
            }
        }

        void OnMouseUp()
        {
            // Keys that can't be dragged, or that already sit in a lock, ignore the release
            // entirely.
            if (!canDrag || isKeyPass) return;

            isDragging = false;
            currentDraggingKey = null;

            Vector3 mouseWorldPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // Finds every 2D collider under the pointer, so a lock needs a collider to receive
            // keys. Each empty lock found in the loop is handed the key.
            Collider2D[] resultCols = Physics2D.OverlapPointAll(mouseWorldPoint);

            for (int i = 0; i < resultCols.Length; ++i)
            {

                Lock solidLock = resultCols[i].GetComponent<Lock>();
                if (solidLock != null)
                {
                    if (!solidLock.HavePassedKey()) // false만 조건문을 타야함
                    {
                        PassKey(solidLock);
                    }
                }
            }
        }

        /// <summary>
        /// Snaps the key onto the lock, turns it -90 degrees, sets full scale and draws it below
        /// inventory keys. Then it tells the lock, and the lock tells the manager.
        /// </summary>
        public void PassKey(Lock safeLock)
        {
            isKeyPass = true;

            transform.position = safeLock.transform.position;
            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -90));
            transform.localScale = new Vector3(1, 1, 1);
            GetComponent<SpriteRenderer>().sortingOrder = 1;

            // The lock records the key before the manager counts filled locks, so the key that was
            // just placed is included in that count.
            safeLock.KeyPassed(this);
            this.safeLock = safeLock;

            FindTheKeysManager manager = FindTheKeysManager.Get();
            manager.PlaySound(manager.keyPassAudio);
        }

        /// <summary>
        /// Restores the inventory pose used by TakeKey_Handler: 45 degrees, 0.37 scale, sorting
        /// order 3. The position is left as it is; with isKeyPass cleared, UpdateKeyPoses slides
        /// the key back to its inventory slot.
        /// </summary>
        public void UnPassKey()
        {
            isKeyPass = false;

            transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 45));
            transform.localScale = new Vector3(0.37f, 0.37f, 0.37f);
            GetComponent<SpriteRenderer>().sortingOrder = 3;
        }
    }
}
