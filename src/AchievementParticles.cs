/*
 * Launches fireworks for as long as this coroutine runs. Each loop spawns a trail at (0,-5,0),
 * kicks it with a random impulse, hands it a random lifetime and the explosion prefab, then waits
 * a random interval.
 */
using System.Collections;
using UnityEngine;

public class AchievementParticles : MonoBehaviour
{
    // Use this for initialization
    private IEnumerator Start()
    {
        while (true)
        {
            GameObject fw = Instantiate(fireworkTrailPrefab, new Vector3(0f, -5f, 0f), Quaternion.identity);

            fw.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(minXForce, maxXForce), Random.Range(minYForce, maxYForce), 0f), ForceMode.Impulse);
            // The trail prefab must carry both a Rigidbody and a Firework component, otherwise
            // these GetComponent calls return null and the loop throws.
            fw.GetComponent<Firework>().Init(Random.Range(minTrailLifetime, maxTrailLifetime), fireworkExplosionPrefab);

            float seconds = Random.Range(minTimeBetweenFireworks, maxTimeBetweenFireworks);
            yield return new WaitForSeconds(seconds);
        }
    }

    public GameObject fireworkTrailPrefab;
    public GameObject fireworkExplosionPrefab;
    public float minTimeBetweenFireworks;
    public float maxTimeBetweenFireworks;
    public float minTrailLifetime;
    public float maxTrailLifetime;
    public float minXForce;
    public float maxXForce;
    public float minYForce;
    public float maxYForce;
}
