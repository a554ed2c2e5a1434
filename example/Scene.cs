/*
 * Builds the Splash and Game scenes in code and registers their builders with Host by name.
 * BuildGame makes the top-down camera with its Builder, a 5 x 5 grid, and prefabs for walls,
 * troops, turrets and enemies through Host.Prefab. It also makes the players, spawn points, the
 * inactive Spawner, the managers and the shield, and fills the script fields that refer to them.
 * Make places each object at a local position under an optional parent, so points and markers
 * built under a wall or piece move with it. Players, markers, the drop ship and the Spawner start
 * inactive.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The scenes the engine would load from its scene files, built in code and registered by name.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// This must run before Host.LoadScene, as Main does; these names are the ones load accepts.
    /// </summary>
    public static void Register()
    {
        Host.RegisterScene("Splash", BuildSplash);
        Host.RegisterScene("Game", BuildGame);
    }

    static void BuildSplash()
    {
        new GameObject("Splash").AddComponent<Splash>();
        new GameObject("Fade").AddComponent<Fade>();
    }

    static void BuildGame()
    {
        // The Main Menu, not part of this project, starts a new game with this much money.
        Money.money = 1000;

        // The build camera, looking down on the whole grid.
        GameObject cam = Make("Main Camera", null, 0, 50, 0);
        // Camera.main looks for this tag on an enabled camera; without it drag and tap find no
        // camera.
        cam.tag = "MainCamera";
        // Pitching 90 degrees makes the camera look straight down from y 50, so world x runs along
        // screen x and world z along screen y.
        cam.transform.rotation = Quaternion.Euler(90, 0, 0);
        Camera camera = cam.AddComponent<Camera>();
        camera.orthographic = true;
        // Half the screen height is 40 units, so the grid (-25 to 25) fits and the markers at ±40
        // reach the top and bottom edges.
        camera.orthographicSize = 40;
        Builder builder = cam.AddComponent<Builder>();
        cam.AddComponent<Zoomer>();
        cam.AddComponent<AudioSource>();
        cam.AddComponent<AudioListener>();
        builder.shopSkin = new GUISkin();
        builder.buildSkin = new GUISkin();
        builder.buttonPress = Clip("Button Press");
        builder.buy = Clip("Buy");
        builder.reject = Clip("Reject");
        builder.place = Clip("Place");
        // The troop, turret and wall arrays each keep one order and length (3, 4 and 4). The
        // troopBois, wallBois and turrets built below follow the same order.
        builder.troopTypes = new[] { "Rifleman", "Vanguard", "Sniper" };
        builder.troopInfo = new[] { "Holds a wall slot.", "Stands on a grid piece.", "Hits from afar." };
        builder.troopPrices = new[] { 50, 80, 120 };
        builder.turretTypes = new[] { "Turret", "AATurret", "Turret Mk2", "AATurret Mk2" };
        builder.turretInfo = new[] { "Shoots ground bugs.", "Shoots flying bugs.", "Shoots harder.", "Shoots flying bugs harder." };
        builder.turretPrices = new[] { 100, 150, 200, 250 };
        builder.wallTypes = new[] { "Straight Wall", "Corner Wall", "Straight Wall Mk2", "Corner Wall Mk2" };
        builder.wallInfo = new[] { "A straight wall.", "A corner wall.", "A stronger straight wall.", "A stronger corner wall." };
        builder.wallPrices = new[] { 40, 60, 90, 120 };

        // A 5 x 5 grid, 10 units a piece; child 0 of each is its slot marker.
        for (int x = -20; x <= 20; x += 10)
        {
            // Centres run -20 to 20 in steps of 10, so the 25 pieces, 10 wide each, cover -25 to
            // 25 on both axes.
            for (int z = -20; z <= 20; z += 10)
            {
                GameObject piece = Make("Grid Piece", null, x, 0, z);
                piece.AddComponent<GridPiece>();
                // The collider matches the 10 x 10 piece, so a downward ray anywhere on the square
                // hits it.
                piece.AddComponent<BoxCollider>().size = new Vector3(10, 1, 10);
                piece.AddComponent<MeshRenderer>();
                // The slot is the piece's first child, so it is the child 0 that GridPiece
                // expects. Anything parented later makes childCount above 1, which marks the piece
                // taken.
                Make("Slot", piece.transform, 0, 0.6f, 0).AddComponent<MeshRenderer>().enabled = false;
            }
        }

        // One clip is shared by all four wall prefabs.
        AudioClip wallHit = Clip("Wall Hit");
        // Each Mk2 wall has twice the health of its base type: 300 becomes 600, and 400 becomes
        // 800.
        builder.wallBois = new[]
        {
            Wall("Straight Wall", Walls.WallType.Straight, 300, wallHit),
            Wall("Corner Wall", Walls.WallType.Corner, 400, wallHit),
            Wall("Straight Wall Mk2", Walls.WallType.Straight, 600, wallHit),
            Wall("Corner Wall Mk2", Walls.WallType.Corner, 800, wallHit)
        };
        builder.troopBois = new[]
        {
            Troop("Rifleman", Allies.TroopType.Rifleman),
            Troop("Vanguard", Allies.TroopType.Vanguard),
            Troop("Sniper", Allies.TroopType.Sniper)
        };
        // Built from turretTypes, so turret i is the prefab for turretTypes[i].
        builder.turrets = builder.turretTypes.Select(Turret).ToList();
        builder.ghost = Host.Prefab(new GameObject("Ghost"));

        // One inactive player per troop type, in troop order; spawner.pC below keeps the same
        // order.
        GameObject[] players = { Player("Rifleman Player"), Player("Vanguard Player"), Player("Sniper Player") };
        builder.players = players;
        builder.nESW = new[] { Marker("North", 0, 40), Marker("East", 40, 0), Marker("South", 0, -40), Marker("West", -40, 0) };
        // Each spawn faces the centre: North at z 30 with yaw 180 looks toward -z. The Van spawns
        // sit 5 units to the side of the Rifle ones.
        builder.playRifleSpawns = new[] { Spawn("Rifle North", 0, 30, 180), Spawn("Rifle East", 30, 0, 270), Spawn("Rifle South", 0, -30, 0), Spawn("Rifle West", -30, 0, 90) };
        builder.playVanSpawns = new[] { Spawn("Van North", 5, 30, 180), Spawn("Van East", 30, 5, 270), Spawn("Van South", 5, -30, 0), Spawn("Van West", -30, 5, 90) };
        GameObject dropShip = Make("DropShip", null, 0, 10, 0);
        dropShip.AddComponent<Animator>();
        // The drop ship is kept inactive with an Animator until a script turns it on.
        dropShip.SetActive(false);
        builder.dropShip = new[] { dropShip };

        // The wave spawner, off until the intro ends.
        GameObject spawnerObject = new GameObject("Spawner");
        Spawner spawner = spawnerObject.AddComponent<Spawner>();
        spawnerObject.SetActive(false);
        string[] styles = { "Bar", "Bug", "Background", "WaveOver", "ForeGround", "Label2", "Kills", "FlyingBug", "GroundBug", "GoldBar", "Losses", "Rifleman", "Vanguard", "Turret", "StraightWall", "CornerWall", "GoldBack", "Continue" };
        // One empty style per name, so a lookup of any of these names in this skin finds a style.
        spawner.skin = new GUISkin { customStyles = styles.Select(s => new GUIStyle { name = s }).ToArray() };
        // Each side has three points spread along the edge: North gives x -10, 0 and 10 at z 45,
        // and East gives z -10, 0 and 10 at x 45.
        spawner.north = Side("North", 0, 45, 10, 0);
        spawner.east = Side("East", 45, 0, 0, 10);
        spawner.south = Side("South", 0, -45, 10, 0);
        spawner.West = Side("West", -45, 0, 0, 10);
        // Two ground kinds (20 and 40 health), one flying (15) and a boss (200).
        spawner.bug = new[] { Enemy("Ground Bug", 20, false), Enemy("Armoured Bug", 40, false) };
        spawner.flyingBug = Enemy("Flying Bug", 15, true);
        spawner.bossBug = Enemy("Boss Bug", 200, false);
        spawner.mainCam = cam;
        spawner.pC = players.Select(p => p.GetComponent<PlayerController>()).ToArray();
        builder.spawn = spawner;

        new GameObject("Combat Music").AddComponent<AudioSource>();
        GameObject music = new GameObject("Music");
        // DDOL keeps the music object when another scene loads.
        music.AddComponent<DDOL>();
        music.AddComponent<AudioSource>();
        GameObject manager = new GameObject("Game Manager");
        manager.AddComponent<SaveLoad>();
        manager.AddComponent<Ads>();
        manager.AddComponent<Highscores>();
        new GameObject("Fade").AddComponent<Fade>();
        new GameObject("Turret Panel").AddComponent<TurretPanel>();

        // The shield over the landing pad; its bar shows on layer 0 and hides on 13.
        GameObject shield = Make("Shield", null, 0, 0, 35);
        Bruh bruh = shield.AddComponent<Bruh>();
        bruh.maxHealth = 500;
        bruh.health = 500;
        // The shield's bar hangs 2 units above it, hidden on layer 13 like every bar.
        HealthBar(bruh, shield.transform);
        GameObject landPad = Make("LandPad", null, 0, 0, 35);
        // The landing pad's collider is off, so raycasts pass it until a script enables it.
        landPad.AddComponent<BoxCollider>().enabled = false;
    }

    static GameObject Make(string name, Transform parent, float x, float y, float z)
    {
        GameObject g = new GameObject(name);
        // The parent is set before the local position, so x, y and z are relative to the parent,
        // or world coordinates when the parent is null.
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    static AudioClip Clip(string name)
    {
        // The clip has only a name; the sound it makes shows as that name.
        return new AudioClip { name = name };
    }

    // A rotation point whose child 0 holds a child 0, the two being the health bar, hidden.
    static void HealthBar(Entity entity, Transform parent)
    {
        GameObject rotation = Make("Rotation Point", parent, 0, 2, 0);
        GameObject bar = Make("Health Bar", rotation.transform, 0, 0, 0);
        GameObject fill = Make("Health Fill", bar.transform, 0, 0, 0);
        bar.layer = 13;
        fill.layer = 13;
        entity.rotationPoint = rotation.transform;
        // healthBar[0] is the bar and [1] its fill; find prints the x scale of [0].
        entity.healthBar = new[] { bar.transform, fill.transform };
    }

    static GameObject Wall(string name, Walls.WallType type, float health, AudioClip hit)
    {
        GameObject g = Host.Prefab(new GameObject(name));
        Walls wall = g.AddComponent<Walls>();
        wall.maxHealth = health;
        wall.wallType = type;
        wall.boi = hit;
        g.AddComponent<AudioSource>();
        g.AddComponent<BoxCollider>().size = new Vector3(2, 4, 2);
        // Troop points sit 3 up at x -3 and 3, z -3, with slot indexes 0 and 1; a corner wall adds
        // index 2 at (-3, 0).
        wall.troopPoints = new[] { Point("Troop Point", g.transform, -3, -3, 0), Point("Troop Point", g.transform, 3, -3, 1) };
        if (type == Walls.WallType.Corner)
        {
            wall.troopPoints = wall.troopPoints.Append(Point("Troop Point", g.transform, -3, 0, 2)).ToArray();
        }
        // Turret points mirror the troop points at z 3; the special turret point sits at (0, 3)
        // with index 0.
        wall.turretPoints = new[] { Point("Turret Point", g.transform, -3, 3, 0), Point("Turret Point", g.transform, 3, 3, 1) };
        wall.specialTurret = Point("Special Turret", g.transform, 0, 3, 0);
        HealthBar(wall, g.transform);
        return g;
    }

    // A point on a wall; its child 0 is a hidden marker that can be tapped once shown.
    static Transform Point(string name, Transform wall, float x, float z, int index)
    {
        GameObject point = Make(name, wall, x, 3, z);
        GameObject marker = Make("Marker", point.transform, 0, 0, 0);
        marker.AddComponent<MeshRenderer>().enabled = false;
        MeshCollider collider = marker.AddComponent<MeshCollider>();
        // Renderer and collider start off, so the marker can be neither seen nor hit until turned
        // on.
        collider.enabled = false;
        collider.size = new Vector3(2, 1, 2);
        marker.AddComponent<Slots>().slotPoint = index;
        return point.transform;
    }

    static GameObject Troop(string name, Allies.TroopType type)
    {
        GameObject g = Host.Prefab(new GameObject(name));
        Allies troop = g.AddComponent<Allies>();
        troop.troopType = type;
        troop.maxHealth = 20;
        troop.health = 20;
        // The troop walks at 10 units a second when sent somewhere.
        g.AddComponent<NavMeshAgent>().speed = 10;
        return g;
    }

    static GameObject Turret(string name)
    {
        GameObject g = Host.Prefab(new GameObject(name));
        // The Turrets component sits on the Gun child 1 unit up, not on the prefab's root.
        Make("Gun", g.transform, 0, 1, 0).AddComponent<Turrets>();
        return g;
    }

    static GameObject Enemy(string name, float health, bool flying)
    {
        GameObject g = Host.Prefab(new GameObject(name));
        // The Enemy tag is set on the prefab, so every copy made from it carries it.
        g.tag = "Enemy";
        Bug bug = g.AddComponent<Bug>();
        bug.maxHealth = health;
        bug.health = health;
        bug.flying = flying;
        g.AddComponent<LookAtPlayer>();
        // A hidden marker 3 units above the enemy.
        Make("Target Marker", g.transform, 0, 3, 0).SetActive(false);
        return g;
    }

    static GameObject Player(string name)
    {
        GameObject g = new GameObject(name);
        g.AddComponent<PlayerController>();
        g.SetActive(false);
        return g;
    }

    static GameObject Marker(string name, float x, float z)
    {
        GameObject g = Make(name + " Marker", null, x, 0, z);
        g.SetActive(false);
        return g;
    }

    static Transform Spawn(string name, float x, float z, float yaw)
    {
        Transform t = Make(name + " Spawn", null, x, 0, z).transform;
        t.rotation = Quaternion.Euler(0, yaw, 0);
        return t;
    }

    static Transform[] Side(string name, float x, float z, float dx, float dz)
    {
        // Range(-1, 3) gives -1, 0 and 1: three points centred on (x, z), spaced by (dx, dz).
        return Enumerable.Range(-1, 3).Select(i => Make(name + " Spawn Point", null, x + i * dx, 0, z + i * dz).transform).ToArray();
    }
}
