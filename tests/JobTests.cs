/*
 * Plays the Splash and Game scenes end to end, one job per test, and checks the game's state after
 * each step. Every test except the splash one starts from Play.Game, which resets the world and
 * loads the Game scene. Items must be bought in the shop with Play.Buy before Play.Forward enters
 * the build phase, where they can be placed. Steps go through Play.Click, which first asserts that
 * the button is drawn and that no exception was logged, and through Play.Do, whose wait, tap,
 * drag, pinch and hit commands advance time or feed input. Assertions read game fields directly,
 * along with Host's records of drawn items, sounds, scene loads and ads.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job, played through the Game scene as a user would.
/// </summary>
public class JobTests
{
    [Fact]
    public void SplashFadesOutAndLoadsTheMainMenuAfterFiveSeconds()
    {
        Host.Reset();
        // Scenes.Register runs explicitly because Play's static constructor, which also registers
        // them, would only run at the first Play.Do, after LoadScene.
        Scenes.Register();
        Host.LoadScene("Splash");
        // At 4.9 seconds the menu is not loaded and the drawn overlay is transparent black; 0.7
        // seconds later, 5.6 in all, the Main Menu has loaded and the overlay is opaque, so the
        // switch falls between these two times.
        Play.Do("wait 4.9");
        Assert.DoesNotContain("Main Menu", Host.SceneLoads);
        Assert.Contains(Host.Drawn, d => d.kind == "Texture" && d.text == "RGBA(0.00, 0.00, 0.00, 0.00)");
        Play.Do("wait 0.7");
        Assert.Contains("Main Menu", Host.SceneLoads);
        Assert.Contains(Host.Drawn, d => d.kind == "Texture" && d.text == "RGBA(0.00, 0.00, 0.00, 1.00)");
    }

    [Fact]
    public void ShopShowsAnItemBuysRefusesCancelsAndLeaves()
    {
        Play.Game();
        // Clicking an item's button opens its page with its description; MoneyBackground is the
        // buy button.
        Play.Click("Corner Wall");
        Assert.Contains(Host.Drawn, d => d.text == "A corner wall.");
        Play.Click("MoneyBackground");
        // One purchase puts the corner wall's stock, index 1 of wallAmounts, at 1 and leaves 940
        // money.
        Assert.Equal(1, Play.Builder.wallAmounts[1]);
        Assert.Equal(940, Money.money);
        Assert.Equal("Buy", Host.Sounds.Last());

        // With only 10 money the same purchase is refused: stock and money are unchanged and the
        // Reject sound plays.
        Money.money = 10;
        Play.Click("MoneyBackground");
        Assert.Equal(1, Play.Builder.wallAmounts[1]);
        Assert.Equal(10, Money.money);
        Assert.Equal("Reject", Host.Sounds.Last());

        Play.Click("Cancel");
        // A frame passes after Cancel so the drawn records show the closed page before the
        // description is checked absent.
        Host.Frame();
        Assert.DoesNotContain(Host.Drawn, d => d.text == "A corner wall.");
        // Forward enters the build phase; the second Back leaves the scene for the Main Menu.
        Play.Click("Forward");
        Assert.True(Play.Builder.buildPhase);
        Play.Click("Back");
        Play.Click("Back");
        Assert.Contains("Main Menu", Host.SceneLoads);
    }

    [Fact]
    public void WallsArePlacedOnFreePiecesTurnedAcceptedOrRefused()
    {
        Play.Game();
        // Three straight walls are bought; the first one placed on piece (0, 0) becomes the
        // piece's second child, at index 1.
        Play.Buy("Straight Wall", 3);
        Play.Forward();
        Play.Click("Straight Wall");
        Play.Do("tap 0 0");
        Walls wall = Play.PieceAt(0, 0).transform.GetChild(1).GetComponent<Walls>();
        Assert.NotNull(wall);
        Play.Click("RotateRight");
        // RotateRight turns the wall to a yaw of 90 degrees; precision 1 compares to one decimal
        // place.
        Assert.Equal(90, wall.transform.eulerAngles.y, 1);
        Play.Click("Accept");
        Play.Do("wait 0.2");

        // A piece that a wall stands on takes no other.
        Play.Click("Straight Wall");
        // The tap at (0, -4) lands on the same piece, which keeps 2 children, and the stock stays
        // at 2 of the 3 bought, so no second wall was placed.
        Play.Do("tap 0 -4");
        Assert.Equal(2, Play.PieceAt(0, 0).transform.childCount);
        Assert.Equal(2, Play.Builder.wallAmounts[0]);

        // Clicking a placed wall, or its piece, turns the wall itself, with Accept alone.
        Play.Click("Straight WallActive");
        // No Refuse button is drawn while a placed wall is turned; turning right again gives 180,
        // and after its piece is tapped at (0, -4), RotateLeft takes it back to 90.
        Play.Do("tap 0 0");
        Assert.DoesNotContain(Host.Drawn, d => d.style == "Refuse");
        Play.Click("RotateRight");
        Assert.Equal(180, wall.transform.eulerAngles.y, 1);
        Play.Click("Accept");
        Play.Do("wait 0.2", "tap 0 -4");
        Play.Click("RotateLeft");
        Assert.Equal(90, wall.transform.eulerAngles.y, 1);
        Play.Click("Accept");
        Play.Do("wait 0.2");

        Play.Click("Straight Wall");
        Play.Do("tap 10 0");
        // Refusing a new wall on piece (10, 0) removes it, leaving the piece its single child, and
        // returns it to stock, which stays at 2.
        Play.Click("Refuse");
        Assert.Equal(1, Play.PieceAt(10, 0).transform.childCount);
        Assert.Equal(2, Play.Builder.wallAmounts[0]);
    }

    [Fact]
    public void TroopsGoOnAFirstFreeOrChosenSlotAndVanguardsOnFreePieces()
    {
        Play.Game();
        Play.Buy("Corner Wall");
        Play.Buy("Rifleman", 2);
        Play.Buy("Vanguard");
        Play.Forward();
        Walls wall = Play.Wall(0, 0, "Corner Wall");
        Play.Click("Rifleman");
        // The tap on the wall's centre takes the first free slot, 0, the corner one, and the tap
        // at (-3, 0) takes slot 2, so the three troop points read true, false, true and both
        // riflemen are used.
        Play.Do("tap 0 0", "tap -3 0");
        Assert.Equal(new[] { true, false, true }, wall.pointsTaken);
        // Each troop sits two levels below its troop point, hence GetChild(0).GetChild(0).
        Allies corner = wall.troopPoints[0].GetChild(0).GetChild(0).GetComponent<Allies>();
        Allies chosen = wall.troopPoints[2].GetChild(0).GetChild(0).GetComponent<Allies>();
        Assert.True(corner.cornerTroop);
        Assert.Equal(2, chosen.wallSlot);
        Assert.Equal(0, Play.Builder.troopAmounts[0]);

        Play.Click("Vanguard");
        // A Vanguard goes straight onto an empty piece as its second child and marks the piece
        // taken.
        Play.Do("tap -10 -10");
        Assert.NotNull(Play.PieceAt(-10, -10).transform.GetChild(1).GetComponent<Allies>());
        Assert.True(Play.PieceAt(-10, -10).taken);
    }

    [Fact]
    public void TurretsGoOnTurretSlotsAndOneAaTurretOnTheSpecialMount()
    {
        Play.Game();
        Play.Buy("Straight Wall");
        Play.Buy("Turret");
        Play.Buy("AATurret", 2);
        Play.Forward();
        Walls wall = Play.Wall(0, 0);
        Play.Click("Turret");
        // A tap at (3, 3) on a straight wall takes turret slot 1 of its two and leaves slot 0
        // free.
        Play.Do("tap 3 3");
        Assert.Equal(new[] { false, true }, wall.tPTaken);
        Assert.NotNull(wall.turretPoints[1].GetChild(0).GetComponentInChildren<Turrets>());

        Play.Click("AATurret");
        // The first tap at (0, 3) puts an AA turret on the special mount; the second is refused
        // because the mount holds only one, so one of the two bought stays in stock.
        Play.Do("tap 0 3", "tap 0 3");
        Assert.Equal(1, wall.specialTurret.GetChild(0).childCount);
        Assert.Equal(1, Play.Builder.turretAmounts[1]);
    }

    [Fact]
    public void SellingRefundsTroopTurretBareWallAndVanguard()
    {
        Play.Game();
        Play.Buy("Straight Wall", 2);
        Play.Buy("Rifleman", 2);
        Play.Buy("Turret", 2);
        Play.Buy("AATurret");
        Play.Buy("Vanguard");
        Play.Forward();
        Walls wall = Play.Wall(0, 0);
        Play.Wall(10, 0);
        Play.Click("Rifleman");
        // Both riflemen go on wall (0, 0), each into the first free slot.
        Play.Do("tap 0 0", "tap 0 0");
        // Both turret slots are taken, so the AA turret goes on the special mount with no slot.
        Play.Click("Turret");
        Play.Do("tap 13 3", "tap 10 0");
        Play.Click("AATurret");
        Play.Do("tap 10 0");
        Play.Click("Vanguard");
        Play.Do("tap -10 -10");

        Play.Click("Shop");
        Play.Do("wait 0.3");
        int money = Money.money;
        // Three taps at (10, 0) sell that wall's two turrets and its AA turret for 60 in all, and
        // the fourth sells the bare wall for 15 more, leaving the piece its single child; the
        // Vanguard then sells for 40, a total of 115.
        Play.Do("tap 10 0", "tap 10 0", "tap 10 0");
        Assert.Equal(money + 60, Money.money);
        Play.Do("tap 10 0");
        Assert.Equal(money + 75, Money.money);
        Assert.Equal(1, Play.PieceAt(10, 0).transform.childCount);
        Play.Do("tap -10 -10");
        Assert.Equal(money + 115, Money.money);
        // A troop still waiting for the drop ship is sold before its wall, and stays sold.
        Play.Do("tap 0 0");
        // The rifleman sells for 10, while the wall stays on the piece as its second child.
        Assert.Equal(money + 125, Money.money);
        Assert.Equal(2, Play.PieceAt(0, 0).transform.childCount);

        // A troop only stands on its wall once the drop ship has brought it.
        Play.Intro();
        // Only the unsold rifleman comes in with the drop ship, since the other rifleman and the
        // Vanguard were sold.
        Assert.Single(Object.FindObjectsOfType<Allies>());
        Play.BeatWave();
        Play.Click("Continue");
        Play.Do("wait 1");
        Play.Forward();
        Play.Click("Shop");
        Play.Do("wait 0.3");
        money = Money.money;
        // After a wave, selling the landed troop again pays 10, leaves no troop under the piece
        // and frees its slot, 1.
        Play.Do("tap 0 0");
        Assert.Equal(money + 10, Money.money);
        Assert.False(Play.PieceAt(0, 0).GetComponentInChildren<Allies>());
        // Undoing the sale puts the troop back in the slot the sale freed.
        Assert.False(wall.pointsTaken[1]);
        Play.Click("Undo");
        Assert.True(wall.pointsTaken[1]);
    }

    [Fact]
    public void RepairCostsTheMissingHealthOverAHundredAndRestoresIt()
    {
        Play.Game();
        Play.Buy("Straight Wall Mk2");
        Play.Forward();
        Walls wall = Play.Wall(0, 0, "Straight Wall Mk2");
        Money.money = 100;
        // A full Mk2 wall takes 250 damage; Repair followed by a tap on the wall charges 2, and
        // health reads 600 again after 1.2 seconds.
        wall.TakeDamage(250);
        Play.Click("Repair");
        Play.Do("tap 0 0");
        // 250 / 100 rounds to the even 2.
        Assert.Equal(98, Money.money);
        Play.Do("wait 1.2");
        Assert.Equal(600, wall.health);
    }

    [Fact]
    public void UndoTakesBackEachKindOfMove()
    {
        Play.Game();
        Play.Buy("Straight Wall", 2);
        Play.Buy("Rifleman", 2);
        Play.Buy("Turret", 2);
        Play.Buy("AATurret");
        Play.Buy("Vanguard");
        Play.Forward();
        Walls wall = Play.Wall(0, 0);

        // A troop: its own slot is freed, whatever the order the slots were taken in.
        Play.Click("Rifleman");
        // The tap at (3, -3) takes slot 1 and the tap at (-3, -3) takes slot 0; Undo removes the
        // later troop, freeing slot 0, and returns one rifleman to stock.
        Play.Do("tap 3 -3", "tap -3 -3");
        Play.Click("Undo");
        Assert.Equal(new[] { false, true }, wall.pointsTaken);
        Assert.Equal(1, Play.Builder.troopAmounts[0]);

        // A turret frees its own slot; one on the special mount frees none.
        Play.Click("Turret");
        // For turrets, (3, 3) takes slot 1 and (-3, 3) takes slot 0, and Undo frees slot 0.
        Play.Do("tap 3 3", "tap -3 3");
        Play.Click("Undo");
        Assert.Equal(new[] { false, true }, wall.tPTaken);
        Assert.Equal(1, Play.Builder.turretAmounts[0]);
        Play.Click("AATurret");
        Play.Do("tap 0 3");
        Play.Click("Undo");
        // Destroy only queues the object, so a frame runs before the children are counted.
        Host.Frame();
        Assert.Equal(new[] { false, true }, wall.tPTaken);
        Assert.Equal(0, wall.specialTurret.GetChild(0).childCount);

        Play.Click("Vanguard");
        Play.Do("tap -10 -10");
        Play.Click("Undo");
        Host.Frame();
        Assert.Equal(1, Play.PieceAt(-10, -10).transform.childCount);
        Assert.Equal(1, Play.Builder.troopAmounts[1]);

        // A sale: the waiting troop goes first, then the turret is back on its wall, paid for, and
        // holds its slot again.
        Play.Click("Shop");
        // In sell mode, the first tap at (0, 0) sells the waiting rifleman and the second sells
        // the turret in slot 1, freeing both turret slots.
        Play.Do("wait 0.3", "tap 0 0");
        int money = Money.money;
        Play.Do("tap 0 0");
        Assert.Equal(new[] { false, false }, wall.tPTaken);
        Play.Click("Undo");
        // Undo takes the turret's price back, puts the turret on the wall and retakes slot 1.
        Assert.Equal(money, Money.money);
        Assert.NotNull(wall.GetComponentInChildren<Turrets>());
        Assert.Equal(new[] { false, true }, wall.tPTaken);
        // One sold from the special mount and brought back takes no turret slot.
        Play.Click("Shop");
        Play.Do("wait 0.3", "tap 0 0");
        Play.Click("AATurret");
        Play.Do("tap 0 3");
        Play.Click("Shop");
        Play.Do("wait 0.3", "tap 0 0");
        Play.Click("Undo");
        // After the AA turret is sold and the sale undone, it sits under its own AATurret clone on
        // the mount again, and both turret slots stay free.
        Assert.Equal("AATurret(Clone)", wall.GetComponentInChildren<Turrets>().transform.parent.name);
        Assert.Equal(new[] { false, false }, wall.tPTaken);

        Play.Click("Straight Wall");
        // A wall placed but not yet accepted is undone: the piece is back to one child, and one of
        // the two walls bought is back in stock.
        Play.Do("tap 10 0");
        Play.Click("Undo");
        Host.Frame();
        Assert.Equal(1, Play.PieceAt(10, 0).transform.childCount);
        Assert.Equal(1, Play.Builder.wallAmounts[0]);
    }

    [Fact]
    public void DraggingPansTheBuildCameraWithinEightyButNotWhileZooming()
    {
        Play.Game();
        Play.Forward();
        Transform camera = Play.Builder.transform;
        // The camera moves against the drag: from x 0 to -20 and z 0 to 5 puts it at x 20, z -5.
        // The drag from 65 to -35 would add 100, reaching 120, and is held at 80; two drags of
        // +100 reach -20 and then the limit of -80.
        Play.Do("drag 0 0 -20 5");
        Assert.Equal(20, camera.position.x, 1);
        Assert.Equal(-5, camera.position.z, 1);
        Play.Do("drag 65 0 -35 0");
        Assert.Equal(80, camera.position.x, 1);
        Play.Do("drag 35 0 135 0", "drag -65 0 35 0");
        Assert.Equal(-80, camera.position.x, 1);

        // With two touches down the drag is ignored and the camera stays at -80; the touches are
        // cleared before the pinch.
        Input.SetTouches(new[] { new Touch { position = new Vector2(500, 300) }, new Touch { position = new Vector2(700, 300) } });
        Play.Do("drag -80 0 -100 0");
        Input.SetTouches(new Touch[0]);
        Assert.Equal(-80, camera.position.x, 1);

        // A pinch of 100 zooms in, leaving the orthographic size below 40.
        Play.Do("pinch 100");
        Assert.True(Play.Builder.GetComponent<Camera>().orthographicSize < 40);
    }

    [Fact]
    public void PlayStoresTheMoneyAndTheIntroBringsTroopsPlayerAndSpawner()
    {
        Play.Game();
        Play.Buy("Straight Wall");
        Play.Buy("Rifleman");
        Play.Forward();
        Walls wall = Play.Wall(0, 0);
        Play.Click("Rifleman");
        Play.Do("tap 0 0");
        // The first PlayBack stores the current money under the Money key; choosing Vanguard and
        // pressing PlayBack again starts the intro.
        Play.Click("PlayBack");
        Assert.Equal(Money.money, PlayerPrefs.GetInt("Money"));
        Play.Click("Vanguard");
        Play.Click("PlayBack");
        // At 23 seconds the drop ship is in and the chosen player, players[1], is still inactive;
        // 4 seconds later the ship is gone and the player is active.
        Play.Do("wait 23");
        Assert.NotNull(GameObject.Find("DropShip"));
        Assert.False(Play.Builder.players[1].activeSelf);

        Play.Do("wait 4");
        GameObject player = Play.Builder.players[1];
        Assert.True(player.activeSelf);
        Assert.Null(GameObject.Find("DropShip"));
        Allies troop = wall.GetComponentInChildren<Allies>();
        Assert.NotNull(troop);
        // The landed troop stands two units behind its troop point along that point's forward
        // direction, and the wall's player field holds the player's transform.
        Assert.True(Vector3.Distance(wall.troopPoints[0].position - wall.troopPoints[0].forward * 2, troop.transform.position) < 0.01f);
        Assert.Same(player.transform, wall.player);
        Assert.True(Play.Spawner.gameObject.activeSelf);
        Assert.False(Play.Builder.gameObject.activeSelf);
        // The north spawn faces the grid at a yaw of 180 degrees.
        Assert.Equal(180, player.GetComponent<PlayerController>().xAngle, 1);
    }

    [Fact]
    public void AWaveComesFromItsSideShrinksTheBarAndPaysOnContinue()
    {
        Play.Game();
        Play.Forward();
        Play.Intro();
        // Six seconds in, every bug stands at z 45, the side this wave comes from.
        Play.Do("wait 6");
        Bug[] bugs = Object.FindObjectsOfType<Bug>();
        Assert.NotEmpty(bugs);
        Assert.All(bugs, b => Assert.Equal(45, b.transform.position.z, 1));
        // Killing one bug and running a frame shrinks the 426-long bar to 426 * 19 / 20, about
        // 404.7, so this wave holds 20 bugs.
        bugs[0].TakeDamage(1000);
        Host.Frame();
        Assert.Equal(426 * 19 / 20f, Play.Field<float>(Play.Spawner, "bugBarLength"), 1);

        // Beating the wave shows its number and a bonus of 20; Continue pays 200 plus that bonus,
        // 220 in all, within a second.
        Play.BeatWave();
        Assert.Contains(Host.Drawn, d => d.text == "Wave: 1");
        int money = Money.money;
        int bonus = Stats.bonusDosh;
        Assert.Equal(20, bonus);
        Play.Click("Continue");
        Play.Do("wait 1");
        Assert.Equal(money + 200 + bonus, Money.money);
        // The highscore becomes 1 and the save file holds the money, then the int 2. One ad has
        // been shown, the next wave has 30 enemies, and the game is back in the buy phase with the
        // spawner off.
        Assert.Equal(1, PlayerPrefs.GetInt("Highscore"));
        using (BinaryReader saved = new BinaryReader(File.OpenRead(Application.persistentDataPath + "/playerInfo.dat")))
        {
            Assert.Equal(Money.money, saved.ReadInt32());
            Assert.Equal(2, saved.ReadInt32());
        }
        Assert.Equal(1, Host.AdsShown);
        Assert.Equal(30, Play.Spawner.enemiesInWave);
        Assert.True(Play.Builder.buyPhase);
        Assert.False(Play.Spawner.gameObject.activeSelf);
    }

    [Fact]
    public void UnderFireBarsShowTheHitAndFallingWallsAndShieldHandOn()
    {
        Play.Game();
        Play.Buy("Straight Wall", 2);
        Play.Buy("Rifleman", 2);
        Play.Forward();
        Walls falling = Play.Wall(0, 0);
        Walls other = Play.Wall(20, 0);
        Play.Click("Rifleman");
        Play.Do("tap 0 0", "tap 20 0");
        Play.Intro();
        Play.Do("wait 2");

        // 150 damage halves the wall's bar, and a hit of 100 on the shield leaves its bar at 0.8.
        falling.TakeDamage(150);
        Assert.Equal(0.5f, falling.healthBar[0].localScale.x, 3);
        Play.Do("hit Shield 100");
        Bruh shield = Object.FindObjectOfType<Bruh>();
        Assert.Equal(0.8f, shield.healthBar[0].localScale.x, 3);

        // The troop moves to the other wall's free slot and holds it from then on.
        Allies troop = falling.GetComponentInChildren<Allies>();
        falling.TakeDamage(1000);
        Play.Do("wait 3.5");
        Assert.Equal(1, Stats.straightWallLosses);
        Assert.True(troop);
        Assert.True(troop.transform.IsChildOf(other.transform));
        Assert.True(Vector3.Distance(other.troopPoints[1].position, troop.transform.position) < 0.01f);
        Assert.Equal(1, troop.wallSlot);
        Assert.Equal(15, troop.health);
        troop.TakeDamage(15);
        Assert.Equal(1, Stats.riflemanLosses);

        // The landing pad's collider is off while the shield stands and is switched on after a hit
        // of 1000 on the shield.
        Assert.False(GameObject.Find("LandPad").GetComponent<BoxCollider>().enabled);
        Play.Do("hit Shield 1000");
        Assert.True(GameObject.Find("LandPad").GetComponent<BoxCollider>().enabled);
    }
}
