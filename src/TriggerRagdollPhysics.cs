/*
 * Sends any character it hits, whether through a trigger or a collision, into ragdoll for
 * ragdollTime, using the assigned rigidbody's current velocity as the knockback.
 */
using UnityEngine;

public class TriggerRagdollPhysics : MonoBehaviour
{
    public float ragdollTime;
    public Rigidbody rigidbody;

    private void OnTriggerEnter(Collider other)
    {
        // Checks only the collider's own object, not its parents.
        if (other.TryGetComponent(out Character character))
        {
            character.EnableRagdollPhysics(ragdollTime, GetDirection(character));
        }
    }

    private void OnCollisionEnter ( Collision collision) {

        if (collision.gameObject.TryGetComponent(out Character character))
        {
            character.EnableRagdollPhysics(ragdollTime, GetDirection(character));
        }
    }

    private Vector3 GetDirection(Character character)
    {
        return rigidbody.velocity;
    }
}
