/*
 * Fires projectiles at a fixed interval while enabled. Time is counted in FixedUpdate, starting
 * from offset, so turrets with different offsets fire out of step.
 */
using UnityEngine;

public class Turret : MonoBehaviour
{
    public float bulletVelocity = 10f;
    public float bulletLifeTime = 2f;
    public float timeBetweenBullets = 0.25f;
    public float offset = 0.1f;

    public bool isEnabled;

    public Projectile projectilePrefab;
    public Transform spawnPoint;

    private float timer;

    // Start is called before the first frame update
    void Start()
    {
        timer = offset;
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        if( isEnabled)
        {
            timer += Time.fixedDeltaTime;

            if (timer >= timeBetweenBullets)
            {
                // Subtracting keeps the leftover time: with an interval of 0.25, an offset of 0.1
                // and steps of 0.02, the first shot comes after 8 steps, when the timer is 0.26,
                // leaving 0.01.
                timer -= timeBetweenBullets;

                Instantiate(projectilePrefab, spawnPoint.position, spawnPoint.rotation).Shoot(bulletVelocity, bulletLifeTime);
            }
        }
    }
}
