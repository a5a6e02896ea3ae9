/*
 * Spawns spiders only at night. While DayNightCycleController reports night, a timer accumulates.
 * Each time it reaches secsToSpawn, a spider appears 3 units in front of the nest, its Creep is
 * linked to the scene's Player, and it is added to player.units. During the day the timer pauses
 * rather than resets.
 */
using UnityEngine;

public class SpiderNest : MonoBehaviour
{
    public GameObject spiderPrefab;

    DayNightCycleController dayNightController;

    float spawnTimer = 0f;
    public float secsToSpawn = 20f;

    void Start()
    {
        dayNightController = ObjRegistry.GetObj<DayNightCycleController>();
    }

    void Update()
    {
        float dt = Time.deltaTime;
        if (dayNightController.IsNight())
        {
            spawnTimer += dt;
            if (spawnTimer >= secsToSpawn)
            {
                SpawnSpider();
                // Resetting to 0 drops any overshoot, so 20.02 s restarts from 0, not 0.02.
                spawnTimer = 0f;
            }
        }
    }

    GameObject SpawnSpider()
    {
        // The prefab must carry a Creep component, since the next lines use it directly.
        GameObject spider = Instantiate(spiderPrefab, transform.position + transform.forward * 3.0f, Quaternion.identity);
        Creep creep = spider.GetComponent<Creep>();
        Player player = FindObjectOfType<Player>();
        creep.player = player;
        player.units.Add(creep);
        return spider;
    }
}
