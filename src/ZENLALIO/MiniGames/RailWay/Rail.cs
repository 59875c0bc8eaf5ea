/*
 * A track piece for the railway mini-game. Unless the piece is static, it eases toward target
 * every frame; target follows the slot's position whenever the piece is not being dragged. GetExit
 * maps the side a train enters from to the side it leaves by. Straight pieces and turns accept
 * only their two ends, Cross passes straight through on either axis, and any other entry returns
 * Direction.None.
 */
using UnityEngine;

namespace ZENLALIO.MiniGames.RailWay {
    public class Rail : MonoBehaviour {
        public bool isStatic;
        public bool isDragging;
        public RailType type;
        /// <summary>
        /// This starts at the piece's own position, so a non-static rail without a slot stays where
        /// it was placed.
        /// </summary>
        public Vector3 target;
        public Slot slot;

        // Start is called before the first frame update
        void Start() {
            target = transform.position;
        }

        // Update is called once per frame
        void Update() {

            if (!isStatic) {
                // The velocity is recreated as zero every frame, so each step starts from rest
                // rather than carrying momentum.
                Vector3 v = new Vector3(0, 0, 0);

                if (!isDragging) {
                    if (slot) {
                        target = slot.transform.position;
                        // z is flattened to 0 so the rail eases onto the play plane rather than to
                        // the slot's depth.
                        target.z = 0;
                    }
                }

                transform.position = Vector3.SmoothDamp(transform.position, target, ref v, 0.03f);

            }


        }

        /// <summary>
        /// Example: Turn_UL entered from Left exits Up, while entering it from Down returns None,
        /// meaning the track does not connect. Rail types not listed here also return None.
        /// </summary>
        public Direction GetExit(Direction enter)
        {
            if(type == RailType.Straight_V)
            {
                if (enter == Direction.Down)
                    return Direction.Up;
                else if (enter == Direction.Up)
                    return Direction.Down;
            }
            else if (type == RailType.Straight_H)
            {
                if (enter == Direction.Left)
                    return Direction.Right;
                else if (enter == Direction.Right)
                    return Direction.Left;
            }
            else if (type == RailType.Turn_UL)
            {
                if (enter == Direction.Left)
                    return Direction.Up;
                else if (enter == Direction.Up)
                    return Direction.Left;
            }
            else if (type == RailType.Turn_UR)
            {
                if (enter == Direction.Right)
                    return Direction.Up;
                else if (enter == Direction.Up)
                    return Direction.Right;
            }
            else if (type == RailType.Turn_DL)
            {
                if (enter == Direction.Left)
                    return Direction.Down;
                else if (enter == Direction.Down)
                    return Direction.Left;
            }
            else if (type == RailType.Turn_DR)
            {
                if (enter == Direction.Right)
                    return Direction.Down;
                else if (enter == Direction.Down)
                    return Direction.Right;
            }
            else if (type == RailType.Cross)
            {
                // A Cross never turns; each entry leaves by the opposite side.
                if (enter == Direction.Right)
                    return Direction.Left;
                else if (enter == Direction.Left)
                    return Direction.Right;
                else if (enter == Direction.Down)
                    return Direction.Up;
                else if (enter == Direction.Up)
                    return Direction.Down;
            }

            return Direction.None;
        }

    }
}
