using UnityEngine;

public class SpawnZone : MonoBehaviour {

    public float SpawnInterval = 1;
    public float SpawnCount = 1;
    public Transform Prefab;
    public Vector3 SpawnArea;       // width, height. centred on spawn zone.
    public float InitialDelay;

    float nextSpawn;

    /// <summary>
    /// Expects a Scoreboard instance to exist, unlike SecondHand, which allows its absence.
    /// </summary>
    void FixedUpdate() {
        if (Scoreboard.instance.playerDied) { return; }			// stop spawning new balloons once the player is dead
        if (Scoreboard.instance.noMoreBalloons) { return; }		// stop spawning new balloons once last few seconds reached

        if (Time.fixedTime >= nextSpawn) {
            nextSpawn = Time.fixedTime + SpawnInterval;

            // SpawnCount is a float, so a value of 2.5 spawns three balloons per interval.
            for (int i = 0; i < SpawnCount; i++) {
                SpawnOne();
            }
        }
    }

    void SpawnOne() {
        Instantiate(Prefab).position = RandomPosition();
    }

    Vector3 RandomPosition() {
        // Offsets in -0.5 to 0.5 of SpawnArea keep spawns inside a box centred on this transform.
        float xOffset = Random.Range(-0.5f, 0.5f);
        float yOffset = Random.Range(-0.5f, 0.5f);

        return transform.position + new Vector3(xOffset * SpawnArea.x, yOffset * SpawnArea.y, 0);
    }

    void Start() {
        nextSpawn = Time.fixedTime + InitialDelay;
    }

}
