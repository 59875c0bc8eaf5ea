/*
 * Spawns a half-transparent wave sprite at one-tenth scale once per real-time second, at x = -10
 * and a random height between -5 and 5. Each frame it moves every spawned wave along windDirection
 * scaled by waveMoveSpeed. Start runs two endless coroutines that share the waves list: SpawnWave
 * only appends to it, and UpdateWavesPoses moves and removes entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WaterWaveGenerator : MonoBehaviour {
    public Sprite[] waterWaveSprites;
    public Vector2 windDirection;
    public float waveSpawnIntensity;
    public float waveMoveSpeed;

    private List<GameObject> waves = new List<GameObject> ();

    private void Start() {
        StartCoroutine(SpawnWave());
        StartCoroutine(UpdateWavesPoses());
    }

    private IEnumerator SpawnWave() {
        while (true) {
            // The int overload of Random.Range excludes its upper bound, so every index is valid;
            // the array needs at least one sprite.
            int rand = Random.Range(0, waterWaveSprites.Length);
            Sprite waveToSpawn = waterWaveSprites[rand];

            GameObject wave = new GameObject("wave");
            wave.transform.SetParent(transform, false);
            // The world position is set after parenting, so the spawn point stays at x = -10
            // wherever the generator itself sits.
            wave.transform.position = new Vector3(-10, Random.Range(-5f, 5f), 0);
            wave.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);

            wave.AddComponent<SpriteRenderer>();
            wave.GetComponent<SpriteRenderer>().sprite = waveToSpawn;

            wave.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.5f);
            wave.GetComponent<SpriteRenderer>().sortingOrder = 1;

            // UpdateWavesPoses removes each wave again once it has drifted past x = 10.
            waves.Add(wave);

            // The wait uses real time, so spawning ignores Time.timeScale, while movement scales
            // with Time.deltaTime.
            yield return new WaitForSecondsRealtime(1);
        }
    }

    private IEnumerator UpdateWavesPoses() {
        while (true) {
            for (int i = 0; i < waves.Count; i++) {
                // The step is speed times frame time, so waves move at the same units per second
                // at any frame rate.
                Vector2 moveDelta = windDirection * waveMoveSpeed * Time.deltaTime;
                waves[i].transform.position = waves[i].transform.position + new Vector3(moveDelta.x, moveDelta.y, 0);
                // As far right as the waves spawn left, the wave has crossed the water and goes.
                if (waves[i].transform.position.x > 10) {
                    Destroy(waves[i]);
                    // The index steps back after RemoveAt, so the wave that shifts into slot i is
                    // still moved this frame.
                    waves.RemoveAt(i--);
                }
            }

            yield return new WaitForEndOfFrame();
        }
    }
}
