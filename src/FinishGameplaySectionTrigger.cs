/*
 * Ends the linked gameplay section the first time a character enters, recording that character's
 * player number on the section before telling GameManager to finish it.
 */
using UnityEngine;

public class FinishGameplaySectionTrigger : MonoBehaviour
{
    public GameplaySection gameplaySection;

    private bool visited;

    private void OnTriggerEnter(Collider other)
    {
        if (!visited)
        {
            // Check if the colliding object is a character
            Character[] characters = other.GetComponentsInParent<Character>();
            if (characters.Length > 0)
            {
                // Set before the calls so later entries are ignored.
                visited = true;
                gameplaySection.SetCharacterWhoEnteredTheFinishTrigger(characters[0].GetPlayerNumber());
                // Finish gameplay section
                GameManager.FinishGameplaySection();
            }
        }
    }
}
