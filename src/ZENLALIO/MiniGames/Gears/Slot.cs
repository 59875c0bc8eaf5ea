/*
 * A gear holder that is either a spin origin, turning itself by spiningSpeed each frame and
 * starting a new Spin through its gear, or a plain slot that turns with its gear while that gear's
 * spin is valid and unbroken. A Spin object is shared by a whole chain: invalidating it stops
 * every gear holding it, and Reset rebuilds the chain from its origin slot.
 */
using UnityEngine;

namespace ZENLALIO.MiniGames.Gears {
    public class Slot : MonoBehaviour {
        public Gear gear;
        public bool inventory;
        public bool isSpinningOrigin;
        public int spiningSpeed;

        /// <summary>
        /// Holds the last spin this slot started; each new Spin invalidates it so gears still
        /// holding the old one stop.
        /// </summary>
        Spin currentSpin;
        // Start is called before the first frame update
        
        void Start() {
            if (isSpinningOrigin) {
                Spin();

            }
        }

        // Update is called once per frame
        void Update() {
            if (isSpinningOrigin) {
                Vector3 euler = transform.eulerAngles;
                euler.z += spiningSpeed;
                transform.eulerAngles = euler;
            } else{ 
                if (gear != null && gear.spin != null && gear.spin.isValid && !gear.spin.isBroken) {
                    Vector3 euler = transform.eulerAngles;
                    euler.z += gear.spin.origin.spiningSpeed * gear.dir / gear.outerRadius;
                    transform.eulerAngles = euler;
                }
            }
        }

        public void Spin() {

            if (currentSpin != null) {
                currentSpin.isValid = false;
            }

            if (gear && gear.isOnSlot) {
                currentSpin = new Spin(this);
                // The origin's own gear turns in direction +1, and its neighbours get -1, then +1,
                // and so on.
                gear.Spin(currentSpin,1);
            }
        }
    }

    [System.Serializable]
    public class Spin {
        public float id;
        public bool isValid;
        public bool isBroken;
        public Slot origin;

        public Spin(Slot origin) {
            id = Random.value;
            this.origin = origin;
            isValid = true;
            isBroken = false;
        }

        public void Reset() {
            origin.Spin();
        }
    }
}
