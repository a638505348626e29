using System.Collections.Generic;
using UnityEngine;
using PlayerCharacter;
using PlayerManagement;

/// <summary>
/// Singleton of the scene that puts one character on each player seat and runs the gameplay
/// sections. Triggers and sections reach it through its static calls.
/// </summary>
public class GameManager : MonoBehaviour
{
    private static GameManager instance;

    [SerializeField]
    private Character characterPrefab;
    [SerializeField]
    private AudioClip backgroundMusic;
    // The beer fill counts down, so the beer a section's winner gets is negative
    [SerializeField]
    private float winnerBeer;

    // Character of each seat, in seat order
    private List<Character> characters = new List<Character>();
    private Transform[] spawnTransforms;
    private GameplaySection currentGameplaySection;
    private bool isPaused;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        PlayerManager.PlayersChanged += OnPlayersChanged;
    }

    private void Start()
    {
        PlayerManager.ListenToJoinInputActions(true);
        AudioManager.PlayBackgroundMusic(backgroundMusic);
    }

    private void OnDestroy()
    {
        PlayerManager.PlayersChanged -= OnPlayersChanged;
    }

    /// <summary>
    /// Seats close up when someone leaves, so a seat that keeps its character is set up again with
    /// the information of whoever sits there now.
    /// </summary>
    private void OnPlayersChanged(object sender, PlayersChangedEventArgs args)
    {
        List<PlayerInformation> players = args.PlayerInformationList;
        for (int i = 0; i < players.Count; i++)
        {
            if (i < characters.Count)
            {
                characters[i].SetUp(players[i]);
            }
            else
            {
                Character character = Instantiate(characterPrefab);
                characters.Add(character);
                character.SetUp(players[i]);
                character.SetTransform(spawnTransforms[i]);
            }
        }

        // Characters of the seats that are gone
        while (characters.Count > players.Count)
        {
            Destroy(characters[characters.Count - 1].gameObject);
            characters.RemoveAt(characters.Count - 1);
        }
    }

    public static void SetNewSpawnPoints(Transform[] spawnTransforms)
    {
        instance.spawnTransforms = spawnTransforms;
    }

    // The character controller is off while the character is moved, so it does not undo the move
    public static void PlayerToSpawn(int playerNumber)
    {
        Character character = instance.characters[playerNumber];
        character.SetCharacterControllerEnabled(false);
        character.SetTransform(instance.spawnTransforms[playerNumber]);
        character.SetCharacterControllerEnabled(true);
    }

    public static void StartGameplaySection(GameplaySection gameplaySection)
    {
        instance.currentGameplaySection = gameplaySection;
        gameplaySection.StartGameplaySection();
        Debug.Log(gameplaySection.GetObjectiveDescription());
    }

    /// <summary>
    /// Does nothing while no section runs, so a section that reports its end twice fills the
    /// winner's beer once.
    /// </summary>
    public static void FinishGameplaySection()
    {
        GameplaySection gameplaySection = instance.currentGameplaySection;
        if (gameplaySection != null)
        {
            instance.currentGameplaySection = null;
            gameplaySection.FinishGameplaySection();
            int winner = gameplaySection.GetWinnerPlayerNumber();
            // A winner without a seat, such as sumo's other player in a game of one, gets nothing
            if (winner < instance.characters.Count)
            {
                instance.characters[winner].FillBeer(instance.winnerBeer);
            }
            Debug.Log("Player " + winner + " won the section");
        }
    }

    public static void EnableShootingOnPlayers(bool enabled)
    {
        foreach (Character character in instance.characters)
        {
            character.EnableShooting(enabled);
        }
    }

    public static void SpawnGlassOnPlayer()
    {
        foreach (Character character in instance.characters)
        {
            character.SpawnGlass();
        }
    }

    public static void DestroyGlass()
    {
        foreach (Character character in instance.characters)
        {
            character.DestroyGlass();
        }
    }

    // While paused, time stands still and every player's input goes to the menu
    public static void OnPauseInputActionPressed(Character character)
    {
        instance.isPaused = !instance.isPaused;
        Time.timeScale = instance.isPaused ? 0 : 1;
        string actionMapName = instance.isPaused ? PlayerInputActionMapNames.Menu : PlayerInputActionMapNames.Gameplay;
        foreach (Character playerCharacter in instance.characters)
        {
            playerCharacter.SetCurrentInputActionMap(actionMapName);
        }
        Debug.Log("Player " + character.GetPlayerNumber() + (instance.isPaused ? " paused" : " resumed") + " the game");
    }

    // No one more can join, and the players' input is switched off
    public static void FinishGame()
    {
        PlayerManager.ListenToJoinInputActions(false);
        foreach (Character character in instance.characters)
        {
            character.SetPlayerInputActive(false);
        }
        Debug.Log("Game over");
    }
}
