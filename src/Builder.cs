/*
 * Runs the screens between waves. In the buy phase, items are bought into per-type stock counts.
 * In the build phase, that stock is placed onto grid pieces and walls, and placed items can be
 * sold, repaired, rotated or undone. In the choice phase, the player class is picked before play
 * starts. OnGUI draws every phase and flips the phase and tool bools; Update reads those bools to
 * turn mouse input into camera drags and raycast placements. Each placement or sale goes through
 * AddNewItem, which moves money, pushes a PreviousMove onto lastMove for Undo and saves; waiting
 * troops stay paired by index with a ghost and a destination until Activ sends them out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

/// <summary>
/// Uses GetComponent for Camera, AudioSource, AudioListener and Zoomer on its own object, so those
/// components must sit on the same object as this script. The screen-space rects and raycasts
/// assume that camera is the one showing the build board.
/// </summary>
public class Builder : MonoBehaviour
{
    //UI Skins
	public GUISkin shopSkin;
	/// <summary>
	/// shopSkin draws the buy screen, the inventory lists, the money display and the rotate
	/// buttons, and buildSkin draws the build and choice frames. OnGUI swaps GUI.skin between them
	/// several times per call. It also writes shopSkin's font sizes and scrollbar widths on every
	/// pass, so changes made to those in the inspector are overwritten.
	/// </summary>
	public GUISkin buildSkin;

    //Arrays that are accessed when pressing the respective buttons
    [Header("\t\tTroops")]
	public string[] troopTypes;
	/// <summary>
	/// troopTypes, troopInfo, troopPrices, troopAmounts and troopBois are parallel arrays: index i
	/// in each refers to the same troop. Each type string is also used as a GUI style name, and
	/// with "Active" appended as the style for the selected item. Troop index 1 is placed on grid
	/// pieces by PlaceVanguard instead of on wall slots.
	/// </summary>
	public string[] troopInfo;
    /// <summary>
    /// Price per unit, compared with Money.money and subtracted once for each buy in the shop
    /// pop-up.
    /// </summary>
    public int[] troopPrices;

    [Header("\t\tTurrets")]
    public string[] turretTypes;
    /// <summary>
    /// Same parallel layout as the troop arrays, with the turrets list as prefabs. Turret indices 1
    /// and 3 go on a wall's single specialTurret mount and take no entry in tPTaken. Every other
    /// index takes one turretPoints slot and marks it in tPTaken.
    /// </summary>
    public string[] turretInfo;
    public int[] turretPrices;

    [Header("\t\tWalls")]
    public string[] wallTypes;
    /// <summary>
    /// Wall index i pairs with wallBois[i] as its prefab. MakeWall puts one of these on a free grid
    /// piece and then opens the rotate controls for it.
    /// </summary>
    public string[] wallInfo;
    public int[] wallPrices;

    //Where the cover/allies/turrets the player has available will be held in terms of a whole number for clearer communication
    public int[] troopAmounts;
    /// <summary>
    /// Stock counts for the matching type arrays. Start creates them with one zero entry per type.
    /// Buying adds one, each placement takes one, and undoing a placement gives one back, so a
    /// count of 0 hides the item's row in both inventory lists.
    /// </summary>
    public int[] turretAmounts;
    public int[] wallAmounts;

    //Integers for the selection of specific ally/turret
    int currentTroop;
    /// <summary>
    /// Index of the item currently being placed, into the matching type and prefab arrays. The
    /// value is kept after its placing mode is turned off, and the next press of an item button
    /// overwrites it.
    /// </summary>
    public int currentTurret;
    int currentWall;

    //Bools to control showing phases of gameplay
    [Header("\t\tBools")]
    public bool buyPhase;
    /// <summary>
    /// OnGUI's buttons move between these phases: Forward goes from buy to build, Back goes from
    /// build to buy, the build play button goes to choice, and the choice play button starts
    /// ActivateBoi, which clears the buy and build flags. Update acts only while buildPhase is set
    /// and buyPhase is not.
    /// </summary>
    public bool buildPhase;
    public bool choicePhase;

    //Bools to control placing phases of building
    bool placingTroops;
    /// <summary>
    /// Each button that turns on one of these tools first clears the other placing flags and
    /// sellingWalls. Update tests the tools in a fixed order: troops or turrets, then walls, then
    /// selling, then rotating, then repairing.
    /// </summary>
    bool placingTurrets;
    bool placingWalls;

    //Transform of removed walls that are being repositioned (walls added to list on placement)
    Transform wallToRotate;
    /// <summary>
    /// While rotatingWalls is set, OnGUI draws the rotate and accept buttons around wallToRotate,
    /// Update starts no new rotation, and the inventory item buttons ignore presses.
    /// </summary>
    bool rotatingWalls;
    public bool sellingWalls;
    /// <summary>
    /// repairing makes Update charge for and start Repair on clicked damaged walls. The Repair
    /// button pair toggles it, and both Shop buttons clear it.
    /// </summary>
    public bool repairing;

    //List of allies that are instantiated
    public List<GameObject> troops;

    //List of ghosts that are instantiated
    List<Transform> troopPositions;
    /// <summary>
    /// troops, troopPositions and ghosts are appended together in InstaSpecific and Insta, and
    /// entries are removed from all three together in Undo. Index i therefore refers to the same
    /// placement in each list, and Activ relies on this to send troops[i] to troopPositions[i] and
    /// destroy ghosts[i].
    /// </summary>
    List<GameObject> ghosts;

    //List of GridPieces in the scene
    public List<GridPiece> gridPieces;

    //Array of specific and utility prefabs for instantiating
    [Header("\t\tPrefabs")]
    public GameObject[] troopBois;
    /// <summary>
    /// Turret prefabs by turret index. The placing code reaches each prefab's Turrets component
    /// with GetComponentInChildren, so that component may sit below the prefab root.
    /// </summary>
    public List<GameObject> turrets;
    public GameObject[] wallBois;
    /// <summary>
    /// Marker prefab left at a troop's slot while the troop itself is inactive. Activ destroys
    /// every ghost when the troops are sent out.
    /// </summary>
    public GameObject ghost;

    //Objects for moving around and showing which phase in the cutscene is at
    [Header("\t\tOther")]
    public GameObject[] dropShip;
    /// <summary>
    /// One scroll position shared by the buy screen's inventory list and the build screen's
    /// inventory list, so both open at the same scroll offset.
    /// </summary>
    Vector2 scrollPosition;
    /// <summary>
    /// popUpBox shows the item pop-up and makes the shop buttons, Back and Forward ignore presses.
    /// popUpItem is the item index within the category picked by wallTroopTurret, and it indexes
    /// that category's info, type and price arrays.
    /// </summary>
    bool popUpBox;
    int popUpItem;

    /// <summary>
    /// Indexed by playerSelection. OnEnable places entries 0 and 2 at the rifle spawn and entry 1
    /// at playVanSpawns, and ActivatePlayer turns on only the selected entry.
    /// </summary>
    public GameObject[] players;
    /// <summary>
    /// Set to 0, 1 or 2 by the three class buttons in the choice phase, and read by ActivateBoi and
    /// DeactivateShip when play starts.
    /// </summary>
    public int playerSelection;

    //The spawn, lol
    public Spawner spawn;

    //Tells whether or not moving
    bool moving;

    //Camera movement determining variable
    Vector3 dragOrigin;
    /// <summary>
    /// dragOrigin is the world point under the pointer at the moment of the press. difference is
    /// the pointer's current world offset from the camera, recomputed on each frame of a drag.
    /// </summary>
    Vector3 difference;

    //List of previous moves for allowing undoing functionality
    public List<PreviousMove> lastMove;

    /// <summary>
    /// Indexed by spawn.direction and spawn.direction2. OnEnable shows those entries, and both play
    /// buttons hide every entry.
    /// </summary>
    public GameObject[] nESW;

    /// <summary>
    /// Walls in the middle of a Repair run. OnGUI draws an animated icon over each one; Repair adds
    /// the wall when it starts and removes it when it ends.
    /// </summary>
    List<Transform> wallsToRepair;

    /// <summary>
    /// Index into span1234, stepped by ChangeSpan. It stays between 0 and 4, which is the valid
    /// range for the five style names.
    /// </summary>
    int spanNum;

    /// <summary>
    /// buttonPress plays for UI presses. buy and reject play for a purchase that does or does not
    /// pass the money check. place plays after each placement.
    /// </summary>
    public AudioClip buttonPress;
    public AudioClip buy;
    public AudioClip reject;
    public AudioClip place;

    /// <summary>
    /// Indexed by spawn.direction in OnEnable. Each entry gives a player's starting position and
    /// yaw.
    /// </summary>
    public Transform[] playRifleSpawns;
    public Transform[] playVanSpawns;

    /// <summary>
    /// Handle of the running ChangeSpan coroutine, so a new Repair can stop it and start it again
    /// from the first frame.
    /// </summary>
    Coroutine coBoi;

    //Which shop category the pop up shows (walls, troops, turrets)
    bool[] wallTroopTurret = new bool[3];

    /// <summary>
    /// Cleared during drags and after tool toggles, and set again by Clicko after a short Invoke
    /// delay. While it is false, Update ignores clicks on the scene.
    /// </summary>
    bool canClick = true;
    /// <summary>
    /// Set by MakeWall for each new wall. While it is set and that wall is still the newest move,
    /// OnGUI offers Refuse (an undo) beside Accept.
    /// </summary>
    bool firstRotate = true;

    /// <summary>
    /// Style names for the repair icon frames. With five entries, ChangeSpan steps through indices
    /// 0 to 4, so the frames play up and then back down.
    /// </summary>
    string[] span1234 = new string[] {"Span1", "Span2", "Span3", "Span2", "Span1"};

    // Use this for initialization
    void Start ()
	{
		// The stock arrays take their sizes from the type arrays, so the inspector type lists
		// decide how many items exist. Every count starts at 0 when Start runs.
		troopAmounts = new int[troopTypes.Length];
		turretAmounts = new int[turretTypes.Length];
		wallAmounts = new int[wallTypes.Length];

        wallsToRepair = new List<Transform>();
        troopPositions = new List<Transform>();
        troops = new List<GameObject>();
        ghosts = new List<GameObject>();
        gridPieces = new List<GridPiece>();

        // The screen opens in the buy phase, and Update does nothing until Forward switches to
        // building.
        buyPhase = true;

        // Collects the GridPiece objects present at start. FindObjectsOfType returns only active
        // objects, and the Contains check keeps each piece in the list once, so later loops over
        // gridPieces visit each piece a single time.
        foreach (GridPiece gP in FindObjectsOfType<GridPiece>())
        {
            if (!gridPieces.Contains(gP))
            {
                gridPieces.Add(gP);
            }
        }

        // Writes the name of every loaded AudioClip to the console; the loop changes no state.
        foreach (AudioClip clip in FindObjectsOfType<AudioClip>())
        {
            Debug.Log(clip.name);
        }
    }

    /// <summary>
    /// Unity calls this every time the object is enabled. It readies the scene for the next build:
    /// it shows the board and the spawn-direction markers, moves the players to their spawns,
    /// saves, and restarts the music.
    /// </summary>
    private void OnEnable()
    {
        // From wave 2 on, each enable asks the scene's Ads component to show an ad before the
        // board is set up.
        if (spawn.currentWave >= 2)
        {
            Debug.Log("ShowAd");
            FindObjectOfType<Ads>().ShowAd();
        }

        // Turns each grid piece's own renderer back on; the choice-phase play button hides these
        // renderers when play starts.
        foreach (GridPiece gP1 in gridPieces)
        {
            gP1.GetComponent<MeshRenderer>().enabled = true;
        }

        // Shows the nESW entry for the first spawn direction, and after wave 5 the entry for the
        // second direction as well. Both play buttons hide all the entries.
        nESW[spawn.direction].SetActive(true);

        if (spawn.currentWave > 5)
        {
            nESW[spawn.direction2].SetActive(true);
        }

        // Moves all three player objects to the spawn for spawn.direction and copies that spawn's
        // yaw into each PlayerController.xAngle. Whichever player is chosen later therefore starts
        // facing the same way as its spawn point.
        players[0].transform.position = playRifleSpawns[spawn.direction].position;
        players[1].transform.position = playVanSpawns[spawn.direction].position;
        players[2].transform.position = playRifleSpawns[spawn.direction].position;

        players[0].GetComponent<PlayerController>().xAngle = playRifleSpawns[spawn.direction].rotation.eulerAngles.y;
        players[1].GetComponent<PlayerController>().xAngle = playVanSpawns[spawn.direction].rotation.eulerAngles.y;
        players[2].GetComponent<PlayerController>().xAngle = playRifleSpawns[spawn.direction].rotation.eulerAngles.y;

        // Saves, then resumes the DDOL music from DDOL.time, the playback position that
        // ActivatePlayer stored when the last wave began.
        FindObjectOfType<SaveLoad>().Save("/playerInfo.dat");
        FindObjectOfType<DDOL>().GetComponent<AudioSource>().time = DDOL.time;
        FindObjectOfType<DDOL>().GetComponent<AudioSource>().enabled = true;
    }

    // Update is called once per frame
    void Update ()
	{
        //If in the build phase
		if(!buyPhase && buildPhase)
		{
            //If the cursor is not in certain areas for preventing actions for the build phase
			if (Input.mousePosition.x > Screen.width / 10.810526f && !GetComponent<Zoomer>().zooming)
			{
                //Setting a drag origin
				if (Input.GetMouseButtonDown(0))
				{
					// ScreenToWorldPoint on this camera gives the world point under the pointer.
					// The drag below moves the camera so that this point stays under the cursor.
					dragOrigin = GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
				}
                //If mouse is pressed check to see if the mouse has been moved from the drag origin, if so, then invoke a delayed move function
				if (Input.GetMouseButton(0))
				{
                    // Any move away from the press point queues DoShit, and it is queued again on
                    // every held frame that differs. The 0.1 s delay, together with CancelInvoke
                    // on release, means a click released before the delay never counts as a drag.
                    if (GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition) != dragOrigin)
                    {
                        Invoke("DoShit", 0.1f);
                    }
				}
                //If the mouse is down and the cam has been moved enough, then move to the new position
				if (Input.GetMouseButton(0) && moving)
				{
					// The new camera x is dragOrigin.x minus the pointer's offset from the camera,
					// so the grabbed point stays under the pointer while that offset is unchanged;
					// z works the same way and y is kept. Example: an origin x of 10 with the
					// pointer 4 units right of the camera gives a camera x of 6; an origin x of 90
					// with an offset of -5 gives 95, which the clamp below holds at 80.
					difference = GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition) - transform.position;
					float xRange = dragOrigin.x - difference.x;
					float zRange = dragOrigin.z - difference.z;

					xRange = Mathf.Clamp(xRange, -80, 80);
					zRange = Mathf.Clamp(zRange, -80, 80);

					transform.position = new Vector3(xRange, transform.position.y, zRange);
                    //Disable clicking to stop stuff when trying to move camera
					canClick = false;
				}
                //On mouse up, if was dragging/moving around remove clicking capabilities for a short time, then invoke a delayed function
				if(Input.GetMouseButtonUp(0))
				{
					// Release cancels every queued DoShit, so a press that never turned on moving
					// leaves clicks alone.
					CancelInvoke("DoShit");

					// After a real drag, clicks stay blocked for 0.1 s, so the release that ends
					// the drag cannot place or sell anything on the same frame. While a wall is
					// being rotated Clicko is not queued here; the Accept button queues it.
					if(moving && !rotatingWalls)
					{
						canClick = false;
						Invoke("Clicko", 0.1f);
					}

					moving = false;

				}
            //If the Zoomer script is zooming, then the drag origin is reset
			}else if(GetComponent<Zoomer>().zooming)
			{
				dragOrigin = Vector3.zero;
			}
            
            //If the mouse is not over the item list
			if (Input.mousePosition.x < Screen.width - Screen.width / 6.1005917f)
			{
                //If the mouse is above the bottom bar and the camera is not moving
				if (Input.mousePosition.y > Screen.height / 5.64486f && !moving)
				{
                    //If the mouse is not over the useless bit that isnt a big square
					if (Input.mousePosition.y < Screen.height - Screen.height / 8.753623f)
					{
                        //Clicking shenanigans
                        if (Input.mousePosition.x > Screen.width / 10.810526f && canClick)
						{
                            //If placing a troop or a turret, check to see if the actual object being clicked on is a wall, if it is, then place the respective item
							if(placingTroops || placingTurrets)
							{
								// Placement happens only on mouse release, using the first
								// collider hit along the pointer ray at any distance.
								RaycastHit hit;
								if(Input.GetMouseButtonUp(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
								{   
                                    //If the mouse is hitting a slot for troops and placing a troop, instantiate it where that slot is (not vanguard)
									if(hit.collider.GetComponent<Slots>() && placingTroops && !placingTurrets)
									{
										// A clicked slot marker gives an exact slot index.
										// InstaSpecific then checks that the slot is free and that
										// stock remains.
										InstaSpecific(hit.collider.GetComponentInParent<Walls>(), hit.collider.GetComponent<Slots>(), currentTroop);
                                    //If the mouse is hitting a slot for turret and placing a turret, instantiate it where that slot is
									}else if(hit.collider.GetComponent<Slots>() && !placingTroops && placingTurrets)
									{
										InstaSpecific(hit.collider.GetComponentInParent<Walls>(), hit.collider.GetComponent<Slots>(), currentTurret);
                                    //If the mouse is hitting a wall and placing troops but not using a vanguard, or placing turrets, instantiate on the first open slot
									}else if(hit.collider.GetComponentInParent<Walls>())
									{
										// Clicking the wall body itself uses Insta to pick the
										// first free slot. Troop index 1 is left out here because
										// it is placed on grid pieces instead.
										if(placingTroops && currentTroop != 1)
										{
											Insta(hit.collider.GetComponentInParent<Walls>(), currentTroop);
										}
										else if (placingTurrets)
										{
											Insta(hit.collider.GetComponentInParent<Walls>(), currentTurret);
										}
									}else if(hit.collider.GetComponentInChildren<Walls>())
                                    {
										// The hit object has a wall below it, such as a grid piece
										// holding a placed wall, and is handled like a direct hit
										// on that wall.
										if(placingTroops && currentTroop != 1)
										{
											Insta(hit.collider.GetComponentInChildren<Walls>(), currentTroop);
										}
										else if (placingTurrets)
										{
											Insta(hit.collider.GetComponentInChildren<Walls>(), currentTurret);
										}
									}else if(hit.collider.GetComponent<GridPiece>() && currentTroop == 1)
                                    { 
                                        //If the mouse is hitting a grid piece and placing vanguards, try place a vanguard
										if(hit.collider.GetComponent<GridPiece>() && !hit.collider.GetComponent<GridPiece>().taken && placingTroops)
										{
											// A grid piece is reached only when the hit has no
											// Walls above or below it. It takes troop index 1 only
											// if the piece is not taken.
											PlaceVanguard(hit.collider.GetComponent<GridPiece>());
										}
									}
								}
                            //If placing a wall, check to see if the player clicked a grid piece, then place the wall
							}else if(placingWalls)
							{
								// Walls are placed on release onto the grid piece that was hit.
								// MakeWall checks that the piece is free and that stock remains.
								RaycastHit hit;
								if(Input.GetMouseButtonUp(0) && Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
								{
									if(hit.collider.GetComponent<GridPiece>())
									{
										MakeWall(hit.collider.GetComponent<GridPiece>(), currentWall);
									}
								}
                            //If the player is trying to sell a wall, check to see if they clicked a grid piece (Either by itself or a child of it)
							}else if (sellingWalls)
							{
								if (Input.GetMouseButtonUp(0))
								{
									RaycastHit hit;
									// canClick is tested here, so the 0.2 s block set by either
									// Shop button also covers clicks made in selling mode.
									if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity) && canClick)
									{
                                        // Child 1 of a grid piece is whatever was placed on it.
                                        // With fewer than two children there is nothing to sell,
                                        // and the click only leads to the save below.
                                        if (hit.collider.GetComponent<GridPiece>() && hit.transform.childCount > 1)
                                        {
                                            if (hit.collider.transform.GetChild(1).GetComponent<Walls>())
                                            {
                                                // Items are refunded one at a time from the top
                                                // down: a troop first (hidden too, while it waits for
                                                // the drop ship), then a turret, and only a bare wall
                                                // last. The refunds are 10, 20 and 15, and 40 for a
                                                // non-wall object.
                                                if (hit.collider.GetComponentsInChildren<Allies>(true).Length == 0 && hit.collider.GetComponentsInChildren<Turrets>().Length == 0)
                                                {
                                                    // AddNewItem records a Removed move with the grid
                                                    // piece as the transform Undo re-parents to, adds
                                                    // the refund to the money, then detaches and hides
                                                    // the wall.
                                                    AddNewItem(hit.transform.GetChild(1).gameObject, hit.transform, PreviousMove.MoveType.Removed, 0, 15);
                                                }
                                                else if (hit.collider.GetComponentsInChildren<Allies>(true).Length > 0)
                                                {
                                                    // The troop's slot is freed before the troop is
                                                    // detached, so the slot becomes free again. Undo
                                                    // takes it again.
                                                    hit.collider.GetComponentInChildren<Walls>().pointsTaken[hit.collider.GetComponentsInChildren<Allies>(true)[0].wallSlot] = false;
                                                    // The true argument includes inactive troops, and
                                                    // [0] is the first troop found, so one troop leaves
                                                    // per click. previousPoint is the wall transform, so
                                                    // Undo can find the Walls component and take the
                                                    // slot again.
                                                    AddNewItem(hit.collider.GetComponentsInChildren<Allies>(true)[0].gameObject, hit.collider.GetComponentInChildren<Walls>().transform, PreviousMove.MoveType.Removed, 0, 10);
                                                }
                                                else if (hit.collider.GetComponentsInChildren<Allies>(true).Length == 0 && hit.collider.GetComponentsInChildren<Turrets>().Length > 0)
                                                {
                                                    // A turret on the special mount took no turret slot.
                                                    if (hit.collider.GetComponentsInChildren<Turrets>()[0].turretPoint != hit.collider.GetComponentInChildren<Walls>().specialTurret)
                                                    {
                                                        hit.collider.GetComponentInChildren<Walls>().tPTaken[hit.collider.GetComponentsInChildren<Turrets>()[0].wallSlot] = false;
                                                    }
                                                    // The Turrets component's parent is the object that
                                                    // gets detached and hidden. The wall transform is
                                                    // kept as Undo's re-parent point.
                                                    AddNewItem(hit.collider.GetComponentsInChildren<Turrets>()[0].transform.parent.gameObject, hit.collider.GetComponentInChildren<Walls>().transform, PreviousMove.MoveType.Removed, 0, 20);
                                                }
                                            }
                                            else
                                            {
                                                // Objects that are not walls leave whole in a single
                                                // click, with the grid piece as Undo's re-parent
                                                // point.
                                                AddNewItem(hit.transform.GetChild(1).gameObject, hit.transform, PreviousMove.MoveType.Removed, 0, 40);
                                            }
                                        }
									    else if (hit.collider.GetComponentInParent<GridPiece>() && hit.collider.GetComponentInParent<GridPiece>().transform.childCount > 1)
									    {
                                            // Mirror of the branch above for a click that lands on
                                            // something under a grid piece, such as a wall's own
                                            // collider. The piece is found with
                                            // GetComponentInParent, and every step matches the
                                            // direct case.
                                            if (hit.collider.GetComponentInParent<GridPiece>().transform.GetChild(1).GetComponent<Walls>())
                                            {
                                                if (hit.collider.GetComponentInParent<GridPiece>().GetComponentsInChildren<Allies>(true).Length == 0 && hit.collider.GetComponentInParent<GridPiece>().GetComponentsInChildren<Turrets>().Length == 0)
                                                {
                                                    AddNewItem(hit.collider.GetComponentInParent<GridPiece>().transform.GetChild(1).gameObject, hit.collider.GetComponentInParent<GridPiece>().transform, PreviousMove.MoveType.Removed, 0, 15);
                                                }
                                                else if (hit.collider.GetComponentInParent<GridPiece>().GetComponentsInChildren<Allies>(true).Length > 0)
                                                {
                                                    hit.collider.GetComponentInParent<GridPiece>().GetComponentInChildren<Walls>().pointsTaken[hit.collider.GetComponentInParent<GridPiece>().GetComponentsInChildren<Allies>(true)[0].wallSlot] = false;
                                                    AddNewItem(hit.collider.GetComponentInParent<GridPiece>().GetComponentsInChildren<Allies>(true)[0].gameObject, hit.collider.GetComponentInParent<GridPiece>().GetComponentInChildren<Walls>().transform, PreviousMove.MoveType.Removed, 0, 10);
                                                }
                                                else if (hit.collider.GetComponentInParent<GridPiece>().GetComponentsInChildren<Allies>(true).Length == 0 && hit.collider.GetComponentInParent<GridPiece>().GetComponentsInChildren<Turrets>().Length > 0)
                                                {
                                                    if (hit.collider.GetComponentInParent<GridPiece>().GetComponentsInChildren<Turrets>()[0].turretPoint != hit.collider.GetComponentInParent<GridPiece>().GetComponentInChildren<Walls>().specialTurret)
                                                    {
                                                        hit.collider.GetComponentInParent<GridPiece>().GetComponentInChildren<Walls>().tPTaken[hit.collider.GetComponentInParent<GridPiece>().GetComponentsInChildren<Turrets>()[0].wallSlot] = false;
                                                    }
                                                    AddNewItem(hit.collider.GetComponentInParent<GridPiece>().GetComponentsInChildren<Turrets>()[0].transform.parent.gameObject, hit.collider.GetComponentInParent<GridPiece>().GetComponentInChildren<Walls>().transform, PreviousMove.MoveType.Removed, 0, 20);
                                                }
                                            }
                                            else
                                            {
                                                AddNewItem(hit.collider.GetComponentInParent<GridPiece>().transform.GetChild(1).gameObject, hit.collider.GetComponentInParent<GridPiece>().transform, PreviousMove.MoveType.Removed, 0, 40);
                                            }
                                        }
                                    }
                                    // Saves after every release in selling mode, whether or not
                                    // anything was sold; AddNewItem has already saved after a
                                    // sale.
                                    FindObjectOfType<SaveLoad>().Save("/playerInfo.dat");
								}
							}else if(Input.GetMouseButtonUp(0) && !rotatingWalls && canClick && !repairing)
                                //Check to see if the player is clicking on a grid piece and is not placing anything, (tries to rotate a wall), if they hit a grid piece, then start rotating the wall

                            {
                                // With no tool on, a release on a grid piece, or on anything under
                                // one, opens the rotate controls for child 1, the object placed on
                                // that piece.
                                RaycastHit hit;
                                if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
                                {
                                    if (hit.collider.GetComponent<GridPiece>() && hit.transform.childCount > 1)
                                    {
                                        rotatingWalls = true;
                                        // Child 1 of the grid piece is the placed wall, as in
                                        // selling.
                                        wallToRotate = hit.transform.GetChild(1);
                                        // canClick is cleared so the release cannot start anything
                                        // else. The Accept button queues Clicko to set it again.
                                        canClick = false;
                                    }
                                    else
                                    {
                                        // The clicked collider sits under a grid piece, so child 1
                                        // is taken from the piece found above it.
                                        if (hit.collider.GetComponentInParent<GridPiece>()) {
                                            if (hit.collider.GetComponentInParent<GridPiece>().transform.childCount > 1)
                                            {
                                                rotatingWalls = true;
                                                wallToRotate = hit.collider.GetComponentInParent<GridPiece>().transform.GetChild(1);
                                                canClick = false;
                                            }      
                                        }
                                    }
                                }
                            }else
                            {
                                RaycastHit hit;
                                // In repair mode, the clicked wall is looked up on the hit
                                // collider, then on its parents, then on its children, and the
                                // first lookup that finds a damaged wall is used.
                                if (Input.GetMouseButtonUp(0) && !rotatingWalls && canClick && repairing)
                                {
                                    if(Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity))
                                    {
                                        if(hit.collider.GetComponent<Walls>() && hit.collider.GetComponent<Walls>().health < hit.collider.GetComponent<Walls>().maxHealth)
                                        {
                                            // The cost is the missing health divided by 100 and
                                            // rounded. For example, maxHealth 500 at health 200
                                            // gives 300 / 100 = 3 coins. The full cost is paid
                                            // here before the one-second Repair starts, and
                                            // nothing happens if there is not enough money.
                                            if (Money.money >= Mathf.RoundToInt((hit.collider.GetComponent<Walls>().maxHealth - hit.collider.GetComponent<Walls>().health) / 100))
                                            {
                                                Money.ChangeMoney(-Mathf.RoundToInt((hit.collider.GetComponent<Walls>().maxHealth - hit.collider.GetComponent<Walls>().health) / 100));
                                                StartCoroutine(Repair(hit.collider.GetComponent<Walls>()));
                                            }

                                        }else if(hit.collider.GetComponentInParent<Walls>() && hit.collider.GetComponentInParent<Walls>().health < hit.collider.GetComponentInParent<Walls>().maxHealth)
                                        {
                                            // Same affordability check and cost, for a wall found
                                            // on a parent of the hit collider.
                                            if (Money.money >= Mathf.RoundToInt((hit.collider.GetComponentInParent<Walls>().maxHealth - hit.collider.GetComponentInParent<Walls>().health) / 100))
                                            {
                                                Money.ChangeMoney(-Mathf.RoundToInt((hit.collider.GetComponentInParent<Walls>().maxHealth - hit.collider.GetComponentInParent<Walls>().health) / 100));
                                                StartCoroutine(Repair(hit.collider.GetComponentInParent<Walls>()));
                                            }

                                        }else if(hit.collider.GetComponentInChildren<Walls>() && hit.collider.GetComponentInChildren<Walls>().health < hit.collider.GetComponentInChildren<Walls>().maxHealth)
                                        {
                                            // Same check and cost, for a wall found below the hit
                                            // collider, such as one placed on a clicked grid
                                            // piece.
                                            if (Money.money >= Mathf.RoundToInt((hit.collider.GetComponentInChildren<Walls>().maxHealth - hit.collider.GetComponentInChildren<Walls>().health) / 100))
                                            {
                                                Money.ChangeMoney(-Mathf.RoundToInt((hit.collider.GetComponentInChildren<Walls>().maxHealth - hit.collider.GetComponentInChildren<Walls>().health) / 100));
                                                StartCoroutine(Repair(hit.collider.GetComponentInChildren<Walls>()));
                                            }

                                        }
                                    }
                                }
                            }
                        }
					}
				}
			}
		}
	}

    //Start the repair coroutine and add it to the list of walls to repair
    IEnumerator Repair(Walls wall)
    {
        // Adding the wall to the list first makes OnGUI draw its repair icon starting from this
        // frame.
        wallsToRepair.Add(wall.transform);
        // ChangeSpan is stopped and started again on every repair, so the icon animation begins
        // again at frame 0. Every listed wall shares the single spanNum it drives.
        if (coBoi == null)
        {
            coBoi = StartCoroutine(ChangeSpan());               
        }
        else
        {
            StopCoroutine(coBoi);
            coBoi = StartCoroutine(ChangeSpan());
        }
        // Health moves linearly from its starting value to max over one second of frame time. For
        // example, a wall starting at 200 of 500 reaches 350 after 0.5 s.
        float elapsedTime = 0.0f;
        float startVal = wall.health;
        while (elapsedTime < 1f)
        {
            wall.health = Mathf.Lerp(startVal, wall.maxHealth, (elapsedTime / 1));
            // health is assigned before TakeDamage(0) each frame, so that call sees the new value.
            wall.TakeDamage(0);
            elapsedTime += Time.deltaTime;

            yield return null;
        }
        // The last loop pass runs with an elapsed time below 1, so health is set to exactly
        // maxHealth here.
        wall.health = wall.maxHealth;
        wall.TakeDamage(0);
        // Removing the wall ends its icon. Remove takes out one matching entry.
        wallsToRepair.Remove(wall.transform);
    }

    //Just a gui animation coroutine
    IEnumerator ChangeSpan()
    {

        // spanNum steps from 0 to 4 at 0.1 s per step, then does so again, for about 0.8 s in all.
        // Each pass shows Span1, Span2, Span3, Span2, Span1, and the coroutine ends on index 4.
        spanNum = 0;
        while(spanNum < span1234.Length - 1)
        {
            yield return new WaitForSeconds(0.1f);
            spanNum++;
        }
        spanNum = 0;
        while (spanNum < span1234.Length - 1)
        {
            yield return new WaitForSeconds(0.1f);
            spanNum++;
        }
    }

    //Clears all list items
    void ClearActions()
	{
        // Drops the whole undo history. Both play buttons call this, so moves made before play
        // cannot be undone afterwards.
        lastMove.Clear();
	}

    //Adds a new object to the last move list and changes the money by the given value
	void AddNewItem(GameObject obj, Transform tran, PreviousMove.MoveType mT, int i, int val)
	{
        // Every placement and sale goes through here. i is the item index (obType) that Undo uses
        // to give stock back, and val is the money change: 0 for placements and the refund for
        // sales.
        PreviousMove newLast = new PreviousMove();
		newLast.previousObject = obj;
		newLast.previousPoint = tran;
		newLast.moveType = mT;
        newLast.obType = i;
        newLast.value = val;

        // Money changes immediately, and undoing a Removed move subtracts the same value again.
        Money.ChangeMoney(val);

		lastMove.Add(newLast);

		// A removed object is detached and hidden rather than destroyed, so Undo can turn it back
		// on and re-parent it to previousPoint. Being detached is also how Activ tells that a
		// waiting troop was sold.
		if(mT == PreviousMove.MoveType.Removed)
		{
			obj.transform.parent = null;
			obj.SetActive(false);
		}

        // Saves after every recorded move.
        FindObjectOfType<SaveLoad>().Save("/playerInfo.dat");
    }

    //Important function
	void Undo()
    {
        //Hide all placement slots
        foreach (Walls wall in FindObjectsOfType<Walls>())
        {
            // Every slot marker is hidden before anything is reversed, so no placement tool's
            // markers stay on screen after an undo; both callers also clear the tool flags.
            foreach (Transform slot in wall.troopPoints)
            {
                slot.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                slot.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
            }
        }

        foreach (GridPiece gP in gridPieces)
        {
            // Hides the childSlot renderer on every grid piece; these are the markers shown for
            // troop index 1.
            gP.childSlot.GetComponent<MeshRenderer>().enabled = false;
        }

        foreach (Walls wall in FindObjectsOfType<Walls>())
        {
            foreach (Transform slot in wall.turretPoints)
            {
                slot.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                slot.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
            }
            wall.specialTurret.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
            wall.specialTurret.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
        }

        //For undoing the specific milestones below
        if (lastMove.Count > 0)
		{
            //If the move was a removed wall
			if(lastMove[lastMove.Count - 1].moveType == PreviousMove.MoveType.Removed)
			{
				// Only the newest move, the last element of lastMove, is reversed. A sold item is
				// turned back on and put back under the transform it was sold from.
				lastMove[lastMove.Count - 1].previousObject.SetActive(true);
				lastMove[lastMove.Count - 1].previousObject.transform.parent = lastMove[lastMove.Count - 1].previousPoint;
                // A sold troop or turret was put back under its wall: it takes the slot the sale freed,
                // but one from the special mount took none.
                Walls soldFrom = lastMove[lastMove.Count - 1].previousPoint.GetComponent<Walls>();
                Turrets soldTurret = lastMove[lastMove.Count - 1].previousObject.GetComponentInChildren<Turrets>();
                if(soldFrom && lastMove[lastMove.Count - 1].previousObject.GetComponent<Allies>())
                {
                    soldFrom.pointsTaken[lastMove[lastMove.Count - 1].previousObject.GetComponent<Allies>().wallSlot] = true;
                }
                else if(soldFrom && soldTurret && soldTurret.turretPoint != soldFrom.specialTurret)
                {
                    soldFrom.tPTaken[soldTurret.wallSlot] = true;
                }
                // Takes the refund back by subtracting the stored value; for example, undoing a
                // sale that paid 20 removes 20.
                Money.ChangeMoney(-lastMove[lastMove.Count - 1].value);
				lastMove.RemoveAt(lastMove.Count - 1);
			}else if(lastMove[lastMove.Count - 1].moveType == PreviousMove.MoveType.Placed)
            { //If the move was a newly placed wall
				// A placed wall is destroyed and its stock count is restored using obType.
				Destroy(lastMove[lastMove.Count - 1].previousObject);
				wallAmounts[lastMove[lastMove.Count - 1].obType]++;
				lastMove.RemoveAt(lastMove.Count - 1);
			}else if(lastMove[lastMove.Count - 1].moveType == PreviousMove.MoveType.TroopPlaced)
            { //If the move was a placed troop
				// Finds the troop's index in troops. The same index is then used to remove the
				// matching entries from troopPositions and ghosts.
				int num = 0;

				for(int i = 0; i < troops.Count; i++)
				{
					if(troops[i] == lastMove[lastMove.Count - 1].previousObject)
					{
						num = i;
						break;
					}
				}

                //Get the wall the troop was placed on and free the troop's own slot
				Walls lastHit = lastMove[lastMove.Count - 1].previousPoint.GetComponentInParent<Walls>();
				lastHit.pointsTaken[troops[num].GetComponent<Allies>().wallSlot] = false;
                //Destroy the troop obj and ghost obj and remove from lists, so that Activ still
                //pairs each troop with its own destination
				Destroy(troops[num]);
				troops.RemoveAt(num);
				troopPositions.RemoveAt(num);
				Destroy(ghosts[num]);
				ghosts.RemoveAt(num);
                //Re-add the troop to the amounts
				troopAmounts[lastMove[lastMove.Count - 1].obType]++;
				lastMove.RemoveAt(lastMove.Count - 1);
			}else if(lastMove[lastMove.Count - 1].moveType == PreviousMove.MoveType.TurretPlaced)
            { //If a turret onto a wall was placed
				// The wall is found from the turret object's parents. previousPoint is the slot in
				// InstaSpecific but the slot's child in Insta, so it is not used here.
				Walls lastHit = lastMove[lastMove.Count - 1].previousObject.GetComponentInParent<Walls>();

				// Frees the turret's own slot; one on the special mount (1 and 3) took none.
				if(lastMove[lastMove.Count - 1].obType != 1 && lastMove[lastMove.Count - 1].obType != 3)
				{
					lastHit.tPTaken[lastMove[lastMove.Count - 1].previousObject.GetComponentInChildren<Turrets>().wallSlot] = false;
				}

				// The turret object is destroyed and one unit goes back to the stock at its
				// obType.
				Destroy(lastMove[lastMove.Count - 1].previousObject);
				turretAmounts[lastMove[lastMove.Count - 1].obType]++;
				lastMove.RemoveAt(lastMove.Count - 1);
			}else if(lastMove[lastMove.Count - 1].moveType == PreviousMove.MoveType.VanguardPlaced)
            { //If a vanguard was placed on a grid square
				// Destroys the placed object and returns one unit to troop stock index 1, the
				// index PlaceVanguard records.
				Destroy(lastMove[lastMove.Count - 1].previousObject);
				troopAmounts[1]++;
				lastMove.RemoveAt(lastMove.Count - 1);
			}
		}
        // Saves whether or not there was a move to undo.
        FindObjectOfType<SaveLoad>().Save("/playerInfo.dat");
    }

    //For setting moving to true on the camera
	void DoShit()
	{
		// Runs 0.1 s after a held pointer first moves off its press point, unless a release
		// cancelled it. From then on, Update moves the camera while the button stays down.
		moving = true;
	}

    /// <summary>
    /// Queued by Invoke after drags, tool toggles and Accept; it turns scene clicks back on.
    /// </summary>
    void Clicko()
    {
        canClick = true;
    }

    /// <summary>
    /// Unity may call OnGUI several times per frame, once per GUI event, and button results and the
    /// state changes they trigger happen during the event that reports the click. Sections are
    /// drawn in order (buy, then build, then choice), each only while its flag is set.
    /// </summary>
    private void OnGUI()
    {
        GUI.skin = shopSkin;

        if (buyPhase)
        {
            // Layout rects are fixed fractions of Screen.width and Screen.height, so the screens
            // scale with the resolution.
            GUI.Box(new Rect(0, 0, Screen.width, Screen.height), string.Empty, "SceneBackground");
            GUI.Box(new Rect(0, 0, Screen.width, Screen.height / 5.6f), string.Empty, "TopBar");

            // Shop menu holder
            GUI.Box(new Rect(Screen.width / 64, Screen.height / 36, Screen.width / 1.8953604f, Screen.height / 9.72973f), string.Empty, "MilAcBack");
            GUI.Box(new Rect(Screen.width / 36.923077f, Screen.height / 18.62069f, Screen.width / 1.9875777f, Screen.height / 15.428572f), string.Empty, "MilAcWords");
            GUI.Box(new Rect(Screen.width / 91.42857f, Screen.height / 6.206897f, Screen.width / 1.4600761f, Screen.height / 1.4266843f), string.Empty, "ShopBack");

            // Walls
            GUILayout.BeginArea(new Rect(Screen.width / 25.6f, Screen.height / 5.2941175f, Screen.width / 4.9740934f, Screen.height / 1.7061611f));
            GUILayout.Box(string.Empty, "Walls", GUILayout.Height(((Screen.width / 4.9740934f) / 3.4774776f)));
            GUILayout.Space(((Screen.height / 1.7061611f) / 21.1f));
            GUILayout.BeginHorizontal();
            // Each shop button opens the pop-up for one item: popUpItem picks the index and
            // wallTroopTurret picks the category, with exactly one of its flags set. The &&
            // !popUpBox test runs after the button is drawn, so the buttons still show under the
            // pop-up but do nothing.
            if (GUILayout.Button(string.Empty, "Straight Wall", GUILayout.Width(Screen.height / 6.1363635f), GUILayout.Height(Screen.height / 6.1363635f)) && !popUpBox)
            {
                popUpBox = true;
                popUpItem = 0;

                wallTroopTurret[0] = true;
                wallTroopTurret[1] = false;
                wallTroopTurret[2] = false;
                GetComponent<AudioSource>().PlayOneShot(buttonPress);
            }
            GUILayout.Space(((Screen.width / 4.9740934f) / 12.451612f));
            if (GUILayout.Button(string.Empty, "Corner Wall", GUILayout.Width(Screen.height / 6.1363635f), GUILayout.Height(Screen.height / 6.1363635f)) && !popUpBox)
            {
                popUpBox = true;
                popUpItem = 1;

                wallTroopTurret[0] = true;
                wallTroopTurret[1] = false;
                wallTroopTurret[2] = false;
                GetComponent<AudioSource>().PlayOneShot(buttonPress);
            }
            GUILayout.EndHorizontal();


            GUILayout.Space(((Screen.width / 4.9740934f) / 12.451612f));

            GUILayout.BeginHorizontal();
            if (GUILayout.Button(string.Empty, "Straight Wall Mk2", GUILayout.Width(Screen.height / 6.1363635f), GUILayout.Height(Screen.height / 6.1363635f)) && !popUpBox)
            {
                popUpBox = true;
                popUpItem = 2;

                wallTroopTurret[0] = true;
                wallTroopTurret[1] = false;
                wallTroopTurret[2] = false;
                GetComponent<AudioSource>().PlayOneShot(buttonPress);
            }
            GUILayout.Space(((Screen.width / 4.9740934f) / 12.451612f));
            if (GUILayout.Button(string.Empty, "Corner Wall Mk2", GUILayout.Width(Screen.height / 6.1363635f), GUILayout.Height(Screen.height / 6.1363635f)) && !popUpBox)
            {
                popUpBox = true;
                popUpItem = 3;

                wallTroopTurret[0] = true;
                wallTroopTurret[1] = false;
                wallTroopTurret[2] = false;
                GetComponent<AudioSource>().PlayOneShot(buttonPress);
            }
            GUILayout.EndHorizontal();
            GUILayout.EndArea();

            // Troops
            GUILayout.BeginArea(new Rect(Screen.width / 3.9344263f, Screen.height / 5.2941175f, Screen.width / 4.9740934f, Screen.height / 1.7061611f));
            GUILayout.Box(string.Empty, "Soldiers", GUILayout.Height(((Screen.width / 4.9740934f) / 3.4774776f)));
            GUILayout.Space(((Screen.height / 1.7061611f) / 21.1f));
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(string.Empty, "Rifleman", GUILayout.Width(Screen.height / 6.1363635f), GUILayout.Height(Screen.height / 6.1363635f)) && !popUpBox)
            {
                popUpBox = true;
                popUpItem = 0;

                wallTroopTurret[0] = false;
                wallTroopTurret[1] = true;
                wallTroopTurret[2] = false;
                GetComponent<AudioSource>().PlayOneShot(buttonPress);
            }
            GUILayout.Space(((Screen.width / 4.9740934f) / 12.451612f));
            if (GUILayout.Button(string.Empty, "Vanguard", GUILayout.Width(Screen.height / 6.1363635f), GUILayout.Height(Screen.height / 6.1363635f)) && !popUpBox)
            {
                popUpBox = true;
                popUpItem = 1;

                wallTroopTurret[0] = false;
                wallTroopTurret[1] = true;
                wallTroopTurret[2] = false;
                GetComponent<AudioSource>().PlayOneShot(buttonPress);
            }
            GUILayout.EndHorizontal();
            GUILayout.Space(((Screen.width / 4.9740934f) / 12.451612f));
            // With the pop-up open, this third row is left out of the layout, and only the first
            // two troop rows are drawn.
            if (!popUpBox)
            {
                GUILayout.BeginHorizontal();
                if (GUILayout.Button(string.Empty, "Sniper", GUILayout.Width(Screen.height / 6.1363635f), GUILayout.Height(Screen.height / 6.1363635f)) && !popUpBox)
                {
                    popUpBox = true;
                    popUpItem = 2;

                    wallTroopTurret[0] = false;
                    wallTroopTurret[1] = true;
                    wallTroopTurret[2] = false;
                    GetComponent<AudioSource>().PlayOneShot(buttonPress);
                }
                GUILayout.EndHorizontal();
            }

            GUILayout.EndArea();

            // Turrets
            GUILayout.BeginArea(new Rect(Screen.width / 2.1333334f, Screen.height / 5.2941175f, Screen.width / 4.9740934f, Screen.height / 1.7061611f));
            GUILayout.Box(string.Empty, "Turrets", GUILayout.Height(((Screen.width / 4.9740934f) / 3.4774776f)));
            GUILayout.Space(((Screen.height / 1.7061611f) / 21.1f));
            GUILayout.BeginHorizontal();
            if (GUILayout.Button(string.Empty, "Turret", GUILayout.Width(Screen.height / 6.1363635f), GUILayout.Height(Screen.height / 6.1363635f)) && !popUpBox)
            {
                popUpBox = true;
                popUpItem = 0;

                wallTroopTurret[0] = false;
                wallTroopTurret[1] = false;
                wallTroopTurret[2] = true;
                GetComponent<AudioSource>().PlayOneShot(buttonPress);
            }
            GUILayout.Space(((Screen.width / 4.9740934f) / 12.451612f));
            if (GUILayout.Button(string.Empty, "AATurret", GUILayout.Width(Screen.height / 6.1363635f), GUILayout.Height(Screen.height / 6.1363635f)) && !popUpBox)
            {
                popUpBox = true;
                popUpItem = 1;

                wallTroopTurret[0] = false;
                wallTroopTurret[1] = false;
                wallTroopTurret[2] = true;
                GetComponent<AudioSource>().PlayOneShot(buttonPress);
            }
            GUILayout.EndHorizontal();
            GUILayout.Space(((Screen.width / 4.9740934f) / 12.451612f));
            if (!popUpBox)
            {
                GUILayout.BeginHorizontal();
                if (GUILayout.Button(string.Empty, "Turret Mk2", GUILayout.Width(Screen.height / 6.1363635f), GUILayout.Height(Screen.height / 6.1363635f)) && !popUpBox)
                {
                    popUpBox = true;
                    popUpItem = 2;

                    wallTroopTurret[0] = false;
                    wallTroopTurret[1] = false;
                    wallTroopTurret[2] = true;
                    GetComponent<AudioSource>().PlayOneShot(buttonPress);
                }
                GUILayout.Space(((Screen.width / 4.9740934f) / 12.451612f));
                if (GUILayout.Button(string.Empty, "AATurret Mk2", GUILayout.Width(Screen.height / 6.1363635f), GUILayout.Height(Screen.height / 6.1363635f)) && !popUpBox)
                {
                    popUpBox = true;
                    popUpItem = 3;

                    wallTroopTurret[0] = false;
                    wallTroopTurret[1] = false;
                    wallTroopTurret[2] = true;
                    GetComponent<AudioSource>().PlayOneShot(buttonPress);
                }
                GUILayout.EndHorizontal();
            }
            GUILayout.EndArea();

            // Inventory
            GUI.Box(new Rect(Screen.width / 1.4201183f, Screen.height / 36, Screen.width / 3.5100548f, Screen.height / 9.72973f), string.Empty, "InvBack");
            GUI.Box(new Rect(Screen.width / 1.3892909f, Screen.height / 18.947369f, Screen.width / 3.878788f, Screen.height / 17.704918f), string.Empty, "InvWords");
            GUI.Box(new Rect(Screen.width / 1.4138439f, Screen.height / 6.206897f, Screen.width / 3.5489833f, Screen.height / 1.192053f), string.Empty, "InvBackground");

            GUILayout.BeginArea(new Rect(Screen.width / 1.3655761f, Screen.height / 5.2941175f, Screen.width / 4.042105f, Screen.height / 1.5f));
            // Scrollbar widths and label font size are set on shopSkin itself on each pass, so
            // they follow the current screen size.
            shopSkin.verticalScrollbar.fixedWidth = Screen.width / 30.47619f;
            shopSkin.verticalScrollbarThumb.fixedWidth = Screen.width / 30.47619f;
            scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(Screen.width / 4.042105f));
            //For showing the little boxes with the items and amounts next to them
            shopSkin.label.fontSize = Screen.height / 14;
            // Only items with stock get a row. The type string is used as the icon style, and the
            // count is shown as "x" followed by the number.
            for (int i = 0; i < wallTypes.Length; i++)
            {
                if (wallAmounts[i] > 0)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Box(string.Empty, string.Empty + wallTypes[i], GUILayout.Width(Screen.height / 6.1363635f), GUILayout.Height(Screen.height / 6.1363635f));
                    GUILayout.Label("x" + wallAmounts[i], GUILayout.Width(Screen.height / 6.1363635f), GUILayout.Height(Screen.height / 6.1363635f));
                    GUILayout.EndHorizontal();
                }
            }

            for (int i = 0; i < troopTypes.Length; i++)
            {
                if (troopAmounts[i] > 0)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Box(string.Empty, string.Empty + troopTypes[i], GUILayout.Width(Screen.height / 6.1363635f), GUILayout.Height(Screen.height / 6.1363635f));
                    GUILayout.Label("x" + troopAmounts[i], GUILayout.Width(Screen.height / 6.1363635f), GUILayout.Height(Screen.height / 6.1363635f));
                    GUILayout.EndHorizontal();
                }
            }

            for (int i = 0; i < turretTypes.Length; i++)
            {
                if (turretAmounts[i] > 0)
                {
                    GUILayout.BeginHorizontal();
                    GUILayout.Box(string.Empty, string.Empty + turretTypes[i], GUILayout.Width(Screen.height / 6.1363635f), GUILayout.Height(Screen.height / 6.1363635f));
                    GUILayout.Label("x" + turretAmounts[i], GUILayout.Width(Screen.height / 6.1363635f), GUILayout.Height(Screen.height / 6.1363635f));
                    GUILayout.EndHorizontal();
                }
            }
            GUILayout.EndScrollView();
            GUILayout.EndArea();

            //Bottom bar stuff
            GUI.Box(new Rect(0, Screen.height / 1.2887828f, Screen.width, Screen.height / 4.46281f), string.Empty, "BottomBar");
            GUI.Box(new Rect(Screen.width / 2.0447285f, Screen.height / 1.1464968f, Screen.width / 4.987013f, Screen.height / 8.4375f), string.Empty, "MoneyBackground");
            GUI.Box(new Rect(Screen.width / 1.9631902f, Screen.height - Screen.height / 8.4375f, Screen.width / 12.715232f, Screen.height / 10), string.Empty, "Money");
            shopSkin.label.fontSize = Screen.height / 24;
            GUI.Label(new Rect(Screen.width / 1.6886543f, Screen.height / 1.1122555f, Screen.width / 11.098266f, (Screen.height / 12.857142f)), "x" + Money.money);

            //Back/Forward buttons
            if (GUI.Button(new Rect(Screen.width / 87.27273f, Screen.height / 1.248555f, Screen.height / 5.625f, Screen.height / 5.625f), string.Empty, "Back") && !popUpBox)
            {
                // Leaves for the Main Menu scene; this button, like Forward, ignores presses while
                // the pop-up is open.
                SceneManager.LoadScene("Main Menu");
                GetComponent<AudioSource>().PlayOneShot(buttonPress);
            }
            if (GUI.Button(new Rect(Screen.width / 1.1247803f, Screen.height / 1.248555f, Screen.height / 5.625f, Screen.height / 5.625f), string.Empty, "Forward") && !popUpBox)
            {
                // Forward starts the build phase, where the stock bought here is listed and
                // placed.
                buyPhase = false;
                buildPhase = true;
                GetComponent<AudioSource>().PlayOneShot(buttonPress);
            }

            //Shop pop up
            if (popUpBox)
            {

                shopSkin.box.fontSize = Screen.height / 18;

                if (wallTroopTurret[0])
                {
                    // The pop-up shows the item's info text, its icon style and a buy button
                    // anchored at the pop-up's lower right corner.
                    GUI.Box(new Rect(Screen.width / 4, Screen.height / 4, Screen.width / 2, Screen.height / 2), wallInfo[popUpItem]);
                    GUI.Box(new Rect(Screen.width / 5, Screen.height / 5, Screen.height / 4, Screen.height / 4), string.Empty, wallTypes[popUpItem]);

                    if (GUI.Button(new Rect(Screen.width / 4 + Screen.width / 2 - Screen.width/4.987013f, Screen.height / 4 + Screen.height / 2 - Screen.height/8.4375f, Screen.width/4.987013f, Screen.height/8.4375f), string.Empty, "MoneyBackground"))
                    {
                        // A purchase needs money at least equal to the price. For example, with 50
                        // money and a price of 50 it succeeds and leaves 0; with 49 it plays
                        // reject and changes nothing.
                        if (Money.money >= wallPrices[popUpItem])
                        {
                            wallAmounts[popUpItem]++;
                            Money.ChangeMoney(-wallPrices[popUpItem]);
                            GetComponent<AudioSource>().PlayOneShot(buy);
                        }
                        else
                        {
                            GetComponent<AudioSource>().PlayOneShot(reject);
                        }
                    }
                    GUI.Box(new Rect(Screen.width / 4 + Screen.width / 2 - Screen.width/5.5f, Screen.height / 4 + Screen.height / 2 - Screen.height/9.1f, Screen.width/12.715232f, Screen.height/10), string.Empty, "Money");
                    GUI.Label(new Rect((Screen.width / 4 + Screen.width / 2 - Screen.width/5.5f) + Screen.width/11, Screen.height / 4 + Screen.height / 2 - Screen.height / 10.5f, Screen.width / 11.098266f, (Screen.height / 12.857142f)), "x" + wallPrices[popUpItem]);
                }
                else if (wallTroopTurret[1])
                {
                    GUI.Box(new Rect(Screen.width / 4, Screen.height / 4, Screen.width / 2, Screen.height / 2), troopInfo[popUpItem]);
                    GUI.Box(new Rect(Screen.width / 5, Screen.height / 5, Screen.height / 4, Screen.height / 4), string.Empty, troopTypes[popUpItem]);

                    if (GUI.Button(new Rect(Screen.width / 4 + Screen.width / 2 - Screen.width / 4.987013f, Screen.height / 4 + Screen.height / 2 - Screen.height / 8.4375f, Screen.width / 4.987013f, Screen.height / 8.4375f), string.Empty, "MoneyBackground"))
                    {
                        if (Money.money >= troopPrices[popUpItem])
                        {
                            troopAmounts[popUpItem]++;
                            Money.ChangeMoney(-troopPrices[popUpItem]);
                            GetComponent<AudioSource>().PlayOneShot(buy);
                        }
                        else
                        {
                            GetComponent<AudioSource>().PlayOneShot(reject);
                        }
                    }
                    GUI.Box(new Rect(Screen.width / 4 + Screen.width / 2 - Screen.width / 5.5f, Screen.height / 4 + Screen.height / 2 - Screen.height / 9.1f, Screen.width / 12.715232f, Screen.height / 10), string.Empty, "Money");
                    GUI.Label(new Rect((Screen.width / 4 + Screen.width / 2 - Screen.width / 5.5f) + Screen.width / 11, Screen.height / 4 + Screen.height / 2 - Screen.height / 10.5f, Screen.width / 11.098266f, (Screen.height / 12.857142f)), "x" + troopPrices[popUpItem]);
                }
                else if (wallTroopTurret[2])
                {
                    GUI.Box(new Rect(Screen.width / 4, Screen.height / 4, Screen.width / 2, Screen.height / 2), turretInfo[popUpItem]);
                    GUI.Box(new Rect(Screen.width / 5, Screen.height / 5, Screen.height / 4, Screen.height / 4), string.Empty, turretTypes[popUpItem]);

                    if (GUI.Button(new Rect(Screen.width / 4 + Screen.width / 2 - Screen.width / 4.987013f, Screen.height / 4 + Screen.height / 2 - Screen.height / 8.4375f, Screen.width / 4.987013f, Screen.height / 8.4375f), string.Empty, "MoneyBackground"))
                    {
                        if (Money.money >= turretPrices[popUpItem])
                        {
                            turretAmounts[popUpItem]++;
                            Money.ChangeMoney(-turretPrices[popUpItem]);
                            GetComponent<AudioSource>().PlayOneShot(buy);
                        }
                        else
                        {
                            GetComponent<AudioSource>().PlayOneShot(reject);
                        }
                    }
                    GUI.Box(new Rect(Screen.width / 4 + Screen.width / 2 - Screen.width / 5.5f, Screen.height / 4 + Screen.height / 2 - Screen.height / 9.1f, Screen.width / 12.715232f, Screen.height / 10), string.Empty, "Money");
                    GUI.Label(new Rect((Screen.width / 4 + Screen.width / 2 - Screen.width / 5.5f) + Screen.width / 11, Screen.height / 4 + Screen.height / 2 - Screen.height / 10.5f, Screen.width / 11.098266f, (Screen.height / 12.857142f)), "x" + turretPrices[popUpItem]);
                }
                // Cancel closes the pop-up, which lets the shop buttons respond again.
                if (GUI.Button(new Rect(Screen.width / 4, Screen.height / 4 + Screen.height / 2 - Screen.width / 10, Screen.width / 10, Screen.width / 10), string.Empty, "Cancel"))
                {
                    popUpBox = false;
                    GetComponent<AudioSource>().PlayOneShot(buttonPress);
                }
            }
        }

        GUI.skin = buildSkin;
		//Buttons for navigating through the build phase and making things work, self explanatory, not exploring this part
		if(buildPhase)
        {

            //While walls are being repaired, show the repair symbol
            if(wallsToRepair.Count > 0)
            {
                // Draws an icon over each wall under repair. WorldToScreenPoint counts y from the
                // bottom of the screen while GUI counts it from the top, so y is flipped with
                // Screen.height minus y.
                foreach(Transform boi in wallsToRepair)
                {
                    Vector2 pos = new Vector2(GetComponent<Camera>().WorldToScreenPoint(boi.position).x, Screen.height - GetComponent<Camera>().WorldToScreenPoint(boi.position).y);
                    // span1234[spanNum] picks the frame style that ChangeSpan is stepping through.
                    GUI.Box(new Rect(pos.x - Screen.height / 12, pos.y - Screen.height / 36, Screen.height /8, Screen.height / 8), string.Empty, span1234[spanNum]);

                }
            }

            // Inventory box
            GUI.Box(new Rect(Screen.width / 1.3857527f, 0, Screen.width / 3.5923345f, Screen.height), string.Empty, "InvBack");
            GUI.Box(new Rect(Screen.width / 1.3637567f, Screen.height / 120.8f, Screen.width / 3.847015f, Screen.height / 10.981818f), string.Empty, "InvWords");
            GUI.skin = shopSkin;
            GUI.Box(new Rect(0, 0, Screen.width / 4.987013f, Screen.height / 8.4375f), string.Empty,"MoneyBackground");
            GUI.Box(new Rect(Screen.width / 70, Screen.height / 90, Screen.width / 12.715232f, Screen.height / 10), string.Empty, "Money");
            shopSkin.label.fontSize = Screen.height / 24;
            GUI.Label(new Rect(Screen.width / 10, Screen.height / 40, Screen.width / 11.098266f, (Screen.height / 12.857142f)), "x" + Money.money);

            GUILayout.BeginArea(new Rect(Screen.width / 1.1676104f, Screen.height / 7.1904764f, Screen.width / 7.2605634f, Screen.height / 1.1984127f));
            shopSkin.verticalScrollbar.fixedWidth = Screen.width / 30.47619f;
            shopSkin.verticalScrollbarThumb.fixedWidth = Screen.width / 30.47619f;
            // The same scrollPosition as the buy screen's list, so switching phase keeps the
            // scroll offset.
            scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(Screen.width / 4.042105f));

            //For showing all the items and amounts and implementing the functionality for placing items
            shopSkin.button.fontSize = Screen.height / 14;
            for (int i = 0; i < wallTypes.Length; i++)
            {
                if (wallAmounts[i] > 0)
                {
                    GUILayout.BeginHorizontal();
                    if(!placingWalls || currentWall != i)
                    {
                        if (GUILayout.Button(string.Empty, string.Empty + wallTypes[i], GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8)) || GUILayout.Button("x" + wallAmounts[i], GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8)))
                        {
                            if (!buyPhase && !rotatingWalls)
                            {
                                sellingWalls = false;
                                placingTroops = false;
                                placingTurrets = false;
                                // With no wall tool on, any wall's button turns the tool on for
                                // that wall. With wall 0 active, pressing wall 2 leaves placing on
                                // and only switches currentWall to 2.
                                if (currentWall == i || !placingWalls)
                                {
                                    placingWalls = !placingWalls;
                                }
                                currentWall = i;
                                GetComponent<AudioSource>().PlayOneShot(buttonPress);
                            }
                        }
                    }else if(placingWalls && currentWall == i)
                    {
                        // The active wall uses its "Active" style, and pressing it turns the wall
                        // tool off.
                        if(GUILayout.Button(string.Empty, string.Empty + wallTypes[i] + "Active", GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8)) || GUILayout.Button("x" + wallAmounts[i], GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8)))
                        {
                            if (!buyPhase && !rotatingWalls)
                            {
                                sellingWalls = false;
                                placingTroops = false;
                                placingTurrets = false;
                                if (currentWall == i)
                                {
                                    placingWalls = !placingWalls;
                                }
                                currentWall = i;
                                GetComponent<AudioSource>().PlayOneShot(buttonPress);
                            }
                        }
                    }
                    GUILayout.EndHorizontal();
                    GUILayout.Space(Screen.height / 40);
                }
            }

            for (int i = 0; i < troopTypes.Length; i++)
            {
                if (troopAmounts[i] > 0)
                {
                    GUILayout.BeginHorizontal();
                    if (!placingTroops || currentTroop != i)
                    {
                        if (GUILayout.Button(string.Empty, string.Empty + troopTypes[i], GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8)) || GUILayout.Button("x" + troopAmounts[i], GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8)))
                        {
                            if (!buyPhase && !rotatingWalls)
                            {
                                sellingWalls = false;
                                placingWalls = false;
                                placingTurrets = false;
                                currentTroop = i;
                                placingTroops = true;
                                // For any troop index except 1, the wall troop slots are shown and
                                // made clickable, while turret markers, special-mount markers and
                                // free grid-slot markers are hidden. Index 1 instead hides every
                                // wall marker and shows the markers on untaken grid pieces.
                                if (currentTroop != 1)
                                {
                                    foreach (GridPiece gP in gridPieces)
                                    {
                                        if (!gP.taken)
                                        {
                                            gP.childSlot.GetComponent<MeshRenderer>().enabled = false;
                                        }
                                    }
                                    foreach (Walls wall in FindObjectsOfType<Walls>())
                                    {
                                        foreach (Transform slot1 in wall.turretPoints)
                                        {
                                            slot1.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                                            slot1.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
                                        }

                                        wall.specialTurret.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                                        wall.specialTurret.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;

                                        foreach (Transform slot in wall.troopPoints)
                                        {
                                            slot.GetChild(0).gameObject.GetComponent<Renderer>().enabled = true;
                                            slot.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = true;
                                        }
                                    }
                                }
                                else if (currentTroop == 1)
                                {
                                    foreach (Walls wall in FindObjectsOfType<Walls>())
                                    {
                                        foreach (Transform slot1 in wall.turretPoints)
                                        {
                                            slot1.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                                            slot1.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
                                        }

                                        wall.specialTurret.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                                        wall.specialTurret.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;

                                        foreach (Transform slot in wall.troopPoints)
                                        {
                                            slot.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                                            slot.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
                                        }
                                    }
                                    foreach (GridPiece gP in gridPieces)
                                    {
                                        if (!gP.taken)
                                        {
                                            gP.childSlot.GetComponent<MeshRenderer>().enabled = true;
                                        }
                                    }
                                }
                                GetComponent<AudioSource>().PlayOneShot(buttonPress);
                            }
                        }
                    }
                    else if (placingTroops && currentTroop == i)
                    {
                        // Pressing the active troop turns troop placing off and hides both kinds
                        // of troop marker.
                        if (GUILayout.Button(string.Empty, string.Empty + troopTypes[i] + "Active", GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8)) || GUILayout.Button("x" + troopAmounts[i], GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8)))
                        {
                            if (!buyPhase && !rotatingWalls)
                            {
                                sellingWalls = false;
                                placingWalls = false;
                                placingTurrets = false;
                                currentTroop = i;
                                placingTroops = false;
                                foreach (Walls wall in FindObjectsOfType<Walls>())
                                {
                                    foreach (Transform slot in wall.troopPoints)
                                    {
                                        slot.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                                        slot.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
                                    }
                                }
                                foreach (GridPiece gP in gridPieces)
                                {
                                    gP.childSlot.GetComponent<MeshRenderer>().enabled = false;
                                }

                                GetComponent<AudioSource>().PlayOneShot(buttonPress);
                            }
                        }
                    }
                    GUILayout.EndHorizontal();
                    GUILayout.Space(Screen.height / 40);
                }
            }

            for (int i = 0; i < turretTypes.Length; i++)
            {
                if (turretAmounts[i] > 0)
                {
                    GUILayout.BeginHorizontal();
                    if (!placingTurrets || currentTurret != i)
                    {
                        if (GUILayout.Button(string.Empty, string.Empty + turretTypes[i], GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8)) || GUILayout.Button("x" + turretAmounts[i], GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8)))
                        {
                            if (!buyPhase && !rotatingWalls)
                            {
                                sellingWalls = false;
                                placingWalls = false;
                                placingTroops = false;
                                currentTurret = i;
                                placingTurrets = true;
                                foreach (GridPiece gP in gridPieces)
                                {
                                    if (!gP.taken)
                                    {
                                        gP.childSlot.GetComponent<MeshRenderer>().enabled = false;
                                    }
                                }
                                // Turret indices 1 and 3 show only each wall's specialTurret
                                // marker, and the other indices show only the turretPoints
                                // markers. Each collider is switched together with its renderer,
                                // so only visible markers catch the placement raycast.
                                if (currentTurret != 1 && currentTurret != 3)
                                {
                                    foreach (Walls wall in FindObjectsOfType<Walls>())
                                    {
                                        foreach (Transform slot in wall.troopPoints)
                                        {
                                            slot.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                                            slot.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
                                        }
                                        foreach (Transform slot1 in wall.turretPoints)
                                        {
                                            slot1.GetChild(0).gameObject.GetComponent<Renderer>().enabled = true;
                                            slot1.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = true;
                                        }

                                        wall.specialTurret.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                                        wall.specialTurret.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
                                    }
                                }
                                else
                                {
                                    foreach (Walls wall in FindObjectsOfType<Walls>())
                                    {
                                        foreach (Transform slot in wall.troopPoints)
                                        {
                                            slot.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                                            slot.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
                                        }
                                        foreach (Transform slot1 in wall.turretPoints)
                                        {
                                            slot1.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                                            slot1.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
                                        }

                                        wall.specialTurret.GetChild(0).gameObject.GetComponent<Renderer>().enabled = true;
                                        wall.specialTurret.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = true;
                                    }
                                }
                                GetComponent<AudioSource>().PlayOneShot(buttonPress);
                            }
                        }
                    }
                    else if (placingTurrets && currentTurret == i)
                    {
                        // Pressing the active turret turns turret placing off and hides every
                        // turret marker.
                        if (GUILayout.Button(string.Empty, string.Empty + turretTypes[i] + "Active", GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8)) || GUILayout.Button("x" + turretAmounts[i], GUILayout.Width(Screen.height / 8), GUILayout.Height(Screen.height / 8)))
                        {
                            if (!buyPhase && !rotatingWalls)
                            {
                                sellingWalls = false;
                                placingWalls = false;
                                placingTroops = false;
                                currentTurret = i;
                                placingTurrets = false;
                                foreach (GridPiece gP in gridPieces)
                                {
                                    if (!gP.taken)
                                    {
                                        gP.childSlot.GetComponent<MeshRenderer>().enabled = false;
                                    }
                                }
                                foreach (Walls wall in FindObjectsOfType<Walls>())
                                {
                                    foreach (Transform slot in wall.turretPoints)
                                    {
                                        slot.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                                        slot.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
                                    }

                                    wall.specialTurret.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                                    wall.specialTurret.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
                                }
                                GetComponent<AudioSource>().PlayOneShot(buttonPress);
                            }
                        }
                    }
                    GUILayout.EndHorizontal();
                    GUILayout.Space(Screen.height / 40);
                }
            }
            GUILayout.EndScrollView();
            GUILayout.EndArea();

            // Play menu holder
            GUI.skin = buildSkin;

            // Leaves the build phase for the class choice. All tools are turned off, the undo
            // history is cleared, direction and slot markers are hidden, and the current money is
            // written to PlayerPrefs under "Money".
            if (GUI.Button(new Rect(Screen.width / 2 - Screen.width / 3.3365695f / 2, 0, Screen.width / 3.3365695f, Screen.height / 8.753623f), string.Empty, "PlayBack"))
            {
                sellingWalls = false;
                placingWalls = false;
                placingTroops = false;
                placingTurrets = false;
                rotatingWalls = false;
                ClearActions();
                foreach (GameObject g1 in nESW)
                {
                    g1.SetActive(false);
                }
                buildPhase = false;
                choicePhase = true;
                foreach (Walls wall in FindObjectsOfType<Walls>())
                {
                    foreach (Transform slot in wall.troopPoints)
                    {
                        slot.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                        slot.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
                    }
                }
                foreach (GridPiece gP in gridPieces)
                {
                    gP.childSlot.GetComponent<MeshRenderer>().enabled = false;
                }

                foreach (Walls wall in FindObjectsOfType<Walls>())
                {
                    foreach (Transform slot in wall.turretPoints)
                    {
                        slot.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                        slot.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
                    }
                    wall.specialTurret.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                    wall.specialTurret.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
                }

                foreach (Walls wall in FindObjectsOfType<Walls>())
                {
                    foreach (Transform slot in wall.troopPoints)
                    {
                        slot.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                        slot.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
                    }
                }

                GetComponent<AudioSource>().PlayOneShot(buttonPress);
                PlayerPrefs.SetInt("Money", Money.money);
            }
            GUI.Box(new Rect(Screen.width / 2 - Screen.width / 5.8248587f / 2f, Screen.height / 201.33333f, Screen.width / 5.8248587f, Screen.height / 11.396227f), string.Empty, "PlayWord");

            // Build tool holder
            GUI.Box(new Rect(Screen.width / 2 - Screen.width / 2.3921113f / 2, Screen.height - Screen.height / 5.64486f, Screen.width / 2.3921113f, Screen.height / 5.64486f), string.Empty, "BuildToolBack");

            GUILayout.BeginArea(new Rect(Screen.width / 2 - Screen.width / 3.5923345f / 2, Screen.height - Screen.height / 6.5f, Screen.width / 3.5923345f, Screen.height / 6.7f));
            GUILayout.BeginHorizontal();
            // Undo turns off every tool, including an open rotation, before reversing the newest
            // move.
            if (GUILayout.Button(string.Empty, "Undo", GUILayout.Width(Screen.width / 11.086021f), GUILayout.Height(Screen.height / 6.5652175f)))
            {
                sellingWalls = false;
                placingWalls = false;
                placingTroops = false;
                placingTurrets = false;
                rotatingWalls = false;
                Undo();
                GetComponent<AudioSource>().PlayOneShot(buttonPress);
            }
           
            if (!repairing)
            {
                // Repair and RepairActive toggle repair mode, turning off every other tool when
                // pressed.
                if (GUILayout.Button(string.Empty, "Repair", GUILayout.Width(Screen.width / 11.086021f), GUILayout.Height(Screen.height / 6.5652175f)))
                {
                    sellingWalls = false;
                    placingWalls = false;
                    placingTroops = false;
                    placingTurrets = false;
                    rotatingWalls = false;
                    repairing = true;
                    GetComponent<AudioSource>().PlayOneShot(buttonPress);
                }
            }
            else if (repairing)
            {
                if (GUILayout.Button(string.Empty, "RepairActive", GUILayout.Width(Screen.width / 11.086021f), GUILayout.Height(Screen.height / 6.5652175f)))
                {
                    sellingWalls = false;
                    placingWalls = false;
                    placingTroops = false;
                    placingTurrets = false;
                    rotatingWalls = false;
                    repairing = false;
                    GetComponent<AudioSource>().PlayOneShot(buttonPress);
                }
            }

            if (!sellingWalls)
            {
                // Shop and ShopActive toggle selling. Clicks on the scene are ignored for 0.2 s
                // after either press, until Clicko runs.
                if (GUILayout.Button(string.Empty, "Shop", GUILayout.Width(Screen.width / 11.086021f), GUILayout.Height(Screen.height / 6.5652175f)))
                {
                    placingWalls = false;
                    placingTroops = false;
                    placingTurrets = false;
                    rotatingWalls = false;
                    repairing = false;
                    sellingWalls = true;
                    canClick = false;
                    Invoke("Clicko", 0.2f);
                    GetComponent<AudioSource>().PlayOneShot(buttonPress);
                }
            }
            else if (sellingWalls)
            {
                if (GUILayout.Button(string.Empty, "ShopActive", GUILayout.Width(Screen.width / 11.086021f), GUILayout.Height(Screen.height / 6.5652175f)))
                {
                    sellingWalls = false;
                    placingWalls = false;
                    placingTroops = false;
                    placingTurrets = false;
                    rotatingWalls = false;
                    repairing = false;
                    canClick = false;
                    Invoke("Clicko", 0.2f);
                    GetComponent<AudioSource>().PlayOneShot(buttonPress);
                }
            }
            GUILayout.EndHorizontal();
            GUILayout.EndArea();

            // Back returns to the buy phase without clearing the tool flags or the undo history;
            // Forward on the buy screen leads here again.
            if (GUI.Button(new Rect(Screen.width / 87.27273f, Screen.height / 1.248555f, Screen.height / 5.625f, Screen.height / 5.625f), string.Empty, "Back"))
            {
                buyPhase = true;
                buildPhase = false;
                GetComponent<AudioSource>().PlayOneShot(buttonPress);
            }

            GUI.skin = shopSkin;

            if (rotatingWalls)
            {
                // Each rotate button turns the wall's yaw by 90 degrees and keeps the x and z
                // rotation at 0. The buttons sit beside the wall's screen position, with y flipped
                // into GUI space.
                if (GUI.Button(new Rect((GetComponent<Camera>().WorldToScreenPoint(wallToRotate.position).x + Screen.width / 20), Screen.height - GetComponent<Camera>().WorldToScreenPoint(wallToRotate.position).y - Screen.width / 40, Screen.width / 15, Screen.width / 15), string.Empty, "RotateRight"))
                {
                    wallToRotate.eulerAngles = new Vector3(0, wallToRotate.eulerAngles.y + 90, 0);
                    GetComponent<AudioSource>().PlayOneShot(buttonPress);
                }

                if (GUI.Button(new Rect((GetComponent<Camera>().WorldToScreenPoint(wallToRotate.position).x - Screen.width / 8.55f), Screen.height - GetComponent<Camera>().WorldToScreenPoint(wallToRotate.position).y - Screen.width / 40, Screen.width / 15, Screen.width / 15), string.Empty, "RotateLeft"))
                {
                    wallToRotate.eulerAngles = new Vector3(0, wallToRotate.eulerAngles.y - 90, 0);
                    GetComponent<AudioSource>().PlayOneShot(buttonPress);
                }

                // Only Accept is offered unless the wall is the newest undo entry and firstRotate
                // is still set, which is the state right after MakeWall. For example, after
                // placing a wall, Refuse undoes that placement; when an older wall is rotated
                // later, only Accept shows.
                if (lastMove.Count == 0 || wallToRotate.gameObject != lastMove[lastMove.Count - 1].previousObject || firstRotate == false)
                {
                    if (GUI.Button(new Rect((GetComponent<Camera>().WorldToScreenPoint(wallToRotate.position).x - Screen.width / 40), Screen.height - (GetComponent<Camera>().WorldToScreenPoint(wallToRotate.position).y - Screen.width / 20), Screen.width / 20, Screen.width / 20), string.Empty, "Accept"))
                    {
                        rotatingWalls = false;
                        Invoke("Clicko", 0.1f);
                        GetComponent<AudioSource>().PlayOneShot(buttonPress);
                    }
                }
                else
                {
                    if (lastMove.Count > 0)
                    {
                        if (wallToRotate.gameObject == lastMove[lastMove.Count - 1].previousObject)
                        {

                            // Refuse turns off every tool and calls Undo, which destroys the newly
                            // placed wall and returns its stock.
                            if (GUI.Button(new Rect((GetComponent<Camera>().WorldToScreenPoint(wallToRotate.position).x - Screen.width / 20 - Screen.width / 80), Screen.height - (GetComponent<Camera>().WorldToScreenPoint(wallToRotate.position).y - Screen.width / 20), Screen.width / 20, Screen.width / 20), string.Empty, "Refuse"))
                            {
                                sellingWalls = false;
                                placingWalls = false;
                                placingTroops = false;
                                placingTurrets = false;
                                rotatingWalls = false;
                                Undo();
                                GetComponent<AudioSource>().PlayOneShot(buttonPress);
                            }

                            if (GUI.Button(new Rect((GetComponent<Camera>().WorldToScreenPoint(wallToRotate.position).x + Screen.width / 80), Screen.height - (GetComponent<Camera>().WorldToScreenPoint(wallToRotate.position).y - Screen.width / 20), Screen.width / 20, Screen.width / 20), string.Empty, "Accept"))
                            {
                                rotatingWalls = false;
                                // Clearing firstRotate means that opening this same wall again
                                // later shows only Accept, even while it is still the newest move.
                                firstRotate = false;
                                Invoke("Clicko", 0.1f);
                                GetComponent<AudioSource>().PlayOneShot(buttonPress);
                            }
                        }
                    }
                }
            }
		}

        GUI.skin = shopSkin;
        // Choice menu
        if (choicePhase)
        {
            GUI.skin = buildSkin;

            // Starts play. Tools are turned off, this camera's AudioListener is disabled and the
            // undo history is cleared. Markers and grid-piece renderers are hidden, then
            // ActivateBoi either runs the drop ship or goes straight to the player.
            if (GUI.Button(new Rect(Screen.width/ 2 - Screen.width / 3.3365695f * 1.25f/ 2, Screen.height/2 + Screen.height/2.0684931f * 1.25f/2.05f, Screen.width / 3.3365695f * 1.25f, Screen.height / 8.753623f * 1.25f), string.Empty, "PlayBack"))
            {
                sellingWalls = false;
                placingWalls = false;
                placingTroops = false;
                placingTurrets = false;
                rotatingWalls = false;
                GetComponent<AudioListener>().enabled = false;
                ClearActions();

                foreach (GameObject g1 in nESW)
                {
                    g1.SetActive(false);
                }

                choicePhase = false;
                StartCoroutine(ActivateBoi());
                foreach (GridPiece gP in gridPieces)
                {
                    gP.GetComponent<MeshRenderer>().enabled = false;
                }
                foreach (Walls wall in FindObjectsOfType<Walls>())
                {
                    foreach (Transform slot in wall.troopPoints)
                    {
                        slot.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                        slot.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
                    }
                }
                foreach (GridPiece gP in gridPieces)
                {
                    gP.childSlot.GetComponent<MeshRenderer>().enabled = false;
                }
                GetComponent<AudioSource>().PlayOneShot(buttonPress);
            }
            GUI.Box(new Rect(Screen.width / 2 - Screen.width / 5.8248587f * 1.25f / 2f, Screen.height / 2 + Screen.height / 2.0684931f * 1.25f / 2f, Screen.width / 5.8248587f * 1.25f, Screen.height / 11.396227f * 1.25f), string.Empty, "PlayWord");

            //Class choice menu
            GUI.skin = shopSkin;
            GUI.Box(new Rect(Screen.width / 2 - Screen.width / 1.5705521f * 1.25f / 2f, Screen.height /2 - Screen.height / 2.0684931f * 1.25f / 2f, Screen.width / 1.5705521f * 1.25f, Screen.height / 2.0684931f * 1.25f), string.Empty, "ClassBackground");
            GUI.Box(new Rect(Screen.width / 2 - Screen.width / 2.8523676f * 1.25f / 2f, Screen.height / 4.25f, Screen.width / 2.8523676f * 1.25f, Screen.height / 11.185185f * 1.25f), string.Empty, "ClassTitle");

            GUILayout.BeginArea(new Rect(Screen.width / 2 - (Screen.height / 2.7067668f / 2f * 1.5f * 3.33f + Screen.height / 2.7067668f / 4f * 2) / 1.84f, (Screen.height / 2) - Screen.height / 2.7067668f / 2f * 1.5f / 2f, (Screen.height / 2.7067668f / 2f * 1.5f * 3.33f + Screen.height / 2.7067668f / 4f * 2), (Screen.height / 2.7067668f)));
            GUILayout.Space((Screen.height / 2.7067668f) / 4);
            GUILayout.BeginHorizontal();
            GUILayout.Space((Screen.height / 2.7067668f) / 4);
            // The selected class is drawn as a plain "Active" box that cannot be pressed, and the
            // other two are buttons that select themselves.
            if (playerSelection != 0)
            {
                if (GUILayout.Button(string.Empty, "Rifleman", GUILayout.Width(Screen.height / 2.7067668f/2f * 1.5f), GUILayout.Height(Screen.height / 2.7067668f/2f * 1.5f)))
                {
                    playerSelection = 0;
                    GetComponent<AudioSource>().PlayOneShot(buttonPress);
                }
            }
            else
            {
                GUILayout.Box(string.Empty, "RiflemanActive", GUILayout.Width(Screen.height / 2.7067668f / 2f * 1.5f), GUILayout.Height(Screen.height / 2.7067668f / 2f * 1.5f));
            }
            GUILayout.Space((Screen.height / 2.7067668f) / 4);

            if (playerSelection != 1)
            {
                if (GUILayout.Button(string.Empty, "Vanguard", GUILayout.Width(Screen.height / 2.7067668f/2f * 1.5f), GUILayout.Height(Screen.height / 2.7067668f/2f * 1.5f)))
                {
                    playerSelection = 1;
                    GetComponent<AudioSource>().PlayOneShot(buttonPress);
                }
            }
            else
            {
                GUILayout.Box(string.Empty, "VanguardActive", GUILayout.Width(Screen.height / 2.7067668f / 2f * 1.5f), GUILayout.Height(Screen.height / 2.7067668f / 2f * 1.5f));
            }

            GUILayout.Space((Screen.height / 2.7067668f)/4);
            if (playerSelection != 2)
            {
                if (GUILayout.Button(string.Empty, "Sniper", GUILayout.Width(Screen.height / 2.7067668f/2f * 1.5f), GUILayout.Height(Screen.height / 2.7067668f/2f * 1.5f)))
                {
                    playerSelection = 2;
                    GetComponent<AudioSource>().PlayOneShot(buttonPress);
                }
            }
            else
            {
                GUILayout.Box(string.Empty, "SniperActive", GUILayout.Width(Screen.height / 2.7067668f / 2f * 1.5f), GUILayout.Height(Screen.height / 2.7067668f / 2f * 1.5f));
            }
            GUILayout.EndHorizontal();
            GUILayout.EndArea();

        }
	}

    //Vanguard placement function
    void PlaceVanguard(GridPiece gP)
	{
		// Places troop index 1 on a grid piece's childSlot only while stock remains. The object is
		// parented to the piece and is active at once, unlike wall troops, which wait inactive for
		// Activ.
		if(troopAmounts[1] > 0)
		{
			GameObject tempVan = Instantiate(troopBois[1], gP.childSlot.position, Quaternion.identity) as GameObject;
			tempVan.transform.parent = gP.transform;

			troopAmounts[1]--;

            // Recorded as VanguardPlaced with obType 1 and no money change, so Undo destroys it
            // and returns one unit to index 1.
            AddNewItem(tempVan, gP.transform, PreviousMove.MoveType.VanguardPlaced, 1, 0);

			// When the last unit is placed, all troop slot markers and grid slot markers are
			// hidden, so no further placement is offered.
			if(troopAmounts[1] <= 0)
			{
				foreach (Walls wall in FindObjectsOfType<Walls>())
				{
					foreach (Transform slot in wall.troopPoints)
					{
						slot.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
						slot.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
					}
				}

				foreach (GridPiece gP1 in gridPieces)
				{
					gP1.childSlot.GetComponent<MeshRenderer>().enabled = false;
				}

			}

            FindObjectOfType<SaveLoad>().Save("/playerInfo.dat");
			GetComponent<AudioSource>().PlayOneShot(place);
        }
	}

    //Function for instantiating allies/turrets onto the exact walls
	void InstaSpecific(Walls wall, Slots slot, int boi)
	{
		// Troop placement needs stock at index boi and the clicked slot free in pointsTaken;
		// otherwise nothing is created.
		if(placingTroops)
		{
			if(troopAmounts[boi] > 0 && !wall.pointsTaken[slot.slotPoint])
			{

				// troopPositions, ghosts and troops each get exactly one new entry here, which
				// keeps index i aligned across the three lists.
				troopPositions.Add(wall.troopPoints[slot.slotPoint]);

				GameObject ghost1 = Instantiate(ghost, wall.troopPoints[slot.slotPoint].position, Quaternion.identity);
				ghost1.transform.parent = wall.transform;
				ghosts.Add(ghost1);

				wall.pointsTaken[slot.slotPoint] = true;

				// The troop is created at the world origin, parented under the slot marker and
				// deactivated. Activ later turns it on and walks it to its position, and until
				// then the ghost marks the slot.
				GameObject tempTroop = Instantiate(troopBois[boi], Vector3.zero, Quaternion.identity) as GameObject;
                tempTroop.GetComponent<Allies>().troopPoint = wall.troopPoints[slot.slotPoint].transform;
                tempTroop.GetComponent<Allies>().wallSlot = slot.slotPoint;
                // cornerTroop is set for slot 0 on walls with more than two troop points; on walls
                // with two points or fewer, no troop gets it.
                if (wall.troopPoints.Length > 2 && slot.slotPoint == 0)
                {
                    tempTroop.GetComponent<Allies>().cornerTroop = true;
                }
                troops.Add(tempTroop);

                tempTroop.transform.parent = wall.troopPoints[slot.slotPoint].GetChild(0).transform;
				tempTroop.SetActive(false);

				troopAmounts[boi]--;

                // previousPoint is the slot transform, and Undo finds the wall from it with
                // GetComponentInParent.
                AddNewItem(tempTroop, wall.troopPoints[slot.slotPoint].transform, PreviousMove.MoveType.TroopPlaced, boi, 0);

				if(troopAmounts[boi] <= 0)
				{
					foreach (Walls wall1 in FindObjectsOfType<Walls>())
					{
						foreach (Transform slot1 in wall1.troopPoints)
						{
							slot1.GetChild(0).gameObject.GetComponent<MeshRenderer>().enabled = false;
                            slot1.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
                        }
					}

					foreach (GridPiece gP in gridPieces)
					{
						gP.childSlot.GetComponent<MeshRenderer>().enabled = false;
					}

				}
				GetComponent<AudioSource>().PlayOneShot(place);
            }
		}
        else if (placingTurrets)
        {
            // Index 1 or 3 needs the special mount's marker to have no child yet, and any other
            // index needs tPTaken[slotPoint] to be false. For example, boi 0 on slot 1 with
            // tPTaken [true, false] passes, while boi 3 on a wall whose mount already holds a
            // turret fails.
            if (turretAmounts[boi] > 0 && (((boi == 1 || boi == 3) && wall.specialTurret.GetChild(0).childCount == 0) || (boi != 1 && boi != 3 && !wall.tPTaken[slot.slotPoint])))
            {
                if (boi != 1 && boi != 3) {
                    wall.tPTaken[slot.slotPoint] = true;

                    GameObject tempTuret = Instantiate(turrets[boi], wall.turretPoints[slot.slotPoint].position, Quaternion.identity);
                    tempTuret.GetComponentInChildren<Turrets>().turretPoint = wall.turretPoints[slot.slotPoint].transform;
                    tempTuret.GetComponentInChildren<Turrets>().wallSlot = slot.slotPoint;
                    tempTuret.transform.parent = wall.turretPoints[slot.slotPoint].GetChild(0).transform;
                    tempTuret.transform.rotation = tempTuret.transform.parent.rotation;

                    turretAmounts[boi]--;

                    AddNewItem(tempTuret, wall.turretPoints[slot.slotPoint].transform, PreviousMove.MoveType.TurretPlaced, boi, 0);

                    
                }
                else
                {
                    // Special-mount turrets take the mount's rotation and leave tPTaken unchanged,
                    // though wallSlot still gets the clicked slot index.
                    GameObject tempTuret = Instantiate(turrets[boi], wall.specialTurret.position, wall.specialTurret.rotation);
                    tempTuret.GetComponentInChildren<Turrets>().turretPoint = wall.specialTurret;
                    tempTuret.GetComponentInChildren<Turrets>().wallSlot = slot.slotPoint;
                    tempTuret.transform.parent = wall.specialTurret.GetChild(0).transform;
                    tempTuret.transform.rotation = tempTuret.transform.parent.rotation;

                    turretAmounts[boi]--;

                    AddNewItem(tempTuret, wall.specialTurret.transform, PreviousMove.MoveType.TurretPlaced, boi, 0);
                }

                GetComponent<AudioSource>().PlayOneShot(place);

                if (turretAmounts[boi] <= 0)
                {
                    foreach (Walls wall1 in FindObjectsOfType<Walls>())
                    {
                        foreach (Transform slot1 in wall1.turretPoints)
                        {
                            slot1.GetChild(0).gameObject.GetComponent<MeshRenderer>().enabled = false;
                            slot1.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
                        }

                        wall1.specialTurret.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                        wall1.specialTurret.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
                    }

                    foreach (GridPiece gP in gridPieces)
                    {
                        gP.childSlot.GetComponent<MeshRenderer>().enabled = false;
                    }

                }
            }                  
        }
        // Saves after every call, including clicks that placed nothing.
        FindObjectOfType<SaveLoad>().Save("/playerInfo.dat");
    }

    //Function for instantiating allies/turrets onto the first open space on each wall
    void Insta(Walls wall, int boi)
	{
        // The value 100 marks that no free slot was found, and every later check compares against
        // it.
        int lastSlot = 100;

        // Nothing happens when the chosen index has no stock. The Length check keeps boi inside
        // the array before the count is read.
        if (placingTurrets && turretAmounts.Length - 1 >= boi && turretAmounts[boi] <= 0) { return; }
        else
        {
            if (placingTroops && troopAmounts.Length - 1 >= boi && troopAmounts[boi] <= 0) { return; }
        }

        if (placingTroops)
		{
			// The first free troop slot is chosen and claimed in the same step; for example,
			// pointsTaken [true, false, false] gives slot 1. With every slot taken, lastSlot stays
			// 100 and no troop is created.
			for (int i = 0; i < wall.pointsTaken.Length; i++)
			{
				if(!wall.pointsTaken[i])
				{
					lastSlot = i;
					wall.pointsTaken[i] = true;
					break;
				}
			}

			if(lastSlot != 100)
			{
				troopPositions.Add(wall.troopPoints[lastSlot]);

				GameObject ghost1 = Instantiate(ghost, wall.troopPoints[lastSlot].position, Quaternion.identity);
				ghost1.transform.parent = wall.transform;
				ghosts.Add(ghost1);

				GameObject tempTroop = Instantiate(troopBois[boi], Vector3.zero, Quaternion.identity) as GameObject;
                tempTroop.GetComponent<Allies>().troopPoint = wall.troopPoints[lastSlot].transform;
                tempTroop.GetComponent<Allies>().wallSlot = lastSlot;
                if (wall.troopPoints.Length > 2 && lastSlot == 0)
                {
                    tempTroop.GetComponent<Allies>().cornerTroop = true;
                }
                troops.Add(tempTroop);

                tempTroop.transform.parent = wall.troopPoints[lastSlot].GetChild(0).transform;
				tempTroop.SetActive(false);

				troopAmounts[boi]--;

                AddNewItem(tempTroop, wall.troopPoints[lastSlot].transform, PreviousMove.MoveType.TroopPlaced, boi, 0);

				GetComponent<AudioSource>().PlayOneShot(place);
			}
		}
        else if (placingTurrets)
        {
            // boi equals currentTurret here, because Update passes it. The first free turretPoints
            // slot is claimed only for indices other than 1 and 3; those go on the special mount
            // and return early if it is already occupied.
            for (int i = 0; i < wall.tPTaken.Length; i++)
            {
                if (!wall.tPTaken[i])
                {
                    lastSlot = i;
                    if (currentTurret != 1 && currentTurret != 3)
                    {
                        wall.tPTaken[i] = true;
                    }
                    break;
                }
            }
            if (currentTurret == 1 || currentTurret == 3)
            {
                if (wall.specialTurret.GetChild(0).childCount > 0) { return; }
            }

            // Index 1 or 3 is placed even when lastSlot is still 100, as long as the mount is
            // empty, and that 100 is then stored as its wallSlot.
            if (lastSlot != 100 || (((currentTurret == 1 || currentTurret == 3) && wall.specialTurret.GetChild(0).childCount == 0)))
            {
                if (currentTurret != 1 && currentTurret != 3)
                {
                    GameObject tempTuret = Instantiate(turrets[boi], wall.turretPoints[lastSlot].position, Quaternion.Euler(0, 0, 0));
                    tempTuret.GetComponentInChildren<Turrets>().turretPoint = wall.turretPoints[lastSlot].transform;
                    tempTuret.GetComponentInChildren<Turrets>().wallSlot = lastSlot;
                    tempTuret.transform.parent = wall.turretPoints[lastSlot].GetChild(0).transform;
                    tempTuret.transform.rotation = tempTuret.transform.parent.rotation;

                    turretAmounts[boi]--;

                    // previousPoint here is the slot marker (child 0), one level below the slot
                    // InstaSpecific records; Undo does not use it for turrets.
                    AddNewItem(tempTuret, wall.turretPoints[lastSlot].GetChild(0).transform, PreviousMove.MoveType.TurretPlaced, boi, 0);

                    GetComponent<AudioSource>().PlayOneShot(place);
                }
                else
                {
                    GameObject tempTuret = Instantiate(turrets[boi], wall.specialTurret.position, Quaternion.Euler(0, 0, 0));
                    tempTuret.GetComponentInChildren<Turrets>().turretPoint = wall.specialTurret;
                    tempTuret.GetComponentInChildren<Turrets>().wallSlot = lastSlot;
                    tempTuret.transform.parent = wall.specialTurret.GetChild(0).transform;
                    tempTuret.transform.rotation = tempTuret.transform.parent.rotation;

                    turretAmounts[boi]--;

                    AddNewItem(tempTuret, wall.specialTurret.GetChild(0).transform, PreviousMove.MoveType.TurretPlaced, boi, 0);

                    GetComponent<AudioSource>().PlayOneShot(place);
                }
            }
        }

        // Once the stock at index boi runs out, the matching markers are hidden. The Length checks
        // skip an index that lies beyond an array.
        if (troopAmounts.Length - 1 >= boi && troopAmounts[boi] <= 0)
        {
            foreach (Walls wall1 in FindObjectsOfType<Walls>())
            {
                foreach (Transform slot1 in wall1.troopPoints)
                {
                    slot1.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                    slot1.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
                }
            }

            foreach (GridPiece gP in gridPieces)
            {
                gP.childSlot.GetComponent<MeshRenderer>().enabled = false;
            }
        }

        if (turretAmounts.Length - 1 >= boi && turretAmounts[boi] <= 0)
        {
            foreach (Walls wall1 in FindObjectsOfType<Walls>())
            {
                foreach (Transform slot1 in wall1.turretPoints)
                {
                    slot1.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                    slot1.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
                }

                wall1.specialTurret.GetChild(0).gameObject.GetComponent<Renderer>().enabled = false;
                wall1.specialTurret.GetChild(0).gameObject.GetComponent<MeshCollider>().enabled = false;
            }

            foreach (GridPiece gP in gridPieces)
            {
                gP.childSlot.GetComponent<MeshRenderer>().enabled = false;
            }
        }

        FindObjectOfType<SaveLoad>().Save("/playerInfo.dat");
    }

    //Function for placing walls to set gameobjects
    void MakeWall(GridPiece gP, int wall)
	{
		// Needs a grid piece that is not taken and stock for this wall index. The wall copies the
		// piece's position and rotation, becomes its child, and opens the rotate controls right
		// away with firstRotate set, so Refuse is offered.
		if(!gP.taken && wallAmounts[wall] > 0)
		{
			GameObject tempObj = Instantiate(wallBois[wall], gP.transform.position, gP.transform.rotation);
			tempObj.transform.parent = gP.transform;

			wallAmounts[wall]--;

			wallToRotate = tempObj.transform;
			// placingWalls is turned off after each wall, so every further wall needs its button
			// pressed again.
			placingWalls = false;
			rotatingWalls = true;
            firstRotate = true;

            AddNewItem(tempObj, gP.transform, PreviousMove.MoveType.Placed, wall, 0);

			GetComponent<AudioSource>().PlayOneShot(place);
            FindObjectOfType<SaveLoad>().Save("/playerInfo.dat");
        }
    }

    //Activates the placed troops and sends them to their positions
	public void Activ()
	{
		// Called from DeactivateShip when the drop-ship intro ends. It sends out every troop
		// placed since the last clear.
		for(int i = 0; i < troops.Count; i++)
		{
            // A troop sold while it waited has no parent and stays sold.
            if(troops[i].transform.parent)
            {
                troops[i].SetActive(true);
                // The destination is two units behind the slot along its forward axis; for
                // example, a point at (0, 0, 10) facing +z gives (0, 0, 8).
                troops[i].GetComponent<UnityEngine.AI.NavMeshAgent>().SetDestination(troopPositions[i].position - troopPositions[i].forward * 2);
            }
			// Every ghost is destroyed, whether its troop was sold or not, and all three lists are
			// cleared so the next build starts empty.
			Destroy(ghosts[i]);
		}

		ghosts.Clear();
		troops.Clear();
		troopPositions.Clear();
	}

    //Next 3 activate gameplay phase of game
	IEnumerator ActivateBoi()
    {
        // The drop-ship intro plays when at least one troop is waiting, or on wave 1 even with
        // none; otherwise the player is activated straight away.
        if (troops.Count > 0 || spawn.currentWave == 1)
        {
            StartCoroutine(Fade.FadeScreen(1, 0.5f));
            StartCoroutine(Fade.FadeAudio(0, 0.5f));
            yield return new WaitForSeconds(0.5f);
            // Every dropShip object is shown, but only the one named DropShip has its Activate
            // animator bool set.
            foreach (GameObject g in dropShip)
            {
                g.SetActive(true);
                if (g.name == "DropShip")
                {
                    g.GetComponent<Animator>().SetBool("Activate", true);
                }
            }
            // The intro ends 23.25 s after it starts: the ship is hidden, the troops go to their
            // posts and the chosen player comes in.
            Invoke("DeactivateShip", 23.25f);
            // The phase flags are cleared while the intro runs, so OnGUI draws no buy or build
            // section and Update does nothing.
            buildPhase = false;
            buyPhase = false;
            StartCoroutine(Fade.FadeScreen(0, 0.5f));
            StartCoroutine(Fade.FadeAudio(1, 0.5f));
        }
        else
        {
            StartCoroutine(ActivatePlayer(playerSelection));
        }
    }

    /// <summary>
    /// Invoked once per intro. It hides the ship objects, sends out the troops through Activ and
    /// then activates the chosen player.
    /// </summary>
    void DeactivateShip()
    {
        foreach (GameObject g in dropShip)
        {
            g.SetActive(false);
        }
        Activ();
        StartCoroutine(ActivatePlayer(playerSelection));
    }

    /// <summary>
    /// Switches from the build camera to the chosen player, hands the player to the walls, starts
    /// the enemies and finally switches this builder off.
    /// </summary>
    IEnumerator ActivatePlayer(int i)
	{
        StartCoroutine(Fade.FadeScreen(1, 0.5f));
        StartCoroutine(Fade.FadeAudio(0, 0.5f));
        // Waits one second after starting the fades before switching the player on.
        yield return new WaitForSeconds(1);
        players[i].SetActive(true);

        // Every wall gets the active player's transform before SetShit is called on it below.
        foreach (Walls wall in FindObjectsOfType<Walls>())
        {
            wall.player = players[i].transform;
        }

        // These fades run on the player's PlayerController rather than here, because this object
        // is switched off at the end of the method and Unity stops coroutines on an inactive
        // object.
        players[i].GetComponent<PlayerController>().StartCoroutine(Fade.FadeScreen(0, 0.5f));
        players[i].GetComponent<PlayerController>().StartCoroutine(Fade.FadeAudio(1, 0.5f));

        // SetShit runs on every Walls and Bruh after wall.player is set, so those calls see the
        // new player.
        foreach (Walls wall in FindObjectsOfType<Walls>())
        {
            wall.SetShit();
        }
        foreach (Bruh bruh in FindObjectsOfType<Bruh>())
        {
            bruh.SetShit();
        }
        ActivateEnemyShit();
        // The music position is kept in DDOL.time so that OnEnable can resume from it at the next
        // build.
        DDOL.time = FindObjectOfType<DDOL>().GetComponent<AudioSource>().time;
        FindObjectOfType<DDOL>().GetComponent<AudioSource>().enabled = false;
        gameObject.SetActive(false);
    }

	/// <summary>
	/// Turns the spawner on, stores the DDOL music position and pauses that music, then switches
	/// this builder off. The null check skips the music step when no DDOL object exists.
	/// </summary>
	void ActivateEnemyShit()
	{
		spawn.gameObject.SetActive(true);
        if (FindObjectOfType<DDOL>() != null)
        {
            DDOL.time = FindObjectOfType<DDOL>().GetComponent<AudioSource>().time;
            FindObjectOfType<DDOL>().GetComponent<AudioSource>().enabled = false;
        }

        gameObject.SetActive(false);
	}
}
