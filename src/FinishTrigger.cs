using UnityEngine;

public class FinishTrigger : MonoBehaviour
{

    /// <summary>
    /// Any character entering ends the whole game, with no check of who it is.
    /// </summary>
    private void OnTriggerEnter (Collider other)
    {
        // Check if colliding object is a character
        if ( other.GetComponentsInParent<Character>().Length > 0)
        {
            // Finish the game
            GameManager.FinishGame();
        }
    }
}
