using UnityEngine;

public class StartGameplaySectionTrigger : MonoBehaviour
{
    public GameplaySection gameplaySection;

    private bool visited;

    private void OnTriggerEnter(Collider other)
    {
        if (!visited)
        {
            // Check if the triggerer is a character and has not been used already
            if (other.GetComponentsInParent<Character>().Length > 0)
            {
                visited = true;
                GameManager.StartGameplaySection(gameplaySection);
            }
        }
    }
}
