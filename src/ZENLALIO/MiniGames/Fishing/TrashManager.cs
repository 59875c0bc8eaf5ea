/*
 * Keeps up to maxNumOfVisibleTrashes entries of Trashes moving in the sea, tracking each one by
 * its array index. An index counts as visible while moving, as caught from TrashCatched until it
 * is dropped back into the sea, and as hidden otherwise; only hidden indices are launched. Update
 * tops up the visible set by one per frame, and a finished path hides its index again. The
 * FishingManager reports catches and drops by Trash.id, each matched to the first entry with that
 * id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace ZENLALIO.MiniGames.Fishing
{
    public class TrashManager : MonoBehaviour
    {
        public int maxNumOfVisibleTrashes = 3;
        public int minTrashLaunchCooldown = 1;
        public int maxTrashLaunchCooldown = 3;
        public GameObject[] Trashes;
        public List<int> visibleTrashIndices = new List<int>();
        public List<int> catchedTrashIndices = new List<int>();


        private void Start()
        {
            Init();
        }

        private void Init()
        {
            // Reads the sea bounds from FishingManager, which must already be registered when this
            // Start runs.
            Vector2 minBounds = FishingManager.Get().seaMinBounds;
            Vector2 maxBounds = FishingManager.Get().seaMaxBounds;

            for (int i = 0; i < Trashes.Length; i++)
                Trashes[i].GetComponent<Trash>().SetBounds(minBounds, maxBounds);
        }

        private void Update()
        {
            // The count test means some index is hidden; at most one launch happens per frame.
            if (Trashes.Length != visibleTrashIndices.Count + catchedTrashIndices.Count && visibleTrashIndices.Count < maxNumOfVisibleTrashes)
                AddVisibleTrash();
        }
        
        /* return -1 if there are no any hidden trashes
         * random hidden trash index in another case */
        private int GetRandHiddenTrashIndex()
        {
            // Relies on the two lists holding distinct, in-range indices; otherwise this count can
            // pass with nothing hidden, and the loop below never returns.
            if (Trashes.Length == visibleTrashIndices.Count + catchedTrashIndices.Count)
                return -1;

            // Draws random indices until one is in neither list, which the check above guarantees
            // exists.
            while (true)
            {
                int index = Random.Range(0, Trashes.Length);
                bool isHidden = true;
                for (int i = 0; i < visibleTrashIndices.Count; i++)
                {
                    if (index == visibleTrashIndices[i])
                        isHidden = false;
                }
                for (int i = 0; i < catchedTrashIndices.Count; i++)
                {
                    if (index == catchedTrashIndices[i])
                        isHidden = false;
                }

                if (isHidden)
                    return index;
            }
        }

        private void AddVisibleTrash()
        {
            int index = GetRandHiddenTrashIndex();

            if (index == -1)
                return;
            
            visibleTrashIndices.Add(index);
            Trashes[index].SetActive(true);
            // Passing the index lets the path-ended callback find the entry without an id lookup.
            Trashes[index].GetComponent<Trash>().Launch(VisibleTrashPathEnded, index);
            
        }     

        private void VisibleTrashPathEnded(int trashIndex)
        {
            // The index becomes hidden again, so a later Update may relaunch it.
            visibleTrashIndices.Remove(trashIndex);
            Trashes[trashIndex].SetActive(false);
        }

        private IEnumerator NextTrashLaunchCoroutine()
        {
            while (true)
            {
                // The integer Random.Range excludes its maximum, so bounds of 1 and 3 give waits
                // of 1 or 2 real seconds.
                yield return new WaitForSecondsRealtime(Random.Range(minTrashLaunchCooldown, maxTrashLaunchCooldown));
                        AddVisibleTrash();
            }
        }
        
        public void TrashCatched(int trashId)
        {
            for (int i = 0; i < Trashes.Length; i++)
            {
                if(Trashes[i].GetComponent<Trash>().id == trashId)
                {
                    // A hooked trash counts as caught until it is thrown back, so it is not relaunched.
                    catchedTrashIndices.Add(i);
                    visibleTrashIndices.Remove(i);
                    // Stopping the motion coroutine means VisibleTrashPathEnded is never called
                    // for this entry.
                    Trashes[i].GetComponent<Trash>().OnCatched();
                    Trashes[i].SetActive(false);
                    return;
                }
            }
        }

        public void TrashDroppedIntoBucket(int trashId)
        {
            for (int i = 0; i < Trashes.Length; i++)
            {
                if (Trashes[i].GetComponent<Trash>().id == trashId)
                {
                    // A trash in a bucket stays caught (since TrashCatched), so it is not relaunched.
                    visibleTrashIndices.Remove(i);
                    // Both steps repeat what TrashCatched already did for a caught entry, and
                    // List.Remove does nothing for an index that is absent.
                    Trashes[i].SetActive(false);
                    return;
                }
            }
        }

        public void TrashDroppedIntoSea(int trashId)
        {
            for (int i = 0; i < Trashes.Length; i++)
            {
                if (Trashes[i].GetComponent<Trash>().id == trashId)
                {
                    // Leaving the caught list makes the index hidden, so Update can launch it
                    // again.
                    catchedTrashIndices.Remove(i);
                    return;
                }
            }
        }
    }
}
