using UnityEngine;

public class StartGameplaySectionTrigger : MonoBehaviour
{
    public GameplaySection gameplaySection;

    private bool visited;

    /// <summary>
    /// Raised for every character collider that enters, so StartGameplaySection may be called more
    /// than once.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (!visited)
        {
            // Check if the triggerer is a character and has not been used already
            if (other.GetComponentsInParent<Character>().Length > 0)
            {
                GameManager.StartGameplaySection(gameplaySection);
            }
        }
    }
}
