/*
 * Gives a spawned rigidbody one velocity kick along its forward axis and destroys it after
 * lifeSpan seconds.
 */
using UnityEngine;

public class Projectile : MonoBehaviour
{
    private Rigidbody rigidbody;

    private void Awake()
    {
        rigidbody = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Awake runs during Instantiate, so calling this right after spawning finds the rigidbody
    /// already cached.
    /// </summary>
    public void Shoot(float velocity, float lifeSpan)
    {
        rigidbody.AddForce(transform.forward * velocity, ForceMode.VelocityChange);
        Destroy(gameObject, lifeSpan);
    }
}
