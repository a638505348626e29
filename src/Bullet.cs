/*
 * Removes the bullet after destroyTime seconds and passes its forward direction, impact force and
 * stun time to any Character it collides with.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [SerializeField]
    private float destroyTime;

    [SerializeField]
    private float stunTime = 1f;

    [SerializeField]
    private float impactForce;

    private void Start()
    {
        Destroy(gameObject, destroyTime);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.TryGetComponent(out Character player))
        {
            player.BulletHitPlayer(transform.forward, impactForce, stunTime);
        }
    }
}
