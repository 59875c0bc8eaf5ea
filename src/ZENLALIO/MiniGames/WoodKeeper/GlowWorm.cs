/*
 * Drifts a glow-worm from a random offset inside a unit circle. Each frame it moves 1/200 unit
 * along a direction that turns by up to 2 degrees, always to the same side.
 */
using UnityEngine;

namespace ZENLALIO.MiniGames.WoodKeeper
{
    public class GlowWorm : MonoBehaviour
    {
        private Vector3 moveVec;
        private int sign = 0;

        private void Start()
        {
            transform.localPosition = Random.insideUnitCircle;
            moveVec = Random.insideUnitSphere;
            moveVec.z = 0;
            moveVec.Normalize();
            sign = Random.Range(0, 2) * 2 - 1; // -1 or 1
        }

        void Update()
        {
            transform.position += moveVec / 200f;
            moveVec = Quaternion.AngleAxis(sign * Random.Range(0f, 2f), Vector3.forward) * moveVec;
        }
    }
}
