/*
 * Runs the sumo section, with shooting enabled on players only between its start and finish.
 */
using UnityEngine;

public class SumoGameplaySection : GameplaySection
{
    private AudioSource audioSource;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    public override int GetWinnerPlayerNumber()
    {
        // The winner is the other player from the one who entered the finish trigger: with numbers
        // 0 and 1, 0 gives 1 and 1 gives 0.
        return 1 - playerWhoEnteredFinishTrigger;
    }

    public override void StartGameplaySection()
    {
        base.StartGameplaySection();
        GameManager.EnableShootingOnPlayers(true);
        audioSource.Play();
    }

    public override void FinishGameplaySection()
    {
        base.FinishGameplaySection();
        GameManager.EnableShootingOnPlayers(false);
    }
}
