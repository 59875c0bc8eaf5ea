/*
 * Drives the find-the-keys game. MiniGameStart registers the static instance and builds one
 * disabled inventory key per KeyCollection. Picking up a room key swaps in the enabled sprite on
 * its inventory twin, which then becomes draggable. Every frame, UpdateKeyPoses slides enabled
 * keys into evenly spaced inventory slots. Once every lock holds a key, WaitForKeyPass checks them
 * after a delay. If all the keys are true the game ends; otherwise each lock without a true key
 * gives its key back to the inventory.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ZENLALIO.MiniGames.FindTheKeys;

namespace ZENLALIO.MiniGames
{
	public class FindTheKeysManager : MiniGameManager
	{
		/// <summary>
		/// Assigned only in MiniGameStart, so Get returns null before the game starts.
		/// </summary>
		private static FindTheKeysManager instance;

		// containers
		public Room[] rooms;
		public SafeRoom safeRoom;
		public GameObject inventoryPanel;

		// settings
		public KeyCollection[] keyCollections;
		public float keyMoveTimeMultiplier = 1f;
		public float checkForTrueKeyTime = 1f;

		/// <summary>
		/// Index i matches keyCollections[i] because MiniGameStart builds the list in that order,
		/// and UpdateKeyPoses depends on this pairing.
		/// </summary>
		public List<GameObject> invKeys;

		// audio
		public AudioClip keyFindAudio;
		public AudioClip keyPassAudio;
		public AudioClip keyUnPassAudio;

		[HideInInspector]
		public GameObject arrow; // used in tutorial

		#region System
		public void PlaySound(AudioClip audio)
		{
			if (!GameManager.Get().settings.soundOn) return; // check sound settings

			// Requires an AudioSource on this object. Each call replaces the clip, so a new sound
			// cuts off the one still playing.
			AudioSource audioSource = gameObject.GetComponent<AudioSource>();
			audioSource.clip = audio;
			audioSource.Play();
		}

		/// <summary>
		/// Linear search that returns the first inventory key with the id, or null if there is
		/// none.
		/// </summary>
		private GameObject GetInvKeyByID(int id)
		{
			for (int i = 0; i < invKeys.Count; ++i)
			{
				if (invKeys[i].GetComponent<Key>().id == id)
				{
					return invKeys[i];
				}
			}

			return null;
		}

		public static FindTheKeysManager Get()
		{
			return instance;
		}
		#endregion

		private void Update()
		{
			UpdateKeyPoses();
		}

		#region Button Handling
		public void SwitchToCurrentRoom()
		{
			int numPassedKeys = 0;
			for (int i = 0; i < safeRoom.locks.Length; ++i)
			{
				if (safeRoom.locks[i].HavePassedKey()) ++numPassedKeys;
			}

			// set active false for opend keys
			for (int i = 0; i < safeRoom.locks.Length; ++i)
			{
				if (safeRoom.locks[i].HavePassedKey())
				{
					safeRoom.locks[i].passedKey.gameObject.SetActive(false);
				}
			}

			safeRoom.safeRoomGameObject.SetActive(false);
			// Only rooms[0] is switched here and in SwitchToSafeRoom.
			rooms[0].roomGameObject.SetActive(true);
		}

		public void SwitchToSafeRoom()
		{
			// The tutorial arrow is destroyed the first time the safe room opens, and the null
			// check makes later visits skip this.
			if (arrow != null)
			{
				Destroy(arrow);
				arrow = null;
			}

			for (int i = 0; i < safeRoom.locks.Length; ++i)
			{
				if (safeRoom.locks[i].HavePassedKey())
				{
					safeRoom.locks[i].passedKey.gameObject.SetActive(true);
				}
			}

			rooms[0].roomGameObject.SetActive(false);
			safeRoom.safeRoomGameObject.SetActive(true);
		}
		#endregion

		#region Keys Handling
		public void TakeKey_Handler(Key key)
		{
			// Expects a KeyCollection and an inventory key with this id; if either is missing, the
			// lines below throw.
			KeyCollection keyColl = KeyCollection.GetKeyCollectionByID(keyCollections, key.id);

			Sprite enabledKeySprite = keyColl.enabledKeySprite;
			GameObject invKey = GetInvKeyByID(key.id);
			SpriteRenderer solidKeySpriteRenderer = invKey.GetComponent<SpriteRenderer>();
			solidKeySpriteRenderer.sprite = enabledKeySprite;

			//받아온 열쇠의 속성으로 주머니 안의 열쇠 속성을 바꾸어준다.
			invKey.transform.position = key.transform.position;
			invKey.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 45));
			invKey.transform.localScale = new Vector3(0.37f, 0.37f, 0.37f);
			invKey.GetComponent<BoxCollider2D>().size = new Vector2(2, 2.5f);

			// 주머니 안의 열쇠는 드래그를 할 수 있는 열쇠이다.
			Key solidKey = invKey.GetComponent<Key>();
			solidKey.canDrag = true;

			PlaySound(keyFindAudio);

			// The room key is destroyed; only its inventory twin remains in play.
			Destroy(key.gameObject);
		}

		public void KeyPassed_Handler()
		{
			// count passed key
			int numPassedKeys = 0;
			for (int i = 0; i < safeRoom.locks.Length; ++i)
			{
				if (safeRoom.locks[i].HavePassedKey()) ++numPassedKeys;
			}

			// if all locks are filled
			if (numPassedKeys == safeRoom.locks.Length)
			{
				StartCoroutine(WaitForKeyPass(checkForTrueKeyTime));
			}
		}
		#endregion

		#region Animation Handling
		/// <summary>
		/// After checkTime seconds, counts the locks holding true keys and unpasses every other
		/// lock. For example, with 3 locks and 2 true keys, the third key goes back to the
		/// inventory, the count is 2 against 3, and the unpass sound plays instead of MiniGameEnd.
		/// </summary>
		IEnumerator WaitForKeyPass(float checkTime)
		{
			yield return new WaitForSeconds(checkTime);

			// count true passed keys
			int numTruePassedKeys = 0;
			for (int i = 0; i < safeRoom.locks.Length; ++i)
			{
				if (safeRoom.locks[i].IsTrueKeyPassed())
				{
					++numTruePassedKeys;
				}
				else
				{
					safeRoom.locks[i].UnPassKey();
				}
			}	

			if (numTruePassedKeys == safeRoom.locks.Length)
			{
				MiniGameEnd();
			}
			else
			{
                PlaySound(keyUnPassAudio);
			}
		}

        #region Key Effect Update
        /// <summary>
        /// Recomputes the slot layout every frame. Slot i sits at x = width/(n+1)*(i+1) - width/2,
        /// measured from world x 0, and at the panel's y. For example, with a width of 8 and 3
        /// keys, the divisor is 4 and the slots fall at x -2, 0 and 2.
        /// </summary>
        private void UpdateKeyPoses()
        {
            int numPassedKeys = 0;

            float countKeys = keyCollections.Length + 1;
            Vector3[] invKeysBound = SpriteLocalToWorld(inventoryPanel.GetComponent<SpriteRenderer>().sprite);
            Vector3 scale = inventoryPanel.transform.localScale;
            Vector2 invPanelArea = new Vector2((invKeysBound[1].x - invKeysBound[0].x) * scale.x, (invKeysBound[1].y - invKeysBound[0].y) * scale.y);
            Vector3 invPanelPos = inventoryPanel.transform.position;
            for (int i = 0; i < invKeys.Count; ++i)
            {
                GameObject invKey = invKeys[i];

                // Skips keys whose sprite is still the disabled one, meaning keys that have not
                // been found yet.
                if (invKey.GetComponent<Key>() == null || invKeys[i].GetComponent<SpriteRenderer>().sprite == keyCollections[i].disabledKeySprite) continue;
                ++numPassedKeys;

                // Dragged keys and keys sitting in locks are left where they are.
                if (invKey.GetComponent<Key>().isDragging) continue;
                if (invKey.GetComponent<Key>().isKeyPass) continue;

                Vector2 currPos = invKey.transform.position;
                Vector2 targetPos = new Vector2(invPanelArea.x / countKeys * (i + 1) - invPanelArea.x / 2, invPanelPos.y);
                if (currPos == targetPos) // stop
                {
                    // An inactive key is shown again only when it sits exactly on its slot.
                    if (!invKey.activeSelf) invKey.SetActive(true);
                }
                else // move
                {
                    // The velocity starts at zero every frame, so SmoothDamp carries no speed
                    // between frames. Its smooth time is deltaTime scaled by
                    // keyMoveTimeMultiplier.
                    Vector3 velocity = new Vector3();
                    Vector3 nextPos = Vector3.SmoothDamp(currPos, targetPos, ref velocity, Time.deltaTime * keyMoveTimeMultiplier);
                    invKey.transform.position = new Vector3(nextPos.x, nextPos.y);
                }
            }
        }
        #endregion
		#endregion

		#region Mini Game Handling
		public override void MiniGameStart(MiniGameData data = null)
		{
            FixCameraAspectRatio();

            StartCoroutine(Skip());

			instance = this;

			invKeys = new List<GameObject>();

			// panel native size
			float denominator = keyCollections.Length + 1; // countKeys
			Vector3[] invKeysBound = SpriteLocalToWorld(inventoryPanel.GetComponent<SpriteRenderer>().sprite);
			Vector3 scale = inventoryPanel.transform.localScale;

			Vector2 invPanelArea = new Vector2((invKeysBound[1].x - invKeysBound[0].x) * scale.x, (invKeysBound[1].y - invKeysBound[0].y) * scale.y);
			Vector3 invPanelPos = inventoryPanel.transform.position;

			for (int i = 0; i < keyCollections.Length; ++i)
			{
				// make game object
				GameObject keyObject = new GameObject();
				keyObject.name = "InvKey_" + i;

				// make parent child relation
				keyObject.transform.SetParent(inventoryPanel.transform);

				// pos
				keyObject.transform.position = new Vector3(invPanelArea.x / denominator * (i + 1) - invPanelArea.x / 2, invPanelPos.y);
				// scale
				keyObject.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);

				// add box collider
				keyObject.AddComponent<BoxCollider2D>();

				// add sprite
				SpriteRenderer keySpriteRenderer = keyObject.AddComponent<SpriteRenderer>();
				keySpriteRenderer.sprite = keyCollections[i].disabledKeySprite;
				keySpriteRenderer.sortingOrder = 3;

				// add key component
				Key keyScript = keyObject.AddComponent<Key>();
				keyScript.id = keyCollections[i].id;
				keyScript.isTrueKey = keyCollections[i].isTrueKey;
				keyScript.isInInventory = true;
				// The key stays locked until its room key is found.
				keyScript.canDrag = false;

				invKeys.Add(keyObject);
			}
		}

		/// <summary>
		/// Reports a result named after this manager's GameObject to the GameManager.
		/// </summary>
		public override void MiniGameEnd()
		{
			Debug.Log("END");

			MiniGameResult result = new MiniGameResult();
			result.name = base.name;
			GameManager.Get().CurrentMiniGameEnd(result);
		}
		#endregion

		#region Util
        /// <summary>
        /// Adds this manager's position to the sprite's local bounds. Callers only use max minus
        /// min, so the added offset cancels and only the size matters.
        /// </summary>
        private Vector3[] SpriteLocalToWorld(Sprite sp)
        {
            Vector3 pos = transform.position;
            Vector3[] boundsArr = new Vector3[2];
            boundsArr[0] = pos + sp.bounds.min;
            boundsArr[1] = pos + sp.bounds.max;

            return boundsArr;
        }
        #endregion

        #region Struct
        [System.Serializable]
        public class Room
        {
            public GameObject roomGameObject; // parent of keys
            public GameObject[] keys;
        }

        [System.Serializable]
        public class SafeRoom
        {
            public GameObject safeRoomGameObject; // parent of lock and keys
            public Lock[] locks;
        }

        [System.Serializable]
        public class KeyCollection
        {
            public int id;
            public bool isTrueKey;
            public Sprite disabledKeySprite;
            public Sprite enabledKeySprite;

            /// <summary>
            /// Linear search that returns the first collection with the id, or null if there is
            /// none.
            /// </summary>
            public static KeyCollection GetKeyCollectionByID(KeyCollection[] keyCollections, int id)
            {

                for (int i = 0; i < keyCollections.Length; ++i)
                {
                    if (keyCollections[i].id == id)
                    {
                        return keyCollections[i];
                    }
                }

                return null;
            }
        }
		#endregion
	}
}
