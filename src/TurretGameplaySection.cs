/*
 * Section in which every Turret under turretHolder fires only while the section runs; the player
 * who reaches the finish trigger first wins.
 */
using UnityEngine;

public class TurretGameplaySection : GameplaySection
{
    public Transform turretHolder;

    private Turret [] turrets;
    private AudioSource audioSource;

    private void Awake()
    {
        // Gathered once in Awake, so turrets added under the holder later are not controlled.
        turrets = turretHolder.GetComponentsInChildren<Turret>();
        audioSource = GetComponent<AudioSource>();

        foreach (Turret turret in turrets)
        {
            // Turrets stay off until StartGameplaySection, whatever their inspector value.
            turret.isEnabled = false;
        }
    }

    public override void FinishGameplaySection()
    {
        base.FinishGameplaySection();

        foreach (Turret turret in turrets)
        {
            turret.isEnabled = false;
        }
    }

    public override void StartGameplaySection()
    {
        base.StartGameplaySection();

        foreach (Turret turret in turrets)
        {
            turret.isEnabled = true;
        }

        // The section's own AudioSource starts with the turrets; finishing the section does not
        // stop it.
        audioSource.Play();
    }

    public override int GetWinnerPlayerNumber()
    {
        return playerWhoEnteredFinishTrigger;
    }
}
