/*
 * Runs the refill minigame section. Starting it starts the refill manager, puts the glass on
 * players and plays a sound. PlayerWon records the winner and asks the game manager to finish, and
 * finishing destroys the glass.
 */
using UnityEngine;

public class RefillGameplaySection : GameplaySection
{
    [SerializeField]
    private RefillManager refillManager;
    /// <summary>
    /// Stays at its default of 0 until PlayerWon sets it.
    /// </summary>
    private int winnerNumber;
    private AudioSource audioSource;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public override int GetWinnerPlayerNumber()
    {
        return winnerNumber;
    }

    public override void StartGameplaySection()
    {
        base.StartGameplaySection();
        refillManager.StartMinigame();
        GameManager.SpawnGlassOnPlayer();
        audioSource.Play();
    }

    public void PlayerWon(int winner)
    {
        SetCharacterWhoEnteredTheFinishTrigger(winner);
        winnerNumber = winner;
        GameManager.FinishGameplaySection();
    }

    public override void FinishGameplaySection()
    {
        base.FinishGameplaySection();
        GameManager.DestroyGlass();
    }
}
