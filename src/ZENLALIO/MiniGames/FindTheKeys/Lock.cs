/*
 * A slot in the safe that holds at most one key. It reports each new key to the manager and
 * answers whether it is filled and whether the key it holds is a true key.
 */
using UnityEngine;

namespace ZENLALIO.MiniGames.FindTheKeys
{
    public class Lock : MonoBehaviour
    {
        public delegate void KeyPassedAction();
        public static event KeyPassedAction OnKeyPassed;

        public Key passedKey;

        public void KeyPassed(Key key)
        {
            passedKey = key;
            FindTheKeysManager.Get().KeyPassed_Handler();
        }

        public void UnPassKey()
        {
            // Requires a held key: with passedKey null this line throws a NullReferenceException.
            passedKey.UnPassKey();
            passedKey = null;
        }

        public bool HavePassedKey()
        {
            return passedKey != null;
        }

        public bool IsTrueKeyPassed()
        {
            // Returns false for an empty lock as well as for a lock holding a wrong key.
            return passedKey != null && passedKey.isTrueKey;
        }
    }
}
