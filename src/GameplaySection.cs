/*
 * Base for gameplay sections: it turns on security walls while the section runs and keeps the
 * player number recorded by the finish trigger, leaving subclasses to decide who wins.
 */
using UnityEngine;

public abstract class GameplaySection : MonoBehaviour
{
    public GameObject securityWalls;
    public string gameplayObjective = "¡Evita los obstáculos y llega al final antes que tu rival!";

    /// <summary>
    /// Filled in by FinishGameplaySectionTrigger just before GameManager finishes the section.
    /// </summary>
    protected int playerWhoEnteredFinishTrigger;

    public string GetObjectiveDescription()
    {
        return gameplayObjective;
    }

    // Used when entering gameplay section
    public virtual void StartGameplaySection()
    {
        securityWalls.SetActive(true);
    }

    public void SetCharacterWhoEnteredTheFinishTrigger(int playerNumber)
    {
        playerWhoEnteredFinishTrigger = playerNumber;
    }

    // Used when finishing the gameplay section
    public virtual void FinishGameplaySection()
    {
        securityWalls.SetActive(false);
    }

    /// <summary>
    /// Each subclass decides the winner; TurretGameplaySection returns
    /// playerWhoEnteredFinishTrigger.
    /// </summary>
    public abstract int GetWinnerPlayerNumber();
}
