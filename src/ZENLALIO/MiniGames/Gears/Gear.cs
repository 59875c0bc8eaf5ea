/*
 * A draggable gear that sits in a Slot and turns when a spin reaches it. Awake binds the gear to
 * any slot within 0.15 units. Update either eases the gear toward the drag point, detaching it and
 * rebuilding its spin chain, or eases it back to its slot and calls Put on arrival. Spin passes a
 * shared Spin token to meshing neighbours with alternating direction and marks the token broken
 * when two meshing gears would turn the same way; gears on a broken spin rock back and forth
 * instead of turning. GearsManager picks the slot when the gear is released.
 */
using ZENLALIO.MiniGames;
using UnityEngine;

namespace ZENLALIO.MiniGames.Gears {
    public class Gear : MonoBehaviour {
        public float innerRadius;//For detecting gears
        /// <summary>
        /// This radius sets the search range for slots in Awake and for meshing neighbours in Spin
        /// and Put. It also divides the rotation speed, so larger gears turn slower.
        /// </summary>
        public float outerRadius;
        public Vector3 target;
        public Slot slot;
        public Spin spin;
        /// <summary>
        /// Set to +1 or -1 by Spin and multiplied into the rotation step.
        /// </summary>
        public int dir;
        public bool isDragging;
        public bool isOnSlot;
        [HideInInspector]public bool isStatic;
        public bool AUTOSLOT = true;
        [HideInInspector]public GearSize size;

        /// <summary>
        /// Drives the broken-spin rocking: it counts 1 to 5, then -1 to -5, and repeats.
        /// </summary>
        int brokenNumber = 1;

        void Awake() {

            target = transform.position;

            if (AUTOSLOT) {

                var hit = Physics2D.OverlapCircleAll(transform.position, outerRadius);
                Vector2 mypos = transform.position;

                for (int i = 0; i < hit.Length; i++) {

                    Slot s = hit[i].GetComponent<Slot>();
                    if (s) {

                        Vector2 slotPos = s.transform.position;

                        if (Vector2.Distance(mypos, slotPos) < 0.15f) {

                            s.gear = this;
                            slot = s;

                            transform.position = new Vector3(s.transform.position.x, s.transform.position.y, transform.position.z);

                            break;
                        }

                    }
                }
            }
        }

        // Update is called once per frame
        void Update() {
            if (isDragging) {

                // The velocity is recreated as zero every frame, so each SmoothDamp call takes a
                // fresh step from rest rather than carrying momentum.
                Vector3 v = new Vector3(0, 0, 0);
                // ScreenToWorldPoint keeps the camera's depth, so z is flattened to the play
                // plane.
                target.z = 0;
                transform.position = Vector3.SmoothDamp(transform.position, target, ref v, 0.03f);

                if (isOnSlot) {
                    // Clearing this ensures that on release the else branch eases the gear back
                    // and fires Put again.
                    isOnSlot = false;
                }
                if (spin != null) {
                    if (spin.isValid) {
                        // isOnSlot is already false at this point, so the chain that Reset
                        // rebuilds from the origin skips this gear.
                        spin.Reset();
                    }
                    spin = null;
                }


            }
            else
            {
                if (!isOnSlot)
                {
                    Vector3 v = new Vector3(0, 0, 0);

                    Vector3 slotPos = slot.transform.position;
                    slotPos.z = 0;
                    transform.position = Vector3.SmoothDamp(transform.position, slotPos, ref v, 0.03f);

                    // Once the gear is within 0.005 units, it snaps exactly onto the slot and
                    // keeps its own z. isOnSlot is set first, so Put runs once per landing.
                    if (Vector2.Distance(transform.position, slot.transform.position) < 0.005f)
                    {
                        slotPos.z = transform.position.z;
                        transform.position = slotPos;
                        isOnSlot = true;
                        Put();
                    }
                }
            }

            if (spin != null && spin.isValid) {
                if (spin.isBroken) {
                    Vector3 euler = transform.eulerAngles;
                    // This adds 2° per frame for five frames and then subtracts 2° for five,
                    // rocking through 10° arcs.
                    euler.z += 2f * Mathf.Sign(brokenNumber);
                    transform.eulerAngles = euler;
                    brokenNumber += (int)Mathf.Sign(brokenNumber);
                    if (Mathf.Abs(brokenNumber) > 5) {
                        brokenNumber = -(int)Mathf.Sign(brokenNumber);
                    }

                } else {
                    Vector3 euler = transform.eulerAngles;
                    // Example: a source speed of 3 with dir -1 and outer radius 1.5 turns the gear
                    // -2° per frame. The step is per frame and matches the slot's formula.
                    euler.z += spin.origin.spiningSpeed * dir / outerRadius;
                    transform.eulerAngles = euler;
                }
            }
        }

        /// <summary>
        /// Gears in inventory slots neither take a spin nor pass one on. Neighbours without a valid
        /// spin get the opposite direction recursively. A neighbour that already holds a valid spin
        /// stops the recursion there, and breaks the spin if its direction matches.
        /// </summary>
        public void Spin(Spin sp, int direction) {
            if (slot.inventory) {
                return;
            }
            spin = sp;
            dir = direction;

            // Neighbours are found around the slot rather than around the gear, which may still be
            // moving.
            var col = Physics2D.OverlapCircleAll(slot.transform.position, outerRadius);
            for (int i = 0; i < col.Length; i++) {

                Gear g = col[i].GetComponent<Gear>();
                if (g && g != this && g.isOnSlot) {
                    if (g.spin == null) {
                        g.Spin(sp, -dir);
                    }
                    else if (!g.spin.isValid) {
                        g.Spin(sp, -dir);
                    } else {

                        if (g.dir == dir) {
                            sp.isBroken = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A gear landing on an origin slot starts a new spin there. Every valid spin on nearby
        /// gears is then restarted from its own origin, so the chains are rebuilt with this gear
        /// included.
        /// </summary>
        public void Put() {

            if (slot.isSpinningOrigin) {
                slot.Spin();
            }

            var col = Physics2D.OverlapCircleAll(slot.transform.position, outerRadius);
            for (int i = 0; i < col.Length; i++) {

                Gear g = col[i].GetComponent<Gear>();
                if (g && g != this && g.spin != null && g.spin.isValid) {
                    g.spin.Reset();
                }
            }
        }

        /// <summary>
        /// Unity calls this every frame while the mouse drags the collider. Registering the gear as
        /// current lets GearsManager handle the release.
        /// </summary>
        private void OnMouseDrag() {
            if (!isStatic)
            {
                target = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                GearsManager.Get().currentGear = this;
                isDragging = true;
            }
        }

        private void OnDrawGizmosSelected() {
            Gizmos.DrawWireSphere(transform.position,innerRadius);
        }
    }
}
