/*
 * Runs the WoodKeeper mini-game, in which the player clicks cut places to catch a saw that keeps
 * moving between them. MiniGameStart connects each CutPlace to this manager, puts glow-worms on
 * distinct places other than 0 and starts CutLoop. CutLoop moves the saw particles to a new
 * allowed place after each random duration. A click on the saw's place shows the keeper, shortens
 * later durations, freezes the loop and ends the game after catchCount catches. Any other allowed
 * click applies a timed penalty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZENLALIO.MiniGames.WoodKeeper;

namespace ZENLALIO.MiniGames
{
    public class WoodKeeperManager : MiniGameManager
    {
        public Transform[] cutPlaces;
        public GameObject[] characterPoses;
        public GameObject[] lightPoses;
        public int currForestKeeper = -1;
        public GameObject[] forestKeepers;
        public Transform darkness;
        public Transform particles;
        public int[] secondLayerIndexes;
        public WoodKeeperAudioManager audioManager;
        /// <summary>
        /// Offset added to a cut place's position when the darkness follows the player there.
        /// </summary>
        public Vector3 TV;
        public int catchCount;
        private int catches;
        /// <summary>
        /// Place index of the saw; -1 until CutLoop first runs.
        /// </summary>
        private int currentCutPlace = -1;
        /// <summary>
        /// Range for each cutting duration; every catch lowers both ends by catchBoost, and an
        /// active penalty lowers them by penalty.
        /// </summary>
        public float minCuttingDuration, maxCuttingDuration;
        public float penaltyDuration;
        public float penalty;
        public float catchBoost;
        public float freezeDuration;
        private bool penaltyApplied, gameFreezed;
        /// <summary>
        /// Player's place index; it starts at 0, a place glow-worms never occupy.
        /// </summary>
        private int currentPosition;
        /// <summary>
        /// Kept so they can be stopped: cutLoop by Freeze, endPenalty by StartPenalty and
        /// StopPenalty.
        /// </summary>
        IEnumerator cutLoop;
        IEnumerator endPenalty;
        IEnumerator freeze;

        public GameObject glowWorms;
        public int glowWormCount;
        List<int> glowWormIndexes;
        public override void MiniGameStart(MiniGameData data = null)
        {
            FixCameraAspectRatio();
            StartCoroutine(Skip());
            for (int i = 0; i < cutPlaces.Length; i++)
            {
                cutPlaces[i].GetComponent<CutPlace>().index = i;
                cutPlaces[i].GetComponent<CutPlace>().woodKeeperManager = GetComponent<WoodKeeperManager>();
            }

            List<int> possibilities = new List<int>();
            // Place 0 is left out of the glow-worm candidates.
            for (int i = 1; i < cutPlaces.Length; i++)
            {
                possibilities.Add(i);
            }

            glowWormIndexes = new List<int>();
            // Each pick is removed from the candidates, so no two glow-worms share a place; this
            // needs glowWormCount no larger than cutPlaces.Length - 1.
            for (int i = 0; i < glowWormCount; i++)
            {
                int rand = Random.Range(0, possibilities.Count);
                glowWormIndexes.Add(possibilities[rand]);

                GameObject glowWorm = Instantiate(glowWorms);
                glowWorm.transform.SetParent(transform);
                Vector3 pos = cutPlaces[possibilities[rand]].position;
                pos.z = -5;
                glowWorm.transform.position = pos;
                possibilities.RemoveAt(rand);
            }
            cutLoop = CutLoop();
            StartCoroutine(cutLoop);

            // Never started as is: StartPenalty replaces it before its first StartCoroutine, and
            // both stop calls run only while a penalty is applied.
            endPenalty = EndPenalty(penaltyDuration);
        }

        public override void MiniGameEnd()
        {
            // When reached through Freeze's callback, this also stops the CutLoop that Freeze has
            // just restarted.
            StopAllCoroutines();
            MiniGameResult result = new MiniGameResult();
            result.name = name;
            GameManager.Get().CurrentMiniGameEnd(result);
        }

        IEnumerator CutLoop()
        {
            while (true)
            {
                // Candidates exclude the player's place, the current cut place and glow-worm
                // places. So the saw never appears where the player stands or twice in a row. An
                // empty list makes candidates[...] throw.
                List<int> candidates = new List<int>();
                for (int i = 0; i < cutPlaces.Length; i++)
                {
                    bool isGlowWormPlace = false;
                    for (int j = 0; j < glowWormIndexes.Count; j++)
                    {
                        if (i == glowWormIndexes[j])
                        {
                            isGlowWormPlace = true;
                            break;
                        }
                    }
                    if (i != currentPosition && i != currentCutPlace && !isGlowWormPlace) candidates.Add(i);
                }

                int rand = candidates[Random.Range(0, candidates.Count)];
                currentCutPlace = rand;
                // Only x and y follow the place; the particles keep their own z.
                Vector3 pos = particles.position;
                pos.x = cutPlaces[currentCutPlace].position.x;
                pos.y = cutPlaces[currentCutPlace].position.y;
                particles.position = pos;
                // The bounds are read fresh on each pass, so a catch or penalty changes the next
                // duration.
                float duration = Random.Range(minCuttingDuration, maxCuttingDuration);
                audioManager.PlaySawSound();
                // The fade ends as the wait below ends, when the next pass restarts the saw.
                audioManager.StopSawSoundDelayed(duration);

                yield return new WaitForSeconds(duration);
            }
        }

        /// <summary>
        /// Clicks are ignored during a freeze and on glow-worm places. Otherwise the player moves
        /// there: only that place's pose and light stay active, and the darkness follows.
        /// </summary>
        public void GetCheck(int index)
        {
            if (gameFreezed) return;
            for (int i = 0; i < glowWormCount; i++)
            {
                if (index == glowWormIndexes[i]) return;
            }
            currentPosition = index;
            for (int i = 0; i < characterPoses.Length; i++)
            {
                characterPoses[i].SetActive(false);
            }
            characterPoses[index].SetActive(true);
            for (int i = 0; i < lightPoses.Length; i++)
            {
                lightPoses[i].SetActive(false);
            }
            lightPoses[index].SetActive(true);
            darkness.transform.position = cutPlaces[index].position + TV;
            if (index == currentCutPlace)
            {
                KeeperAppear();
                // Any active penalty is lifted first, before catchBoost lowers the bounds.
                StopPenalty();
                // Permanent: with bounds 3 to 5 s and catchBoost 0.5, one catch leaves 2.5 to 4.5
                // s.
                minCuttingDuration -= catchBoost;
                maxCuttingDuration -= catchBoost;
                catches++;
                audioManager.PlayCatchSound();
                // With catchCount 3, the third catch freezes the game and ends it when the freeze
                // runs out.
                if (catches >= catchCount)
                {
                    StartCoroutine(Freeze(freezeDuration, () =>
                    {
                        MiniGameEnd();
                    }));
                }
                else
                {
                    StartCoroutine(Freeze(freezeDuration));
                }

            }
            else
            {
                StartPenalty();
            }
        }

        /// <summary>
        /// Lowers the bounds only once, so repeated misses just restart the timer and never stack.
        /// Misses at 0 s and 2 s with penaltyDuration 3 keep the penalty until 5 s.
        /// </summary>
        void StartPenalty()
        {
            if (penaltyApplied)
            {
                // stop endpenalty
                StopCoroutine(endPenalty);
            }
            else
            {
                minCuttingDuration -= penalty;
                maxCuttingDuration -= penalty;
                penaltyApplied = true;
            }
            endPenalty = EndPenalty(penaltyDuration);
            StartCoroutine(endPenalty);
        }


        /// <summary>
        /// Cancels the timer as well, so EndPenalty cannot add the penalty back a second time.
        /// </summary>
        void StopPenalty()
        {
            if (penaltyApplied)
            {
                StopCoroutine(endPenalty);
                minCuttingDuration += penalty;
                maxCuttingDuration += penalty;
                penaltyApplied = false;
            }
        }

        /// <summary>
        /// Restores the bounds after t seconds unless StopPenalty or another miss stops it first.
        /// </summary>
        IEnumerator EndPenalty(float t)
        {
            yield return new WaitForSeconds(t);
            // endpenalty
            minCuttingDuration += penalty;
            maxCuttingDuration += penalty;
            penaltyApplied = false;
        }

        /// <summary>
        /// Stops the saw, hides its particles and blocks clicks for t seconds, then restarts the
        /// loop; the callback runs last.
        /// </summary>
        IEnumerator Freeze(float t, FreezeCallback callback = null)
        {
            StopCoroutine(cutLoop);
            gameFreezed = true;
            particles.gameObject.SetActive(false);
            yield return new WaitForSeconds(t);
            gameFreezed = false;
            // A fresh enumerator is needed, because the stopped one would resume from its last
            // yield.
            cutLoop = CutLoop();
            // Must run before the loop starts: StartCoroutine runs CutLoop up to its first yield
            // at once, and that changes currentCutPlace.
            KeeperDisApear();
            StartCoroutine(cutLoop);
            particles.gameObject.SetActive(true);
            if (callback != null) callback();
        }

        delegate void FreezeCallback();

        /// <summary>
        /// forestKeepers is indexed like cutPlaces, so this shows only the keeper at the saw's
        /// place.
        /// </summary>
        void KeeperAppear()
        {
            for (int i = 0; i < forestKeepers.Length; i++) forestKeepers[i].SetActive(false);
            forestKeepers[currentCutPlace].SetActive(true);
        }
        void KeeperDisApear()
        {
            forestKeepers[currentCutPlace].SetActive(false);
        }
    }

}
