/*
 * Checks game rules by driving a live game through the Play and Host helpers: the kill-and-loss
 * sum on Stats, the spawner's cap on live enemies and the level at which it resumes, boss counts
 * per wave, which sides spawn, and where troops stand after an undo. Most tests start from
 * Play.Game, set spawner fields, then run frames or waits before counting tagged objects.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: the wave bonus, the spawner's limits, sides and bosses, and the
/// troops' posts.
/// </summary>
public class RuleTests
{
    [Fact]
    public void MathItUpAddsOnePerKillAndTakesTwoPerLossOnTopOfTheBonusHeld()
    {
        // Stats is static, so counts left by earlier tests are wiped first.
        Stats.Clear();
        Stats.bonusDosh = 5;
        Stats.flyingKills = 2;
        Stats.meleeKills = 1;
        Stats.straightWallLosses = 1;
        Stats.cornerWallLosses = 1;
        // Traced: 5 held + 2 + 1 kills - 2 - 2 for the two losses = 4.
        Stats.MathItUp();
        Assert.Equal(4, Stats.bonusDosh);
        Stats.Clear();
        // The sum is zero only if Clear zeroed the bonus and counters together.
        Assert.Equal(0, Stats.bonusDosh + Stats.flyingKills + Stats.cornerWallLosses);
    }

    // The spawner as the intro's end starts it, from the north unless told otherwise.
    static void StartSpawner(int wave, float enemies, int direction2 = 2)
    {
        Play.Game();
        Play.Spawner.currentWave = wave;
        Play.Spawner.enemiesInWave = enemies;
        Play.Spawner.direction2 = direction2;
        // The fields are set before the object is activated, so whatever runs on activation sees
        // them.
        Play.Spawner.gameObject.SetActive(true);
    }

    [Fact]
    public void SpawningPausesAtSixtyLiveEnemiesUntilFewerThanForty()
    {
        StartSpawner(1, 200);
        // The 3000-frame cap ends the loop if the limit is never hit, so the count below fails
        // rather than hangs.
        for (int i = 0; i < 3000 && !Play.Spawner.hitLimit; i++)
        {
            Host.Frame();
        }
        Assert.Equal(60, GameObject.FindGameObjectsWithTag("Enemy").Length);
        Play.Do("wait 2");
        // Two more seconds at 60 alive shows spawning stays paused.
        Assert.Equal(60, GameObject.FindGameObjectsWithTag("Enemy").Length);

        foreach (Bug bug in Object.FindObjectsOfType<Bug>().Take(15))
        {
            bug.TakeDamage(1000);
        }
        Play.Do("wait 2");
        // 60 - 15 = 45 is still not below 40, so nothing new spawns.
        Assert.Equal(45, GameObject.FindGameObjectsWithTag("Enemy").Length);
        foreach (Bug bug in Object.FindObjectsOfType<Bug>().Take(10))
        {
            bug.TakeDamage(1000);
        }
        Play.Do("wait 2");
        // 45 - 10 = 35 is below 40, so spawning resumes and the count climbs.
        Assert.True(GameObject.FindGameObjectsWithTag("Enemy").Length > 35);
    }

    [Fact]
    public void BossesComeEveryFifthWaveAndFromTheTenthTwoOnEveryFifth()
    {
        // Pairs of wave and expected bosses: wave 4 none, 5 one, 10 two, 11 one.
        foreach (int[] waveBosses in new[] { new[] { 4, 0 }, new[] { 5, 1 }, new[] { 10, 2 }, new[] { 11, 1 } })
        {
            StartSpawner(waveBosses[0], 20);
            Play.Do("wait 6");
            Assert.Equal(waveBosses[1], Play.Enemies("Boss Bug"));
        }
    }

    [Fact]
    public void FromWaveSixASecondSideSpawnsAndEverySpawnPointIsUsed()
    {
        StartSpawner(5, 60);
        Play.Do("wait 12");
        // The third argument is a precision, so z is compared to 45 at one decimal place.
        Assert.All(Object.FindObjectsOfType<Bug>(), b => Assert.Equal(45, b.transform.position.z, 1));
        // The north side's points stand at x -10, 0 and 10.
        Assert.Equal(new[] { -10f, 0f, 10f }, Object.FindObjectsOfType<Bug>().Select(b => b.transform.position.x).Distinct().OrderBy(x => x));

        StartSpawner(6, 60);
        Play.Do("wait 12");
        // Bugs past both ends of the z axis show a second side is in use.
        Assert.Contains(Object.FindObjectsOfType<Bug>(), b => b.transform.position.z < -44);
        Assert.Contains(Object.FindObjectsOfType<Bug>(), b => b.transform.position.z > 44);
    }

    [Fact]
    public void EachNewWaveComesFromOneOfAllFourSidesAndTheSecondFromAnother()
    {
        Play.Game();
        // SetDirection is private and yields, so it is found by reflection and its enumerator is
        // drained to run it to the end at once.
        MethodInfo setDirection = typeof(Spawner).GetMethod("SetDirection", BindingFlags.Instance | BindingFlags.NonPublic);
        HashSet<int> sides = new HashSet<int>();
        for (int i = 0; i < 40; i++)
        {
            IEnumerator steps = (IEnumerator)setDirection.Invoke(Play.Spawner, null);
            while (steps.MoveNext())
            {
            }
            sides.Add(Play.Spawner.direction);
            Assert.NotEqual(Play.Spawner.direction, Play.Spawner.direction2);
        }
        // Forty draws are expected to reach all four sides.
        Assert.Equal(new[] { 0, 1, 2, 3 }, sides.OrderBy(s => s));
    }

    [Fact]
    public void AfterAnUndoneTroopTheOthersStillGoToTheirOwnPosts()
    {
        Play.Game();
        Play.Buy("Corner Wall");
        Play.Buy("Rifleman", 3);
        Play.Forward();
        Walls wall = Play.Wall(0, 0, "Corner Wall");
        Play.Click("Rifleman");
        Play.Do("tap -3 -3", "tap 3 -3");
        Play.Click("Undo");
        Host.Frame();
        Play.Click("Rifleman");
        Play.Do("tap -3 0");
        Play.Intro();
        Play.Do("wait 2");
        Allies troop = wall.troopPoints[2].GetComponentInChildren<Allies>();
        // The troop must stand two units back along its post's facing, within 0.01.
        Assert.True(Vector3.Distance(wall.troopPoints[2].position - wall.troopPoints[2].forward * 2, troop.transform.position) < 0.01f);
    }
}
