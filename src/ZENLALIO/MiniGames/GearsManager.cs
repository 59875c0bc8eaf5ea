/*
 * Runs the gears mini-game. On start it fixes the camera aspect, begins the skip-button loop and
 * registers itself as the static instance that Gear.OnMouseDrag reports to. Each frame, until the
 * game is over, it checks that every target slot holds a gear on a valid, unbroken spin, sets the
 * wire sprites to match, and ends the game when all targets pass. On mouse release it assigns the
 * dragged gear a new slot: a free, uncrowded board slot under the cursor first, then the first
 * free inventory slot when the cursor is over a BoxCollider2D, and otherwise its previous slot.
 */
using ZENLALIO.MiniGames.Gears;
using UnityEngine;


namespace ZENLALIO.MiniGames {
    public class GearsManager : MiniGameManager {
        public Gear currentGear;

        /// <summary>
        /// Assigned in MiniGameStart, so Get returns null before any game has started.
        /// </summary>
        static GearsManager instance;

        public Slot[] inventorySlots;
        public Target[] targets;

        bool gameover = false;
        public Sprite wireOn;
        public Sprite wireOff;
        public AudioSource gearSound;

        public static GearsManager Get() {
            return instance;
        }
        public override void MiniGameStart(MiniGameData data = null)
        {
            FixCameraAspectRatio();
            StartCoroutine(Skip());
            instance = this;

            if (data != null)
            {
                // The cast requires the passed data to be a GearsData.
                GearsData d = (GearsData)data;
            }

            if (!GameManager.Get().settings.soundOn)
                gearSound.enabled = false;
        }

        public override void MiniGameEnd() {
           // This also ends the endless Skip coroutine started in MiniGameStart.
           StopAllCoroutines();
            MiniGameResult result = new MiniGameResult()
            {
                name = this.name
            };
            GameManager.Get().CurrentMiniGameEnd(result);
        }

        #region Additional

        void Win() {
            MiniGameEnd();
        }

        #endregion

        void Update () {

            if (gameover)
                return;

            // CheckTargets runs every frame, before the release handling, so the wire sprites
            // always reflect the current state.
            if(CheckTargets()){
                Win();
                gameover = true;
                return;
            }

            if (Input.GetMouseButtonUp(0) && currentGear != null) {

                gearSound.Play();

                // OverlapPointAll ignores z, so the camera depth in the converted point does not
                // matter.
                var cols = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.mousePosition));

                bool hasSlot = false;

                for (int i = 0; i < cols.Length; i++) {

                    // The dragged gear's own slot is not empty, so dropping it there falls through
                    // to the fallback and it returns to that slot.
                    if (cols[i].GetComponent<Slot>() && cols[i].GetComponent<Slot>().gear == null) {

                        // True when another gear already lies within this
                        // gear's inner radius of the slot, so the slot is skipped.
                        bool isSlotTaken = false;

                        // The crowding check applies only to board slots; inventory slots accept a
                        // gear regardless of what lies nearby.
                        if (!cols[i].GetComponent<Slot>().inventory) {

                            var collidersInRange = Physics2D.OverlapCircleAll(cols[i].transform.position,currentGear.innerRadius);
                            for (int j = 0; j < collidersInRange.Length; j++) {

                                // Only a gear other than the one being dragged counts as crowding,
                                // so the dragged gear never blocks itself.
                                if (collidersInRange[j].GetComponent<Gear>() && collidersInRange[j].GetComponent<Gear>() != currentGear) {

                                    isSlotTaken = true;
                                    break;
                                }
                            }
                        }

                        if (isSlotTaken)
                            continue;

                        currentGear.target = cols[i].transform.position;
                        // The old slot is released before the new one is taken, so a slot never
                        // points at a gear that has left it.
                        if (currentGear.slot != null) {
                            currentGear.slot.gear = null;
                        }

                        currentGear.slot = cols[i].GetComponent<Slot>();
                        cols[i].GetComponent<Slot>().gear = currentGear;
                        hasSlot = true;

                        break;
                    }
                }

                if (!hasSlot) {

                    for (int i = 0; i < cols.Length; i++) {

                        // Any BoxCollider2D under the cursor counts as a drop toward the
                        // inventory.
                        if (cols[i].GetComponent<BoxCollider2D>()) {

                            for (int inv = 0; inv < inventorySlots.Length; inv++) {

                                // A slot that already holds this gear also qualifies, so a gear
                                // taken from the inventory can go back to its own place.
                                if (inventorySlots[inv].gear == null || inventorySlots[inv].gear == currentGear) {

                                    currentGear.target = inventorySlots[inv].transform.position;

                                    if (currentGear.slot != null) {
                                        currentGear.slot.gear = null;
                                    }

                                    currentGear.slot = inventorySlots[inv].GetComponent<Slot>();
                                    inventorySlots[inv].GetComponent<Slot>().gear = currentGear;
                                    hasSlot = true;
                                    break;
                                }
                            }
                        }

                        if (hasSlot)
                            break;
                    }

                    if (!hasSlot) {

                        // The fallback needs the gear to already have a slot.
                        currentGear.target = currentGear.slot.transform.position;
                    }

                }

                // Once dragging ends, Gear.Update eases the gear to its slot, which is now the
                // chosen one.
                currentGear.isDragging = false;
                currentGear = null;
            }
        }

        /// <summary>
        /// All targets are checked without stopping early, so every wire sprite gets updated. With
        /// an empty targets array the result is true.
        /// </summary>
        bool CheckTargets() {

            bool result = true;

            for (int i = 0; i < targets.Length; i++) {

                bool targetMet = true;

                if (targets[i].slot.gear == null) {

                    targetMet = false;
                } else if (targets[i].slot.gear.spin == null) {

                    targetMet = false;
                } else {

                    if (targets[i].slot.gear.spin.isBroken) {
                        targetMet = false;
                    }

                    if (!targets[i].slot.gear.spin.isValid) {
                        targetMet = false;
                    }
                }

                if (!targetMet) {
                    result = false;
                }

                if (targetMet) {
                    for (int j = 0; j < targets[i].wires.Length; j++) {
                        targets[i].wires[j].sprite = wireOn;
                    }
                } else {
                    for (int j = 0; j < targets[i].wires.Length; j++) {
                        targets[i].wires[j].sprite = wireOff;
                    }
                }

            }

            return result;
        }
    }
}
