/*
 * Pushes a CharacterController along a knockback vector that bullets add to, moving it each frame
 * while the vector stays above 0.2 in length.
 */
using UnityEngine;

public class PlayerKnockback : MonoBehaviour
{
    [SerializeField]
    private float mass;

    [SerializeField]
    private float impactForce;

    private CharacterController character;
    private Vector3 impact = Vector3.zero;
    private void Awake()
    {
        character = GetComponent<CharacterController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (impact.magnitude > 0.2f) character.Move(impact * Time.deltaTime);
        // Decays about 8% per frame at 60 fps (5/60), so the push fades smoothly.
        impact = Vector3.Lerp(impact, Vector3.zero, 5 * Time.deltaTime);
    }

    private void OnCollisionEnter ( Collision other ) {
        if (other.gameObject.TryGetComponent(out Bullet bullet))
        {
            AddImpact(other.transform.forward, impactForce);
        }
    }

    public void AddImpact(Vector3 direction, float force)
    {
        // With force 10 and mass 2, a hit adds 5 units per second along the bullet's forward
        // direction.
        impact += direction * force / mass;
    }
}
