using UnityEngine;

/// <summary>
/// Camera that follows the characters. Movement input is read relative to it, so its forward and
/// right are flattened onto the ground.
/// </summary>
public class CameraManager : MonoBehaviour
{
    private static CameraManager instance;

    // Position of the camera relative to the characters it follows
    [SerializeField]
    private Vector3 offset;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public static Vector3 GetForwardInputDirection()
    {
        return Flatten(instance.transform.forward);
    }

    public static Vector3 GetRightInputDirection()
    {
        return Flatten(instance.transform.right);
    }

    private static Vector3 Flatten(Vector3 direction)
    {
        direction.y = 0;
        return direction.normalized;
    }

    /// <summary>
    /// Runs after the characters have moved, and keeps the camera where it is while there are none.
    /// </summary>
    private void LateUpdate()
    {
        Character[] characters = FindObjectsOfType<Character>();
        if (characters.Length > 0)
        {
            // Follow the mean position of the characters' camera targets
            Vector3 sum = Vector3.zero;
            foreach (Character character in characters)
            {
                sum += character.GetCameraTarget().position;
            }
            transform.position = sum / characters.Length + offset;
        }
    }
}
