/*
 * Each test boots the example host afresh, feeds it typed lines through Program.Handle, then
 * checks the scene, panels, selection, player, enemies or the captured log. The constructor
 * captures console output, resets the static time scale, quit flag and input asset, then loads
 * MainMenu, so every test starts from the menu a new host would show. Each line runs its frame or
 * frames before the next line is handled, so a check after Do sees the state those frames left.
 * Objects are read back with GameObject.Find, which sees only active ones, so null means hidden or
 * destroyed.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test for each thing the game does, each through the example's scenes and typed lines.
public class JobTests
{
    readonly StringWriter log = new StringWriter();

    /// <summary>
    /// Time.timeScale, Engine.quit and Program.controls are static, so a test that paused, quit or
    /// built a Game2 would otherwise leave them to the next; clearing controls makes this test's
    /// first Game2 read a fresh asset.
    /// </summary>
    public JobTests()
    {
        Console.SetOut(log);
        Time.timeScale = 1;
        Engine.quit = false;
        Program.controls = null;
        Program.Boot();
    }

    /// <summary>
    /// Unlike Run, nothing catches here, so a line that throws fails the test at once.
    /// </summary>
    static void Do(params string[] lines) => Array.ForEach(lines, Program.Handle);
    static GameObject Find(string name) => GameObject.Find(name);
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Throws when nothing is selected, which fails the test.
    /// </summary>
    static string Selected => EventSystem.current.currentSelectedGameObject.name;
    static PlayerController Player => Object.FindObjectOfType<PlayerController>();
    static Vector2 Velocity => Player.GetComponent<Rigidbody2D>().velocity;
    static EnemyScript Enemy(string name) => Find(name).GetComponent<EnemyScript>();

    [Fact]
    public void StartGameLoadsGame2()
    {
        Do("click StartGame");
        Assert.Equal("Game2", Scene);
    }

    [Fact]
    public void CreditsOpenAndClose()
    {
        Do("click OpenCredits");
        Assert.NotNull(Find("Credits"));
        Assert.Null(Find("Menu"));
        Assert.Equal("BackButton", Selected);
        Do("click CloseCredits");
        Assert.Null(Find("Credits"));
        Assert.NotNull(Find("Menu"));
        Assert.Equal("StartButton", Selected);
    }

    [Fact]
    public void ExitGameEndsTheHostFromTheMenuAndThePausePanel()
    {
        // ExitGame sets Engine.quit, so Run stops before reading 'click StartGame' and the scene
        // stays MainMenu.
        Program.Run(new StringReader("click ExitGame\nclick StartGame\n"));
        Assert.Equal("MainMenu", Scene);
        Engine.quit = false;
        // ExitGame on the pause panel ends the host, so ContinueGame is never read and time stays
        // at 0, as the pause left it.
        Program.Run(new StringReader("click StartGame\nkey Escape\nclick ExitGame\nclick ContinueGame\n"));
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void EscapePausesAndEscapeOrContinueResumes()
    {
        Do("click StartGame", "key Escape");
        Assert.NotNull(Find("Pause"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("ContinueButton", Selected);
        Do("key Escape");
        Assert.Null(Find("Pause"));
        Assert.Equal(1, Time.timeScale);
        Do("key Escape", "click ContinueGame");
        Assert.Null(Find("Pause"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void BackToMenuFromPauseThenANewGameRuns()
    {
        Do("click StartGame", "key Escape", "click BackToMenu");
        Assert.Equal("MainMenu", Scene);
        // Frames advance time by timeScale / 60, so the enemy leaving x 10 over 200 frames shows
        // the new game runs unpaused.
        Do("click StartGame", "wait 200");
        Assert.Equal(1, Time.timeScale);
        Assert.NotEqual(10, Enemy("DarkEnemy").transform.position.x);
    }

    [Fact]
    public void WalkAndTurnOnlyOnTheGroundAndNotWhileDashing()
    {
        // Before touching the ground the move has no effect; after it, Move -1 gives velocity -10
        // and turns the player left.
        Do("click StartGame", "press Move -1 0");
        Assert.Equal(0, Velocity.x);
        Assert.Equal(1, Player.transform.localScale.x);
        Do("touch Player Ground");
        Assert.Equal(-10, Velocity.x);
        Assert.Equal(-1, Player.transform.localScale.x);
        Do("press Move 1 0");
        Assert.Equal(10, Velocity.x);
        Assert.Equal(1, Player.transform.localScale.x);
        Assert.Equal(1, Player.animator.GetFloat("walking"));
        Do("release Move");
        Assert.Equal(0, Velocity.x);
        // Pressing right during a dash keeps the dash's -10 instead of walking at 10.
        Do("press Move -1 0", "press Dash", "press Move 1 0");
        Assert.Equal(-10, Velocity.x);
    }

    [Fact]
    public void JumpOnlyWhileGrounded()
    {
        Do("click StartGame", "press Jump", "release Jump");
        Assert.Equal(0, Velocity.y);
        // On the ground one jump gives velocity 30 upwards.
        Do("touch Player Ground", "press Jump", "release Jump");
        Assert.Equal(30, Velocity.y);
        Assert.True(Player.animator.GetBool("jumping"));
        Assert.Contains("Jump", log.ToString());
        // In the air a second jump adds nothing: AddForce would have raised 30 to 60.
        Do("part Player Ground", "press Jump");
        Assert.Equal(30, Velocity.y);
    }

    [Fact]
    public void DashGoesTheWayThePlayerFaces()
    {
        Do("click StartGame", "touch Player Ground", "press Move -1 0", "release Move", "press Dash");
        Assert.Equal(-10, Velocity.x);
        Assert.True(Player.animator.GetBool("dashing"));
        var audio = Player.GetComponent<AudioSource>();
        Assert.Equal("sfx_dash2", audio.clip.name);
        Assert.True(audio.isPlaying);
        Do("release Dash");
        Assert.False(Player.animator.GetBool("dashing"));
    }

    [Fact]
    public void AttackHitsOnlyAHostileEnemyWhileTheColliderIsOn()
    {
        // wait 1 runs a frame so the new scene's behaviours get Start; press fires its action
        // before the frame of its own line.
        Do("click StartGame", "wait 1", "press Attack");
        Assert.True(Player.animator.GetBool("attacking"));
        Assert.Equal("sfx_swing", Player.GetComponent<AudioSource>().clip.name);
        // The attack box is still disabled, so this contact never counts and the enemy survives.
        Do("touch Player LightZone", "touch PlayerAttack LightEnemy", "part PlayerAttack LightEnemy");
        Assert.NotNull(Find("LightEnemy"));
        // The animation event turns the box on, so the next touch hits and the hostile enemy is
        // destroyed.
        Do("event PlayerSprite EnableAttackCollider", "touch PlayerAttack LightEnemy");
        Assert.Null(Find("LightEnemy"));
        Assert.Contains("EnemyHit", log.ToString());
        // In the light zone DarkEnemy is calm, so the same hit leaves it alive.
        Do("touch PlayerAttack DarkEnemy");
        Assert.NotNull(Find("DarkEnemy"));
        Do("event PlayerSprite DisableAttackCollider");
        Assert.False(Player.boxColliderAttack.enabled);
    }

    [Fact]
    public void SwitchWorldTurnsTheZonesEnemiesScalesTheMaskAndCrossfades()
    {
        Do("click StartGame", "touch Player DarkZone", "press SwitchWorld", "release SwitchWorld");
        var invert = Player.invertObject.GetComponent<InvertScript>();
        Assert.Equal("sfx_switch", invert.GetComponent<AudioSource>().clip.name);
        Assert.True(Enemy("DarkEnemy").transformed);
        Assert.False(Enemy("LightEnemy").transformed);
        Assert.False(invert.isInAnotherWorld);
        // After 50 frames the crossfade is still under way, so each volume is checked within a
        // range.
        Do("press SwitchWorld", "release SwitchWorld", "wait 50");
        Assert.False(invert.isInAnotherWorld);
        Assert.Equal(new Vector3(120, 120, 0), invert.transform.localScale);
        Assert.InRange(invert.SourceA.volume, 0.5f, 0.6f);
        Assert.InRange(invert.SourceB.volume, 0.4f, 0.5f);
        Do("press SwitchWorld", "release SwitchWorld", "wait 50");
        Assert.False(Enemy("DarkEnemy").transformed);
        Assert.True(invert.isInAnotherWorld);
        Assert.Equal(new Vector3(0, 0, 0), invert.transform.localScale);
        Assert.True(invert.SourceA.volume > 0.95f && invert.SourceB.volume < 0.05f);
        Do("part Player DarkZone", "touch Player LightZone", "press SwitchWorld");
        Assert.False(Enemy("LightEnemy").transformed);
        Assert.False(Enemy("DarkEnemy").transformed);
    }

    [Fact]
    public void ZonesTurnTheEnemiesOfTheirWorldAndLeavingCalmsThem()
    {
        // A zone reacts to the player only; an enemy inside it changes nothing.
        Do("click StartGame", "touch DarkEnemy DarkZone");
        Assert.False(Player.zoneDarkActivated);
        Do("touch Player DarkZone");
        Assert.True(Player.zoneDarkActivated);
        Assert.False(Enemy("DarkEnemy").transformed);
        Do("part Player DarkZone", "touch Player LightZone", "wait 60");
        Assert.True(Player.zoneLightActivated);
        Assert.True(Enemy("LightEnemy").transformed);
        Assert.False(Enemy("DarkEnemy").transformed);
        Assert.True(Enemy("LightEnemy").transform.position.x < 20);
        Do("part Player LightZone");
        Assert.False(Player.zoneDarkActivated || Player.zoneLightActivated);
        Assert.False(Enemy("LightEnemy").transformed);
        Assert.Equal(20, Enemy("LightEnemy").transform.position.x);
        // Left while its patrol waits still run: it patrols again all the same.
        Do("wait 100", "touch Player LightZone", "wait 60", "part Player LightZone", "wait 200");
        Assert.Equal(25, Enemy("LightEnemy").transform.position.x);
        Do("press SwitchWorld", "touch Player DarkZone");
        Assert.True(Enemy("DarkEnemy").transformed);
        Assert.False(Enemy("LightEnemy").transformed);
    }

    [Fact]
    public void CalmEnemyWaitsAtEachEndAndPatrolsBetweenThem()
    {
        // After 100 frames the calm enemy still waits at x 10, facing left.
        Do("click StartGame", "wait 100");
        var enemy = Enemy("DarkEnemy");
        var sprite = Find("DarkEnemySprite").transform;
        Assert.Equal(10, enemy.transform.position.x);
        Assert.Equal(-1, sprite.localScale.x);
        Assert.False(enemy.animator.GetBool("walking"));
        Do("wait 40");
        // Partway through its walk the enemy is strictly between the two ends.
        Assert.InRange(enemy.transform.position.x, 10.1f, 14.9f);
        Assert.True(enemy.animator.GetBool("walking"));
        Do("wait 110");
        Assert.Equal(15, enemy.transform.position.x);
        Assert.Equal(1, sprite.localScale.x);
        Assert.False(enemy.animator.GetBool("walking"));
        Do("wait 60");
        Assert.True(enemy.transform.position.x < 15);
    }

    [Fact]
    public void HostileEnemyChasesFacesStrikesAndHurtsOnlyThePlayer()
    {
        Do("click StartGame", "touch Player DarkZone", "press SwitchWorld", "wait 59");
        var enemy = Enemy("DarkEnemy");
        // The last argument gives the precision: three decimal places.
        Assert.Equal(6f, enemy.transform.position.x, 3);
        Assert.Equal(1, enemy.transform.localScale.x);
        Assert.False(enemy.animator.GetBool("attacking1"));
        Do("wait 35");
        Assert.True(enemy.animator.GetBool("attacking1"));
        // Moving the player far behind the enemy makes it turn to face them within one frame.
        Player.transform.position = new Vector3(100, 0, 0);
        Do("wait 1");
        Assert.Equal(-1, enemy.transform.localScale.x);
        Do("event DarkEnemySprite EnableAttackCollider");
        Assert.True(enemy.boxColliderAttack.enabled);
        // The enemy's attack touching the other enemy logs no PlayerHit; only the player is hurt.
        Do("touch DarkEnemyAttack LightEnemy");
        Assert.DoesNotContain("PlayerHit", log.ToString());
        Do("touch DarkEnemyAttack Player");
        Assert.Contains("PlayerHit", log.ToString());
        Assert.Equal(9, Player.health);
        Do("event DarkEnemySprite DisableAttackCollider");
        Assert.False(enemy.boxColliderAttack.enabled);
    }

    [Fact]
    public void PlayerDiesAtZeroHealthAndTheNextGameSwitchesOnce()
    {
        Do("click StartGame");
        // Zero health ends the game on the next frame, back to MainMenu.
        Player.health = 0;
        Do("wait 1");
        Assert.Contains("Game Over", log.ToString());
        Assert.Equal("MainMenu", Scene);
        Do("click StartGame", "press SwitchWorld");
        // controls keeps the same asset and its actions from the first game, so a single 'Switch
        // World' shows only the new game's player answers the action.
        Assert.Single(Regex.Matches(log.ToString(), "Switch World"));
    }

    [Fact]
    public void CameraFollowsThePlayer()
    {
        Do("click StartGame");
        Player.transform.position = new Vector3(3, 4, 0);
        Do("wait 1");
        // The camera sits at the player's (3, 4, 0) plus the offset (0, 1, -10), reached within
        // one frame.
        Assert.Equal(new Vector3(3, 5, -10), Find("Main Camera").transform.position);
    }
}
