using System.Linq;
using PlayerManagement;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in keeps its objects and time in static state
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of JOBS.md, then the rules that the jobs rest on. Each test loads the course and
/// plays it through the example's commands.
/// </summary>
public class JobTests
{
    private readonly Level level = Level.Load();

    private void Run(params string[] commands)
    {
        foreach (string command in commands) level.Run(command);
    }

    private static PlayerMovementController[] Players => All<PlayerMovementController>();
    private static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();
    /// <summary>
    /// Single throws unless exactly one PlayerManager exists, so a missing or doubled manager fails
    /// the test at once.
    /// </summary>
    private static PlayerManager Seats => All<PlayerManager>().Single();
    private Vector3 At(int player) => level.Player(player).transform.position;
    private float Beer(int player) => level.Player(player).beer.sharedMaterial.GetFloat("_FillAmount");
    /// <summary>
    /// A disabled CharacterController is taken as the sign of a ragdoll.
    /// </summary>
    private bool Ragdolled(int player) => !level.Player(player).GetComponent<CharacterController>().enabled;
    private PlayerInput Input(int player) => level.Player(player).GetComponent<PlayerInput>();

    [Fact]
    public void JoinSeatsEachDeviceOnceWithItsSkinOnItsSpawnPointAndJoinAgainLeaves()
    {
        Run("device Pad", "join 1", "join 2", "step 1");
        // Seats fill in joining order, device 1 in seat 0 and device 2 in seat 1, with -1 for an
        // empty seat.
        Assert.Equal(new[] { 1, 2, -1, -1 }, Seats.playerToDeviceId);
        Assert.Same(level.Player(1).beers[1], level.Player(1).beer.sharedMaterial);
        Assert.Equal(level.Find("StartPoint1").transform.position, At(1));

        Run("join 1", "step 1");
        // A second join by device 1 removes it, and device 2 moves up to seat 0, where its player
        // now wears skin 0.
        Assert.Equal(new[] { 2, -1, -1, -1 }, Seats.playerToDeviceId);
        Assert.Single(Players);
        Assert.Same(level.Player(0).beers[0], level.Player(0).beer.sharedMaterial);
        // Both device ids stay known across the unassigned and assigned lists, neither lost nor
        // doubled.
        Assert.Equal(new[] { 1, 2 }, Seats.unassignedDeviceIds.Concat(Seats.assignedDeviceIds).OrderBy(id => id));
    }

    [Fact]
    public void SeatsCloseUpWhenAMiddlePlayerLeavesAndAFifthJoinIsIgnored()
    {
        Run("device B", "device C", "device D", "device E");
        Run("join 1", "join 2", "join 3", "join 4", "join 5", "step 1");
        Assert.Equal(new[] { 1, 2, 3, 4 }, Seats.playerToDeviceId);
        Assert.Equal(4, Players.Length);

        Run("join 2", "step 1");
        // Seat 1 empties and the later seats close up in their order.
        Assert.Equal(new[] { 1, 3, 4, -1 }, Seats.playerToDeviceId);
        Assert.Equal(new[] { 0, 1, 2 }, Players.Select(player => player.GetPlayerNumber()).OrderBy(n => n));
    }

    [Fact]
    public void StickMovesRelativeToTheCameraAndJumpLeavesTheGround()
    {
        Run("join 1", "move 0 1 0", "step 50");
        // Under the starting camera, stick x moves the player along world +x, and the character
        // turns to face that way at 90 degrees.
        Assert.Equal(2f, At(0).x, 1);
        Assert.Equal(90f, level.Player(0).transform.eulerAngles.y, 0);
        Assert.Equal(1f, level.Player(0).GetComponentInChildren<Animator>().GetFloat("Walk-Run"), 2);

        Run("move 0 0 0", "jump 0 1", "step 10");
        Assert.True(At(0).y > 0.5f);
        Run("jump 0 0", "step 50");
        Assert.True(level.Player(0).GetComponent<CharacterController>().isGrounded);
    }

    [Fact]
    public void HeldJumpGoesHigherAndFallSpeedIsCapped()
    {
        Run("join 1");
        // The tap holds jump for one step before releasing it, while the held jump is never
        // released during sampling.
        float tapped = Apex("jump 0 1", "step 1", "jump 0 0");
        float held = Apex("jump 0 1");
        Assert.True(held > tapped + 0.5f);

        level.Player(0).transform.position = new Vector3(0f, 100f, 0f);
        Run("jump 0 0", "step 100");
        // Without the cap of 20 per second it would fall past the ground
        Assert.InRange(At(0).y, 60f, 70f);
    }

    /// <summary>
    /// Sends the jump commands, then samples player 0's height over 100 single steps and returns
    /// the highest; since it starts at 0, a player that never rises gives 0.
    /// </summary>
    private float Apex(params string[] jump)
    {
        Run(jump);
        float apex = 0f;
        for (int i = 0; i < 100; i++)
        {
            Run("step 1");
            apex = Mathf.Max(apex, At(0).y);
        }
        return apex;
    }

    [Fact]
    public void TurretProjectileRagdollsForItsTimeThenTheCharacterGetsUpAtThePelvis()
    {
        Run("join 1", "enter p0 TurretStart", "step 30", "hit projectile 0", "step 45");
        // Still down 45 steps after the hit and up after 55, which brackets the ragdoll time.
        Assert.True(Ragdolled(0));
        Run("step 10");
        Assert.False(Ragdolled(0));
        // The projectile flew at 10 along -x, and so did the pelvis for one second
        Assert.Equal(-13f, At(0).x, 0);
    }

    [Fact]
    public void ShootingOnlyInTheSumoAndNoFasterThanTheFireRate()
    {
        Run("join 1", "step 30", "shoot 0");
        Assert.Empty(All<Bullet>());

        Run("enter p0 SumoStart", "shoot 0", "shoot 0");
        // Two shots in the same frame give one bullet, moving at 20 along +z.
        Assert.Equal(new Vector3(0f, 0f, 20f), All<Bullet>().Single().GetComponent<Rigidbody>().velocity);
        Run("step 30", "shoot 0");
        Assert.Equal(2, All<Bullet>().Length);
    }

    [Fact]
    public void BulletStunsAndKnocksThePlayerBackAlongItsDirection()
    {
        Run("device Pad", "join 1", "join 2", "step 30", "enter p0 SumoStart", "shoot 0");
        // Taken after the shot and before the hit, so the change measures only the stun and the
        // knockback.
        Vector3 before = At(1);
        Run("hit bullet 1", "move 1 1 0", "step 20");
        // Stunned for 0.5 s, so the stick does nothing; about 2 from the stun, the rest from the knockback
        Assert.Equal(before.x, At(1).x, 3);
        Assert.InRange(At(1).z - before.z, 3f, 4.5f);
    }

    [Fact]
    public void TurretsFireOnTheirStaggeredIntervalOnlyWhileTheirSectionRuns()
    {
        Run("join 1", "step 50");
        Assert.Empty(All<Projectile>());

        Run("enter p0 TurretStart", "step 15");
        // The first projectile comes from Turret2, level with it in z, 15 steps in, and a second
        // follows 10 steps later, so the turrets do not fire together.
        Assert.Equal(level.Find("Turret2").transform.position.z, All<Projectile>().Single().transform.position.z);
        Run("step 10");
        Assert.Equal(2, All<Projectile>().Length);

        Run("enter p0 TurretFinish", "step 150");
        Assert.Empty(All<Projectile>());
    }

    [Fact]
    public void DeathTriggerRespawnsOnTheLatestCheckPointReached()
    {
        Run("device Pad", "join 1", "join 2", "move 0 0 1", "step 20", "enter p0 DeathTrigger");
        // With no checkpoint reached, a death puts player 0 back on StartPoint0 and plays the
        // trigger's sound.
        Assert.Equal(level.Find("StartPoint0").transform.position, At(0));
        Assert.True(level.Find("DeathTrigger").GetComponent<AudioSource>().isPlaying);

        Run("enter p1 CheckPoint", "enter p0 CheckPoint", "enter p0 DeathTrigger");
        // Player 1 reaching the checkpoint first does not stop player 0's own visit from moving
        // its respawn to CheckPoint0.
        Assert.Equal(level.Find("CheckPoint0").transform.position, At(0));
    }

    [Fact]
    public void SectionRaisesItsWallsAndTheFirstToFinishGetsBeer()
    {
        Run("device Pad", "join 1", "join 2", "enter p0 TurretStart");
        Assert.True(level.Find("TurretWalls").activeSelf);

        Run("enter p1 TurretFinish", "enter p0 TurretFinish", "step 120");
        Assert.False(level.Find("TurretWalls").activeSelf);
        // The later finisher does not take the win over
        Assert.Equal(1, level.Find("TurretSection").GetComponent<TurretGameplaySection>().GetWinnerPlayerNumber());
        // The winner's _FillAmount reads 0.4 and the other player's 0.6.
        Assert.Equal(0.4f, Beer(1), 2);
        Assert.Equal(0.6f, Beer(0), 2);
    }

    [Fact]
    public void SumoWinnerIsThePlayerWhoDidNotFallOut()
    {
        Run("device Pad", "join 1", "join 2", "enter p0 SumoStart", "enter p0 SumoRingOut", "step 120");
        Assert.Equal(0.4f, Beer(1), 2);
        Assert.Equal(0.6f, Beer(0), 2);
        Assert.False(level.Player(0).GetComponent<PlayerKnockback>().enabled);
    }

    [Fact]
    public void RefillOpensOneTapAndTheFirstFullGlassWins()
    {
        Run("device Pad", "join 1", "join 2", "enter p0 RefillStart", "enter p1 RefillStart", "step 1");
        Assert.Equal(2, All<FillUpGlass>().Length);
        GameObject tap = All<BeerStream>().Single().gameObject;
        Vector2 offset = tap.GetComponent<Renderer>().material.GetTextureOffset("_MainTex");

        Run("enter g1 " + tap.name, "step 60");
        // The changed texture offset shows that the tap's stream moved after g1 entered it.
        Assert.NotEqual(offset, tap.GetComponent<Renderer>().material.GetTextureOffset("_MainTex"));
        Assert.Empty(All<FillUpGlass>());
        Run("step 100");
        // Player 1 ends with the winner's fill.
        Assert.Equal(0.4f, Beer(1), 2);
        Assert.Equal(0.6f, Beer(0), 2);
    }

    [Fact]
    public void StartButtonPausesAndASecondPressResumes()
    {
        Run("join 1", "pause 0", "move 0 0 1", "step 10");
        // Pausing stops time, switches player 0 to the Menu map and ignores the stick, so z stays
        // at 0.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Menu", Input(0).currentActionMap.name);
        Assert.Equal(0f, At(0).z);

        Run("pause 0");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal("Gameplay", Input(0).currentActionMap.name);
    }

    [Fact]
    public void ReachingTheFinishEndsTheGame()
    {
        Run("device Pad", "join 1", "enter p0 Finish", "join 2");
        // After the finish, player 0's input is off and the later join adds no player.
        Assert.False(Input(0).inputIsActive);
        Assert.Single(Players);
    }

    [Fact]
    public void CameraFollowsTheCharactersAndGivesTheMovementDirections()
    {
        Run("join 1", "move 0 0 1", "step 20");
        // After 20 steps the camera sits exactly at its target plus (0, 8, -10).
        Assert.Equal(level.Player(0).GetCameraTarget().position + new Vector3(0f, 8f, -10f), level.Find("Camera").transform.position);

        level.Find("Camera").transform.rotation = Quaternion.Euler(30f, 90f, 0f);
        Run("step 20");
        // With the camera turned 90 degrees, the forward stick changes x instead of z, which stays
        // at 2.
        Assert.Equal(2f, At(0).z, 1);
        Assert.Equal(-1f, At(0).x, 1);
    }

    [Fact]
    public void MasterVolumeGoesThroughTheMixerInDecibelsAndMusicPlays()
    {
        AudioSource music = level.Find("AudioManager").GetComponent<AudioSource>();
        Assert.Equal("Music", music.clip.name);
        Assert.True(music.isPlaying);

        AudioManager.SetMasterMixerVolume(0.5f);
        // A linear 0.5 survives the round trip through the mixer to four decimal places.
        Assert.Equal(0.5f, AudioManager.GetMasterMixerVolume(), 4);
        // 0 is -80 dB, which reads back as 0.0001
        AudioManager.SetMasterMixerVolume(0f);
        Assert.Equal(0.0001f, AudioManager.GetMasterMixerVolume(), 6);

        AudioClip song = new AudioClip { name = "Song" };
        AudioManager.ChangeAudioClip(song);
        Assert.Same(song, music.clip);
    }
}
