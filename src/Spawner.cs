/*
 * Runs enemy waves from one or two sides of the map. When enabled, a delayed call builds the
 * spawn-point lookup and starts a self-restarting spawn coroutine for each side. The spawn steps
 * spawn enemies under a population cap, reveal the last stragglers, and end the wave. After a 4 s
 * delay, the summary screen appears. OnGUI draws a remaining-enemy bar during the wave and a
 * kills, losses and earnings summary afterwards. Continue picks new sides and runs ChangeWave,
 * which pays out, scales the next wave, fades to the main camera's buy phase and deactivates this
 * object. Re-enabling it runs OnEnable, which schedules the next wave.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Advertisements;
using System.Collections.Generic;

public class Spawner : MonoBehaviour
{
    public GUISkin skin;
    /// <summary>
    /// Indexed by direction: 0 north, 1 east, 2 south, 3 West, in the order the delayed call adds
    /// them.
    /// </summary>
    public List<Transform[]> listOfPoints;
    /// <summary>
    /// Both index listOfPoints; direction2 only spawns from wave 6 on.
    /// </summary>
    public int direction;
    public int direction2;
    /// <summary>
    /// enemiesSpawned counts regular spawns from both sides against enemiesInWave; boss bugs are
    /// not counted. enemiesInWave grows by 1.5 and is rounded each wave: 20, 30, 45, 68.
    /// </summary>
    public int enemiesSpawned = 0;
    public float enemiesInWave = 20f;
    public int currentWave = 1;
    /// <summary>
    /// Paid with the bonus at each wave's end, then scaled by 1.2 and rounded: 200, 240, 288, 346.
    /// </summary>
    public int moneyPerWave = 200;
    public Transform[] north;
    public Transform[] east;
    public Transform[] south;
    public Transform[] West;
    public GameObject[] bug;
    public GameObject flyingBug;
    public GameObject bossBug;
    /// <summary>
    /// Shared by both spawn chains, so the boss spawn happens at most once per wave; ChangeWave
    /// resets it.
    /// </summary>
    bool bossBugSpawned;
    public GameObject mainCam;

    public bool waveBeaten = false;

    public PlayerController[] pC;

    /// <summary>
    /// Caps flying bugs at 10 per wave. hitLimit pauses spawning once 60 enemies exist, until fewer
    /// than 40 remain. lastOnes keeps the straggler reveal to once per wave; ChangeWave resets
    /// flyingSpawned and lastOnes.
    /// </summary>
    public int flyingSpawned = 0;
    public bool hitLimit = false;
    public bool lastOnes = false;

    float bugBarMaxLength;
    float bugBarLength;


    void Start()
    {
        // Integer division comes before the float store, so a 1920-pixel-wide screen gives 640.
        bugBarMaxLength = Screen.width / 3;
        // OnEnable has already scheduled this on the first enable; it is scheduled once, so one
        // spawn chain starts for the side.
        CancelInvoke("DoTheShit");
        Invoke("DoTheShit", 5f);
        skin.label.fontSize = Screen.height / 15;
        skin.customStyles[15].fontSize = Screen.height / 15;
    }

	void OnEnable()
	{
        Invoke("DoTheShit", 5f);
	}

    /// <summary>
    /// Rebuilds the lookup and starts one spawn chain per active side. Both chains share
    /// enemiesSpawned, so a second side does not double the wave size.
    /// </summary>
    void DoTheShit()
    {
        listOfPoints = new List<Transform[]>();
        listOfPoints.Add(north);
        listOfPoints.Add(east);
        listOfPoints.Add(south);
        listOfPoints.Add(West);

        StartCoroutine(SpawnThingsInWave(direction));
        if (currentWave > 5)
        {
            StartCoroutine(SpawnThingsInWave(direction2));
        }
    }

    Touch touch;
    Vector2 scrollPos;
    /// <summary>
    /// Only the first touch counts. Drags feed the scrollPos that the summary's scroll view reads.
    /// </summary>
    void Update()
    {
        if (Input.touchCount > 0)
        {
            touch = Input.touches[0];

            if (touch.phase == TouchPhase.Moved)
            {
                scrollPos.y += touch.deltaPosition.y;
            }
        }
    }

    void OnGUI()
    {
        GUI.skin = skin;
        GUI.depth = -100000;
        skin.button.fontSize = Screen.height / 24;
        if (!waveBeaten)
        {
            // Shrinks with kills. For example, with a max of 640, 20 enemies and 5 kills, the bar
            // is 640 × 15/20 = 480 pixels, centred on the screen.
            bugBarLength = bugBarMaxLength * ((enemiesInWave - (Stats.flyingKills + Stats.meleeKills))/ enemiesInWave);
            GUI.Box(new Rect(Screen.width / 2 - bugBarLength / 2, Screen.height / 50, bugBarLength, Screen.height / 20), string.Empty, "Bar");
            // The negated width mirrors the right icon's rect, so this one extends leftward from
            // the bar's left end.
            GUI.Box(new Rect(Screen.width / 2 - bugBarLength / 2, Screen.height / 50 - Screen.height / 80, -Screen.height / 12, Screen.height / 12), string.Empty, "Bug");
            GUI.Box(new Rect(Screen.width / 2 + bugBarLength / 2, Screen.height / 50 - Screen.height / 80, Screen.height / 12, Screen.height / 12), string.Empty, "Bug");
            GUI.Label(new Rect(Screen.width / 2 - Screen.width / 12, Screen.height / 50 + Screen.height / 20, Screen.width / 6, Screen.height / 20), "Wave: " + currentWave);
        }

        else if (waveBeaten)
        {
            skin.label.fontSize = Screen.height / 15;
            skin.verticalScrollbar.fixedWidth = Screen.width / 30;
            skin.customStyles[5].fontSize = Screen.height / 15;
            skin.customStyles[5].contentOffset = new Vector2(Screen.width / 14, 0);
            // Every rect is a fixed fraction of the screen size, so the summary layout scales with
            // resolution.
            GUI.Box(new Rect(Screen.width / 3.230284f, Screen.height / 31.736841f, Screen.width / 2.540943f, Screen.height / 1.0578947f), string.Empty, "Background");
            GUI.Box(new Rect(Screen.width / 2.9854228f, Screen.height / 15.868421f, Screen.width / 2.9340975f, Screen.height / 8.492958f), string.Empty, "WaveOver");
            GUI.Box(new Rect(Screen.width / 3.0295858f, Screen.height / 5.2434783f, Screen.width / 2.860335f, Screen.height / 1.6122993f), string.Empty, "ForeGround");
            GUILayout.BeginArea(new Rect(Screen.width / 2.9854228f, Screen.height / 5.1101694f, Screen.width / 2.9340975f, Screen.height / 1.6430517f));
            scrollPos = GUILayout.BeginScrollView(scrollPos);
			GUILayout.Space(Screen.height / 40);
            GUILayout.Box("Wave: " + currentWave, "Label2", GUILayout.Height(Screen.width / 6 / 4.5625f));
            GUILayout.Space(Screen.height / 40);
            GUILayout.Box(string.Empty, "Kills", GUILayout.Width(Screen.width / 6), GUILayout.Height(Screen.width / 6 / 4.5625f));
            GUILayout.Space(Screen.height / 40);
            if (Stats.flyingKills > 0)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Box(string.Empty, "FlyingBug", GUILayout.Width(Screen.height / 6), GUILayout.Height(Screen.height / 6));
                GUILayout.Label("x" + Stats.flyingKills, GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8));
                // The gold figure shown equals the kill count; the loss rows below show twice
                // their count with a minus.
                GUILayout.Box("+" + Stats.flyingKills, "GoldBar", GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8));
                GUILayout.EndHorizontal();
            }
            if (Stats.meleeKills > 0)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Box(string.Empty, "GroundBug", GUILayout.Width(Screen.height / 6), GUILayout.Height(Screen.height / 6));
                GUILayout.Label("x" + Stats.meleeKills, GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8));
                GUILayout.Box("+" + Stats.meleeKills, "GoldBar", GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8));
                GUILayout.EndHorizontal();
            }
            GUILayout.Space(Screen.height / 40);
            GUILayout.Box(string.Empty, "Losses", GUILayout.Width(Screen.width / 4), GUILayout.Height(Screen.width / 4/ 6.53125f));
            GUILayout.Space(Screen.height / 40);
            if (Stats.riflemanLosses > 0)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Box(string.Empty, "Rifleman", GUILayout.Width(Screen.height / 6), GUILayout.Height(Screen.height / 6));
                GUILayout.Label("x" + Stats.riflemanLosses, GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8));
                GUILayout.Box("-" + Stats.riflemanLosses * 2, "GoldBar", GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8));
                GUILayout.EndHorizontal();
            }
            if (Stats.vanguardLosses > 0)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Box(string.Empty, "Vanguard", GUILayout.Width(Screen.height / 6), GUILayout.Height(Screen.height / 6));
                GUILayout.Label("x" + Stats.vanguardLosses, GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8));
                GUILayout.Box("-" + Stats.vanguardLosses * 2, "GoldBar", GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8));
                GUILayout.EndHorizontal();
            }
            if (Stats.turretLosses > 0)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Box(string.Empty, "Turret", GUILayout.Width(Screen.height / 6), GUILayout.Height(Screen.height / 6));
                GUILayout.Label("x" + Stats.turretLosses, GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8));
                GUILayout.Box("-" + Stats.turretLosses * 2, "GoldBar", GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8));
                GUILayout.EndHorizontal();
            }
            if (Stats.straightWallLosses > 0)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Box(string.Empty, "StraightWall", GUILayout.Width(Screen.height / 6), GUILayout.Height(Screen.height / 6));
                GUILayout.Label("x" + Stats.straightWallLosses, GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8));
                GUILayout.Box("-" + Stats.straightWallLosses * 2, "GoldBar", GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8));
                GUILayout.EndHorizontal();
            }
            if (Stats.cornerWallLosses > 0)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Box(string.Empty, "CornerWall", GUILayout.Width(Screen.height / 6), GUILayout.Height(Screen.height / 6));
                GUILayout.Label("x" + Stats.cornerWallLosses, GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8));
                GUILayout.Box("-" + Stats.cornerWallLosses * 2, "GoldBar", GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8));
                GUILayout.EndHorizontal();
            }
            GUILayout.EndScrollView();
            GUILayout.EndArea();
            GUI.Box(new Rect(Screen.width / 3.0567164f, Screen.height / 1.2157258f, Screen.width / 4.302521f, Screen.height / 7.632911f), string.Empty, "GoldBack");
            GUI.Box(new Rect(Screen.width / 2.9854228f, Screen.height / 1.2035928f, Screen.width / 12.190476f, Screen.height / 8.73913f), string.Empty, "GoldBar");
			skin.label.fontSize = Screen.height / 25;
            // Shows the base payout and the bonus as separate numbers; ChangeWave adds their sum
            // to Money.
            GUI.Label(new Rect(Screen.width / 2.3981264f, Screen.height / 1.1485714f, Screen.width / 7.529412f, Screen.height / 17.22857f), moneyPerWave.ToString() + " + " + Stats.bonusDosh);
            // Hides the summary at once and starts both coroutines in the same frame. SetDirection
            // assigns direction before its first yield, so it is set before the next wave begins.
            if (GUI.Button(new Rect(Screen.width / 1.6623377f, Screen.height / 1.2181818f, Screen.height / 7.5375f, Screen.height / 7.5375f), string.Empty, "Continue"))
            {
                waveBeaten = false;
                StartCoroutine(SetDirection());
                StartCoroutine(ChangeWave());
            }
        }
    }
    IEnumerator SetDirection()
    {
        // The int overload excludes the max, so 0 to 3 occur: north, east, south and West.
        direction = Random.Range(0, 4);
        direction2 = Random.Range(0, 4);
        if (direction2 == direction)
        {
            // Rerolls one value per frame until the two sides differ; with four choices this ends
            // quickly.
            while (direction2 == direction)
            {
                direction2 = Random.Range(0, 4);

                yield return null;
            }
        }
    }
    /// <summary>
    /// Does one step per call: spawn, reveal the stragglers, or finish. Then it waits 0.1 to 0.5 s
    /// and starts a fresh copy of itself for the same side. Each side's chain keeps going until
    /// StopAllCoroutines.
    /// </summary>
    IEnumerator SpawnThingsInWave(int dir)
    {
        if (enemiesSpawned < enemiesInWave)
        {
            // Wave 5 gets one boss. Waves 10 and 15 get two at the same point, and waves 11 to 14
            // get one. The bosses come from the first step of either side.
            if (currentWave % 5 == 0 || currentWave >= 10)
            {
                if (!bossBugSpawned)
                {
                    int ka = Random.Range(0, listOfPoints[dir].Length);
                    Instantiate(bossBug, listOfPoints[dir][ka].position, listOfPoints[dir][ka].rotation);
                    if (currentWave >= 10 && currentWave % 5 == 0)
                    {
                        Instantiate(bossBug, listOfPoints[dir][ka].position, listOfPoints[dir][ka].rotation);
                    }
                    bossBugSpawned = true;
                }
            }
            // Spawns only below 60 enemies and while not paused. Reaching 60 after a spawn sets
            // the pause.
            if (GameObject.FindGameObjectsWithTag("Enemy").Length < 60 && !hitLimit)
            {
                // k ranges from 0 to 99, and k <= 25 covers 26 values, so each step has about a
                // 26% flying chance while fewer than 10 have spawned. The else-if is the exact
                // complement, so every step here spawns one enemy.
                int k = Random.Range(0, 100);
                int l = Random.Range(0, listOfPoints[dir].Length);
                if (flyingSpawned < 10 && k <= 25)
                {
                    Instantiate(flyingBug, listOfPoints[dir][l].position, listOfPoints[dir][l].rotation);
                    flyingSpawned++;
                }
                else if (k > 25 || flyingSpawned >= 10)
                {
                    // Up to wave 10 any ground prefab may appear; after that only bug[1], which
                    // needs bug to hold at least two entries.
                    if (currentWave <= 10)
                    {
                        Instantiate(bug[Random.Range(0, bug.Length)], listOfPoints[dir][l].position, listOfPoints[dir][l].rotation);
                    }

                    else if (currentWave > 10)
                    {
                        Instantiate(bug[1], listOfPoints[dir][l].position, listOfPoints[dir][l].rotation);
                    }

                }
                enemiesSpawned++;
                if (GameObject.FindGameObjectsWithTag("Enemy").Length >= 60)
                {
                    hitLimit = true;
                }
            }
            // Checked on every step, so a paused side resumes once fewer than 40 enemies remain.
            if (GameObject.FindGameObjectsWithTag("Enemy").Length < 40)
            {
                hitLimit = false;
            }
        }
        else if (!lastOnes && GameObject.FindGameObjectsWithTag("Enemy").Length < 10)
        {
            // Runs once per wave, after every regular enemy is spawned and fewer than 10 remain.
            // It sets Looking on every LookAtPlayer and activates its first child.
            LookAtPlayer[] l = FindObjectsOfType<LookAtPlayer>();
            foreach (LookAtPlayer l2 in l)
            {
                l2.Looking = true;
                l2.transform.GetChild(0).gameObject.SetActive(true);
            }
            lastOnes = true;
        }
        else if (GameObject.FindGameObjectsWithTag("Enemy").Length == 0 && enemiesSpawned >= enemiesInWave)
        {
            // Reached on a later step than the reveal, once the wave is fully spawned and no
            // enemies remain. StopAllCoroutines ends the other side's chain too; this one stops at
            // its next yield, so the restart below never runs. The Invoke is not a coroutine and
            // still fires after 4 s.
            Invoke("BeatenBoi", 4f);
            Stats.MathItUp();
            StopAllCoroutines();
        }
        yield return new WaitForSeconds(Random.Range(0.1f, 0.5f));
        StartCoroutine(SpawnThingsInWave(dir));
    }
    void BeatenBoi()
    {
        // Each summary opens scrolled to the top.
        scrollPos = Vector2.zero;
        waveBeaten = true;
    }
    IEnumerator ChangeWave()
    {
        // Records the wave just beaten under the stored player name, before the increment.
        FindObjectOfType<Highscores>().AddNewHighScore(PlayerPrefs.GetString("Name"), currentWave);
        currentWave++;
        enemiesSpawned = 0;
        Money.ChangeMoney(moneyPerWave + Stats.bonusDosh);
        // Cleared now: from the Continue press the bar shows again, counting the next wave from no
        // kills.
        Stats.Clear();
        enemiesInWave = Mathf.RoundToInt(enemiesInWave * 1.5f);
        moneyPerWave = Mathf.RoundToInt(moneyPerWave * 1.2f);
        // The fade-out runs on this object, which stays active through the 0.5 s wait.
        StartCoroutine(Fade.FadeScreen(1f, 0.5f));
        StartCoroutine(Fade.FadeAudio(0f, 0.5f));
        yield return new WaitForSeconds(0.5f);
        GameObject.Find("Combat Music").GetComponent<AudioSource>().enabled = false;
        foreach (PlayerController p in pC)
        {
            TurretPanel[] TPS = FindObjectsOfType<TurretPanel>();
            foreach (TurretPanel tp in TPS)
            {
                if (tp.pC != null)
                {
                    tp.ChangeBack();
                }
            }
        }
        foreach (PlayerController p in pC)
        {
            p.gameObject.SetActive(false);
        }
        mainCam.SetActive(true);
        mainCam.GetComponent<AudioListener>().enabled = true;
        mainCam.GetComponent<Builder>().buyPhase = true;
        mainCam.GetComponent<Builder>().buildPhase = false;
        // The fade-in runs on the Builder because deactivating this object below stops every
        // coroutine started on it.
        mainCam.GetComponent<Builder>().StartCoroutine(Fade.FadeScreen(0f, 0.5f));
        mainCam.GetComponent<Builder>().StartCoroutine(Fade.FadeAudio(1f, 0.5f));
        flyingSpawned = 0;
        bossBugSpawned = false;
        lastOnes = false;
        // Deactivating ends this coroutine. The next wave starts only when the object is enabled
        // again and OnEnable schedules the spawn.
        gameObject.SetActive(false);
    }
}
