// Stand-in for the Unity engine, not the engine: plain physics with no collision detection. The
// host delivers trigger and collision messages; a non-kinematic body moves by its velocity each
// fixed step, and the ground of a CharacterController is the plane y = 0.
namespace UnityEngine
{
    public enum ForceMode { Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;

        // Every body has a mass of 1, so an impulse changes the velocity by the force itself
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic) velocity += force;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class CharacterController : Collider
    {
        public bool isGrounded => transform.position.y <= 0f;

        // A disabled controller does not move, and no move goes below the ground
        public void Move(Vector3 motion)
        {
            if (!enabled) return;
            Vector3 position = transform.position + motion;
            position.y = Mathf.Max(position.y, 0f);
            transform.position = position;
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;

        public Collision(GameObject other) { gameObject = other; }
    }
}
