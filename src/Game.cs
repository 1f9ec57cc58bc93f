/*
 * Builds an endless grid maze, streams it around the player and runs one round of play on it.
 * Segment assets are chained by matching transition types and copied into the shared Grid. For
 * each row, neighbour bit masks then decide the wall group, the road or wall prefab and the props.
 * Update keeps a window of rows around the player spawned from the object pool and generates
 * segments ahead of it. Pickups and enemies are rolled per cell from spawn-chance counters, which
 * Clear resets and InitializeGame then configures, so those two must run in that order.
 */
using UnityEngine;
using DG.Tweening;
using Parse;
using I2.Loc;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using TorvaRa;
using UnityEngine.Events;
using System;
using Cinemachine;

public class Game : Singleton<Game>
{
    /// <summary>
    /// Road cells that pass the diagonal check in ChooseRoadPrefab use road and the others use
    /// invalidRoad. Wall cells that match no loaded mask use invalidWall.
    /// </summary>
    [SerializeField] CellMask road;
    [SerializeField] CellMask invalidRoad;
    [SerializeField] CellMask invalidWall;
    [SerializeField] Player playerInstance;
    [SerializeField] Camera gameCamera;
    [SerializeField] CinemachineVirtualCamera gameCameraCinemachine;
    [SerializeField] CinemachineVirtualCamera crashCameraCinemachine;

    /// <summary>
    /// How many rows ahead of and behind the player stay spawned; Update turns these into
    /// zVisibleMax and zVisibleMin.
    /// </summary>
    [SerializeField] int visibleRowsAbove;
    [SerializeField] int visibleRowsBelow;

    [SerializeField] Material grassMaterial;
    [SerializeField] Material edgeMaterial;

    [SerializeField] Poolable pelletPrefab;
    [SerializeField] public Poolable powerPelletPrefab;
    [SerializeField] Poolable coinPickupPrefab;
    [SerializeField] Poolable bigCoinPickupPrefab;
    [SerializeField] Poolable bigPelletPickupPrefab;
    [SerializeField] Poolable leftTunnelPrefab;
    [SerializeField] Poolable rightTunnelPrefab;
    [SerializeField] Poolable sideCellPrefab;
    [SerializeField] Poolable startCellPrefab;


    Grid grid;
    Clouds clouds;
    GameProps props;
    SegmentTracker segmentTracker;
    /// <summary>
    /// Ring of sideGridLength slots, one per 32-row block of side scenery; each slot holds either
    /// the side cell prefab or its live instance.
    /// </summary>
    Poolable[] sideGrid;

    CellMask[] cellMasks;
    List<CellMask> currentCellMasks;
    /// <summary>
    /// Reused flood-fill queue for ChooseRoadGroupsForRows; it is emptied after every group.
    /// </summary>
    List<GridCell> cellGroup = new List<GridCell>();

    EntitySpawnChance powerupSpawnChance = new EntitySpawnChance();
    EntitySpawnChance enemySpawnChance = new EntitySpawnChance();
    EntitySpawnChance coinSpawnChance = new EntitySpawnChance();
    EntitySpawnChance bigCoinSpawnChance = new EntitySpawnChance();
    EntitySpawnChance bigPelletSpawnChance = new EntitySpawnChance();

    EnemyInfoAsset enemyInfoAsset;
    SegmentAsset[][] segments;

    /// <summary>
    /// zLength is the first row not yet generated; zVisibleMax and zVisibleMin are the current
    /// upper and lower spawn edges, set to 0 and -1 by Clear.
    /// </summary>
    int zLength;
    int zVisibleMax;
    int zVisibleMin;

    /// <summary>
    /// Lower transition type the next segment must have so that consecutive segments join; Clear
    /// sets it to Start.
    /// </summary>
    SegmentTransitionType nextSegmentType;

    Observable<int> score = new Observable<int>();

    /// <summary>
    /// isPlaying is switched on by TriggerGameStart and isStarted by StartGame; Die and Clear
    /// switch both off.
    /// </summary>
    bool isPlaying;
    bool isStarted;
    bool isEditing;

    ObservableRemoteABFloat enemySpawnIncrement;

    List<Enemy> enemies;

    public Grid Grid { get { return grid; } }
    public SegmentTracker SegmentTracker { get { return segmentTracker; } }
    public Observable<int> Score { get { return score; } }

    public Handler OnGameStart = new Handler();
    public Handler OnGameStartTrigger = new Handler();
    public Handler OnGameReset = new Handler();
    public Handler OnGameEnd = new Handler();
    public Handler OnPlayerDie = new Handler();
    public Handler OnPlayerMove = new Handler();

    private static bool debugMode;
    public static bool DebugMode { get { return debugMode; } }

	public enum BackGroundMusicType { Garage, InGame };
    /// <summary>
    /// sideCellHeight equals 1 &lt;&lt; sideCellHeightPower, so row z belongs to side block z
    /// &gt;&gt; 5. sideGridLength must stay a power of two because slots are picked with z &amp;
    /// (sideGridLength - 1).
    /// </summary>
    const int sideCellHeightPower = 5;
    const int sideCellHeight = 32;
    const int sideGridLength = 8;
    const float bigCoinSpawnMultiplier = 0.5f;

    [Header("Music")]
    [SerializeField] AudioClip garageBackgroundMusic;
    [SerializeField] AudioClip inGameIntroMusic;
    [SerializeField] AudioClip inGameMusic;
    Coroutine inGameMusicCoroutine;

    [SerializeField] AudioClip sfxCharacterFail;
    [SerializeField] AudioClip sfxPickUpCoin;
    [SerializeField] AudioClip sfxPickUpPresent;
    [Header("Sounds")]
    static readonly string[] sfxCharacterTurns = new string[] { "turn1", "turn2", "turn3", "turn4" };

    /// <summary>
    /// Runs once before the first scene loads.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Init()
    {
        // Debug mode is on only in debug builds that the cloud build manifest does not mark as
        // release.
        debugMode = Debug.isDebugBuild && !UnityCloudBuildManifest.IsReleaseBuild;
        Application.targetFrameRate = 60;
        // Physics then steps at the same 60 Hz as rendering.
        Time.fixedDeltaTime = 1.0f / Application.targetFrameRate;

        DOTween.Init();
        LocalizationManager.InitializeIfNeeded();
    }

    /// <summary>
    /// Called by the Singleton base. It builds the grid, loads every cell mask and segment from
    /// Resources and caches sibling components, all before Start builds the first level.
    /// </summary>
    protected override void Initialize()
    {
        grid = new Grid();
        sideGrid = new Poolable[sideGridLength];

        enemies = new List<Enemy>();

        LoadCellMasks();
        LoadSegments();

        // Takes the first EnemyInfoAsset found anywhere in Resources. The remote value
        // "enemy_spawn_increment" defaults to that asset's increment and replaces it in
        // InitializeGame.
        enemyInfoAsset = Resources.LoadAll<EnemyInfoAsset>(string.Empty)[0];
        enemySpawnIncrement = new ObservableRemoteABFloat("enemy_spawn_increment", enemyInfoAsset.EnemySpawnChance.SpawnChanceIncrement);

        props = GetComponent<GameProps>();
        segmentTracker = GetComponent<SegmentTracker>();
        clouds = GetComponentInChildren<Clouds>();
        clouds.Register();

        // The serialized player becomes its own Prefab, so it carries a Prefab reference like the
        // objects DespawnCell handles.
        playerInstance.Prefab = playerInstance;
    }

    protected override void Deinitialize()
    {
    }

    void Start()
    {
        // Pools are filled before Clear and InitializeGame build the first level, the same pair
        // that RestartGame runs.
        ObjectPool.PrewarmAll();

		Clear();
		InitializeGame();
    }

    void Update()
    {
        if (!isEditing)
        {
            int playerZ = Player.Instance.Point.z;

            // The upper edge goes first, so segments are generated up to playerZ +
            // visibleRowsAbove before either edge spawns rows.
            SpawnOrDespawnGrid(ref zVisibleMax, playerZ + visibleRowsAbove, 1);
            // The lower edge never goes below -1, its value after Clear, so rows below zero are
            // never spawned.
            SpawnOrDespawnGrid(ref zVisibleMin, Mathf.Max(-1, playerZ - visibleRowsBelow), -1);
        }
    }

    void LoadCellMasks()
    {
        // All masks from every asset are flattened into one array that ChooseRoadPrefab scans in
        // full for each wall cell.
        CellMaskAsset[] maskAssets = Resources.LoadAll<CellMaskAsset>("CellMasks/");
        var tempCellMasks = new List<CellMask>();

        foreach (CellMaskAsset maskAsset in maskAssets)
        {
            tempCellMasks.AddRange(maskAsset.GetCellMasks());
        }

        cellMasks = tempCellMasks.ToArray();
        currentCellMasks = new List<CellMask>(cellMasks.Length);
    }

    void LoadSegments()
    {
        SegmentAsset[] segmentAssets = Resources.LoadAll<SegmentAsset>("Segments/");

        // One bucket per transition type, indexed by the enum value; NextSegment picks from the
        // bucket of the required lower transition.
        segments = new SegmentAsset[Enum<SegmentTransitionType>.Count][];

        foreach (SegmentTransitionType transitionType in Enum<SegmentTransitionType>.Values)
        {
            segments[(int)transitionType] = segmentAssets.Where(x => x.LowerTransitionType == transitionType).ToArray();
        }
    }

    /// <summary>
    /// Changes road state only when it differs, so neighbour counts and bits stay consistent when
    /// the next segment overwrites the transition rows with the same or different values.
    /// </summary>
    void SetRoadMask(Point p, bool value)
    {
        bool oldValue = grid[p].isRoad;

        if (value == oldValue) return;
        if (value) SetRoadMask(p);
        else UnsetRoadMask(p);
    }

    /// <summary>
    /// Each cell's mask records which of its eight neighbours are road, one bit per direction
    /// clockwise from bit 0: up, up-right, right, down-right, down, down-left, left, up-left.
    /// Marking p as road sets in each neighbour the bit that points back at p; for example, the
    /// cell above p gets bit 4 (road below it). count tracks only the four orthogonal road
    /// neighbours.
    /// </summary>
    void SetRoadMask(Point p)
    {
        if (grid[p].isRoad)
        {
            Debug.LogError("Already set");
            return;
        }

        grid[p].isRoad = true;
        grid[p].isProp = true;

        grid[p + Point.up].count++;
        grid[p + Point.right].count++;
        grid[p + Point.down].count++;
        grid[p + Point.left].count++;

        grid[p + Point.up].mask |= 0b00010000;
        grid[p + Point.right].mask |= 0b01000000;
        grid[p + Point.down].mask |= 0b00000001;
        grid[p + Point.left].mask |= 0b00000100;

        grid[p + Point.up + Point.right].mask |= 0b00100000;
        grid[p + Point.down + Point.right].mask |= 0b10000000;
        grid[p + Point.down + Point.left].mask |= 0b00000010;
        grid[p + Point.up + Point.left].mask |= 0b00001000;
    }

    /// <summary>
    /// Exact inverse of SetRoadMask(Point): it clears the same eight bits and undoes the count
    /// increments, so setting and then unsetting a cell restores its neighbours.
    /// </summary>
    void UnsetRoadMask(Point p)
    {
        if (!grid[p].isRoad)
        {
            Debug.LogError("Already unset");
            return;
        }

        grid[p].isRoad = false;
        grid[p].isProp = false;

        grid[p + Point.up].count--;
        grid[p + Point.right].count--;
        grid[p + Point.down].count--;
        grid[p + Point.left].count--;

        grid[p + Point.up].mask &= 0b11101111;
        grid[p + Point.right].mask &= 0b10111111;
        grid[p + Point.down].mask &= 0b11111110;
        grid[p + Point.left].mask &= 0b11111011;

        grid[p + Point.up + Point.right].mask &= 0b11011111;
        grid[p + Point.down + Point.right].mask &= 0b01111111;
        grid[p + Point.down + Point.left].mask &= 0b11111101;
        grid[p + Point.up + Point.left].mask &= 0b11110111;
    }

    /// <summary>
    /// Picks a prefab and a Y rotation for the cell from its neighbour mask; the prefab variant is
    /// taken from the cell's group.
    /// </summary>
    void ChooseRoadPrefab(GridCell cell)
    {
        CellMask cellMask;
        uint mask = cell.mask;

        if (!cell.isRoad)
        {
            // Wall cells: every loaded mask that matches the neighbour bits is a candidate, and
            // one is chosen at random.
            currentCellMasks.Clear();

            foreach (CellMask roadMask in cellMasks)
            {
                if (roadMask.Matches(mask))
                {
                    currentCellMasks.Add(roadMask);
                }
            }

            if (currentCellMasks.Count == 0)
            {
                cellMask = invalidWall;
            }
            else
            {
                cellMask = currentCellMasks.SelectRandom();
            }
        }
        else if (((mask & 0b00000010) == 0b00000010 && ((mask & 0b00000001) == 0) ^ ((mask & 0b00000100) == 0)) ||
                 ((mask & 0b00001000) == 0b00001000 && ((mask & 0b00010000) == 0) ^ ((mask & 0b00000100) == 0)) ||
                 ((mask & 0b00100000) == 0b00100000 && ((mask & 0b00010000) == 0) ^ ((mask & 0b01000000) == 0)) ||
                 ((mask & 0b10000000) == 0b10000000 && ((mask & 0b00000001) == 0) ^ ((mask & 0b01000000) == 0)))
        {
            // A road cell is invalid when a diagonal neighbour is road but exactly one of the two
            // orthogonal cells flanking that diagonal is road. Example: road above and up-right,
            // with no road to the right. If neither or both flanking cells are road, the plain
            // road prefab is used.
            cellMask = invalidRoad;
        }
        else
        {
            cellMask = road;
        }

        // The group's enum value indexes the mask's prefab array, so every mask needs one prefab
        // per group.
        cell.road = cellMask.prefabs[(int)cell.group];
        cell.roadRotation = cellMask.rotation;
    }

    /// <summary>
    /// Segment cells are addressed relative to the segment's first row. Each grid cell is marked
    /// visitable so that the next group flood fill includes it.
    /// </summary>
    void CopySegmentToGrid(SegmentAsset segment, int zStart)
    {
        foreach(Point p in Grid.Rows(zStart, zStart + segment.Rows))
        {
            SegmentCell c = segment[p - Point.up * zStart];
            GridCell g = grid[p];

            g.SemiReset();
            g.isVisitable = true;
            g.point = p;

            SetRoadMask(p, c.isRoad);
            SetPickupPrefab(g, c.pickup);
            SetEnemyType(g, c.enemy);
        }
    }

    /// <summary>
    /// Road columns of a transition row: Full 1–25, Left 1–13, Middle 7–19, Right 13–25, Start
    /// none. Any other type behaves as Full.
    /// </summary>
    bool IsTransitionPointRoadFull(SegmentTransitionType type, int x)
    {
        switch (type)
        {
            case SegmentTransitionType.Full:
            default:
                return x > 0 && x < 26;
            case SegmentTransitionType.Start:
                return false;
            case SegmentTransitionType.Left:
                return x > 0 && x < 14;
            case SegmentTransitionType.Middle:
                return x > 6 && x < 20;
            case SegmentTransitionType.Right:
                return x > 12 && x < 26;
        }
    }

    /// <summary>
    /// Fills a single row with a transition pattern, so the rows below it see neighbour bits before
    /// the next segment is generated.
    /// </summary>
    void CopySegmentTransitionToRow(SegmentTransitionType type, int row)
    {
        foreach (Point p in Grid.Rows(row, row + 1))
        {
            SetRoadMask(p, IsTransitionPointRoadFull(type, p.x));
        }
    }

    /// <summary>
    /// Only road cells get a pickup; any other cell, or a type other than Pellet or Powerup, leaves
    /// the pickup null. In the Pellet case the rolls run in order: a big coin wins over a big
    /// pellet, which wins over a coin, and a plain pellet is the fallback.
    /// </summary>
    void SetPickupPrefab(GridCell cell, PickupType type)
    {
        Poolable pickupProp = null;

        if (cell.isRoad)
        {
            switch (type)
            {
                case PickupType.Pellet:
                    float val = UnityEngine.Random.value;
                    if (bigCoinSpawnChance.NextBool())
                    {
                        pickupProp = bigCoinPickupPrefab;
                    }
                    else if(bigPelletSpawnChance.NextBool())
                    {
                        pickupProp = bigPelletPickupPrefab;
                    }
                    else if (coinSpawnChance.NextBool())
                    {
                        pickupProp = coinPickupPrefab;
                    }
                    else
                    {
                        pickupProp = pelletPrefab;
                    }
                    break;
                case PickupType.Powerup:
                    if(powerupSpawnChance.NextBool())
                    {
                        pickupProp = powerPelletPrefab;
                    }
                    else 
                    {
                        pickupProp = pelletPrefab;
                    }
                    break;
            }
        }

        cell.pickup = pickupProp;
    }

    /// <summary>
    /// The Enemies list is indexed by the enum value minus one. The cell gets an enemy only when
    /// the spawn roll succeeds.
    /// </summary>
    void SetEnemyType(GridCell cell, EnemyType type)
    {
        if (type != EnemyType.None)
        {
            EnemyInfo enemyInfo = enemyInfoAsset.Enemies[(int)type - 1];

            if (enemySpawnChance.NextBool())
            {
                cell.enemy = enemyInfo;
            }
        }
    }

    /// <summary>
    /// Groups connected non-road cells. From each unvisited cell, a breadth-first flood fill moves
    /// to the neighbour on each side where the mask shows no road, using cellGroup as its queue. A
    /// group that steps right from column 26 or left from column 0 becomes Grass; all other groups
    /// are Pavement.
    /// </summary>
    void ChooseRoadGroupsForRows(int zStart, int zEnd)
    {
        foreach (Point p in Grid.Rows(zStart, zEnd))
        {
            GridCell cell = grid[p];

            if (cell.isRoad || !cell.isVisitable) continue;

            GridCellGroup gridCellGroup = GridCellGroup.Pavement;

            AddCellToCellGroup(cell);

            // The list grows while it is walked, which makes it a queue; indexing by i avoids
            // changing a collection inside foreach.
            for (int i = 0; i < cellGroup.Count; i++)
            {
                var currCell = cellGroup[i];

                if ((currCell.mask & 0b00000001) == 0)
                {
                    AddCellToCellGroup(grid[currCell.point + Point.up]);
                }
                if ((currCell.mask & 0b00010000) == 0)
                {
                    AddCellToCellGroup(grid[currCell.point + Point.down]);
                }
                if((currCell.mask & 0b00000100) == 0)
                {
                    AddCellToCellGroup(grid[currCell.point + Point.right]);

                    if(currCell.point.x == 26)
                    {
                        gridCellGroup = GridCellGroup.Grass;
                    }
                }
                if((currCell.mask & 0b01000000) == 0)
                {
                    AddCellToCellGroup(grid[currCell.point + Point.left]);

                    if (currCell.point.x == 0)
                    {
                        gridCellGroup = GridCellGroup.Grass;
                    }
                }
            }

            foreach (GridCell inCell in cellGroup)
            {
                inCell.group = gridCellGroup;
            }

            cellGroup.Clear();
        }
    }

    /// <summary>
    /// Clearing isVisitable as the cell is queued makes each cell join exactly one group.
    /// </summary>
    void AddCellToCellGroup(GridCell cell)
    {
        if (cell.isVisitable)
        {
            cell.isVisitable = false;
            cellGroup.Add(cell);
        }
    }

    void ChooseRoadPrefabsForRows(int zStart, int zEnd)
    {
        foreach (Point p in Grid.Rows(zStart, zEnd))
        {
            ChooseRoadPrefab(grid[p]);
        }
    }

    void ChoosePropPrefabsForRows(int zStart, int zEnd)
    {
        props.ChoosePropsForRows(zStart, zEnd);
        ChooseTunnelPropPrefabsForRows(zStart, zEnd);
    }

    /// <summary>
    /// Scans column 0 of the rows. A road cell there whose left neighbour is also road gets the
    /// left tunnel prop, and that neighbour gets the right tunnel prop.
    /// </summary>
    void ChooseTunnelPropPrefabsForRows(int zStart, int zEnd)
    {
        foreach (Point p in Grid.Rectangle(new Point(0, zStart), new Point(1, zEnd)))
        {
            GridCell cell = grid[p];

            if(cell.isRoad && (cell.mask & 0b01000000) != 0)
            {
                GridCell otherCell = grid[p + Point.left];

                cell.prop = leftTunnelPrefab;
                cell.propPosition = Vector3.zero;

                otherCell.prop = rightTunnelPrefab;
                otherCell.propPosition = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Puts the start prop on the origin cell and marks that cell as holding a prop.
    /// </summary>
    void ChooseStartingSegmentPrefabs()
    {
        var startTile = grid[Point.zero];

        startTile.prop = startCellPrefab;
        startTile.propPosition = Vector3.zero;
        startTile.isProp = true;
    }

    /// <summary>
    /// Appends one segment at row zLength. The two rows above it are filled with the segment's
    /// upper transition and an empty Start row, which gives its top rows provisional neighbour
    /// bits; the next segment overwrites both rows.
    /// </summary>
    void ApplySegment(SegmentAsset segment)
    {
        segmentTracker.AddSegment(zLength, zLength + segment.Rows, segment.Name);

        ApplySegmentSpawnChances(segment);
        
        CopySegmentToGrid(segment, zLength);
        CopySegmentTransitionToRow(segment.UpperTransitionType, zLength + segment.Rows);
        CopySegmentTransitionToRow(SegmentTransitionType.Start, zLength + segment.Rows + 1);

        if (segment.LowerTransitionType == SegmentTransitionType.Start)
        {
            ChooseStartingSegmentPrefabs();
        }

        // Choosing groups, prefabs and props starts one row below the new segment. This way the
        // previous segment's top row is chosen again now that the real rows above it exist.
        int startRow = zLength - 1;
        int endRow = zLength + segment.Rows - 1;

        zLength += segment.Rows;

        ChooseRoadGroupsForRows(startRow, endRow);
        ChooseRoadPrefabsForRows(startRow, endRow);
        ChoosePropPrefabsForRows(startRow, endRow);
    }

    /// <summary>
    /// Adds this segment's slots to each counter. Coins only get the pellet slots that big coins
    /// and big pellets are not already expected to take.
    /// </summary>
    void ApplySegmentSpawnChances(SegmentAsset segment)
    {
        SegmentCounts counts = segment.Counts;
        enemySpawnChance.IncrementSpawnChance(counts.enemyCount);
        powerupSpawnChance.IncrementSpawnChance(counts.powerupCount);
        bigCoinSpawnChance.IncrementSpawnChance(counts.pelletCount);
        bigPelletSpawnChance.IncrementSpawnChance(counts.pelletCount);
        coinSpawnChance.IncrementSpawnChance(counts.pelletCount - bigCoinSpawnChance.ExpectedSpawnCount - bigPelletSpawnChance.ExpectedSpawnCount);
    }

    /// <summary>
    /// A cell field holds a prefab until its row is spawned and the live instance afterwards.
    /// Despawning returns the instance to the pool and swaps the field back to its Prefab, so the
    /// row can spawn again when it comes back into view.
    /// </summary>
    void DespawnCell(Point point)
    {
        GridCell cell = grid[point];

        if (cell.road != null)
        {
            ObjectPool.Despawn(cell.road);

            if(cell.road.Prefab != null)
            {
                cell.road = cell.road.Prefab;
            }
        }

        if (cell.pickup != null)
        {
            ObjectPool.Despawn(cell.pickup);

            if (cell.pickup.Prefab != null)
            {
                cell.pickup = cell.pickup.Prefab;
            }
        }

        if (cell.prop != null)
        {
            ObjectPool.Despawn(cell.prop);

            if (cell.prop.Prefab != null)
            {
                cell.prop = cell.prop.Prefab;
            }
        }
    }

    /// <summary>
    /// Turns the cell's stored prefabs into pooled instances and keeps those instances in the cell
    /// for DespawnCell. A null spawn result leaves the field unchanged.
    /// </summary>
    void SpawnCell(Point point)
    {
        GridCell cell = grid[point];

        // roadRotation is an angle in degrees about the world Y axis.
        Poolable road = ObjectPool.Spawn(cell.road, point, Quaternion.AngleAxis(cell.roadRotation, Vector3.up), transform);

        if (road != null)
        {
            cell.road = road;
        }

        Poolable pickup = ObjectPool.Spawn(cell.pickup, point, transform);

        if (pickup != null)
        {
            cell.pickup = pickup;
        }

        // The enemy reference is cleared after spawning, so an enemy appears only once even if its
        // row is despawned and spawned again.
        if (cell.enemy != null)
        {
            var enemy = (Enemy)ObjectPool.Spawn(cell.enemy.prefab, point, transform);

            enemy.SetRig(GetEnemyRigPrefab(cell.enemy));

            cell.enemy = null;
        }

        Poolable prop = ObjectPool.Spawn(cell.prop, point + cell.propPosition, transform);

        if (prop != null)
        {
            cell.prop = prop;
        }
    }

    /// <summary>
    /// Round robin over the enemy's alternate rigs that skips the rig the player currently uses.
    /// With 3 rigs at index 1, where rig 1 is the player's, rig 2 is returned and the index wraps
    /// to 0. The index lives on the EnemyInfo, so the rotation carries over between spawns. With
    /// only one rig, that rig is returned even if it matches.
    /// </summary>
    Poolable GetEnemyRigPrefab(EnemyInfo enemyInfo)
    {
        Poolable prefab = enemyInfo.alternateRigPrefabs[enemyInfo.rigPrefabIndex];

        if(prefab == CharacterManager.Instance.SelectedCharacter.Player)
        {
            enemyInfo.rigPrefabIndex = (enemyInfo.rigPrefabIndex + 1) % enemyInfo.alternateRigPrefabs.Length;
            prefab = enemyInfo.alternateRigPrefabs[enemyInfo.rigPrefabIndex];
        }

        enemyInfo.rigPrefabIndex = (enemyInfo.rigPrefabIndex + 1) % enemyInfo.alternateRigPrefabs.Length;

        return prefab;
    }

    /// <summary>
    /// Calls are removed outside the editor; it attaches a CellInfo that links a spawned object to
    /// its grid cell.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void AddCellInfo(Component cell, GridCell gridCell)
    {
        CellInfo info = cell.GetComponent<CellInfo>();

        if (info == null)
        {
            info = cell.gameObject.AddComponent<CellInfo>();
        }

        info.cell = gridCell;
    }

    /// <summary>
    /// Moves one visible edge to zNew. Segments are generated first until zLength passes zNew, so
    /// every row about to spawn exists. direction is +1 for the upper edge and -1 for the lower
    /// one. A row range from the old edge to the new one that runs in that direction is spawned,
    /// and a range from the new edge back to the old one is despawned.
    /// </summary>
    void SpawnOrDespawnGrid(ref int zVisible, int zNew, int direction)
    {
        while (zLength <= zNew)
        {
            ApplySegment(NextSegment());
        }

        var despawnRows = Grid.Rows(zNew, zVisible);

        if (despawnRows.Direction == direction)
        {
            foreach (Point p in despawnRows)
            {
                DespawnCell(p);
            }
        }

        var spawnRows = Grid.Rows(zVisible, zNew);

        if (spawnRows.Direction == direction)
        {
            foreach (Point p in spawnRows)
            {
                SpawnCell(p);
            }
        }

        SpawnOrDespawnSideGrid(zVisible, zNew, direction);

        // The edge is stored only after the side grid pass, which needs both the old and the new
        // value.
        zVisible = zNew;
    }

    /// <summary>
    /// Side scenery comes in 32-row blocks, and an offset of 31 in the direction of travel rounds
    /// each edge to a block. Example: the upper edge moves from 30 to 33; (30+31)&gt;&gt;5 = 1 and
    /// (33+31)&gt;&gt;5 = 2, so block 1 spawns at z = 32. The lower edge uses -31 and runs the
    /// loops the other way. Blocks eight apart share one slot.
    /// </summary>
    void SpawnOrDespawnSideGrid(int zVisible, int zNew, int direction)
    {
        int offset = (sideCellHeight - 1) * direction;

        int oldZLock = (zVisible + offset) >> sideCellHeightPower;
        int newZLock = (zNew + offset) >> sideCellHeightPower;

        for (int z = oldZLock - direction; z * direction >= newZLock * direction; z -= direction)
        { 
            int sideGridIndex = z & (sideGridLength - 1);
            // Despawn's return value goes back into the slot, and Spawn is later given whatever
            // the slot holds.
            sideGrid[sideGridIndex] = ObjectPool.Despawn(sideGrid[sideGridIndex]);
        }

        for (int z = oldZLock; z * direction < newZLock * direction; z += direction)
        {
            int sideGridIndex = z & (sideGridLength - 1);
            sideGrid[sideGridIndex] = ObjectPool.Spawn(sideGrid[sideGridIndex], new Vector3(0, 0, z * sideCellHeight), transform);
        }
    }

    /// <summary>
    /// Picks a random segment whose lower transition matches the previous upper one and remembers
    /// its upper transition for the next call.
    /// </summary>
    SegmentAsset NextSegment()
    {
        SegmentAsset segment = segments[(int)nextSegmentType].SelectRandom();

        nextSegmentType = segment.UpperTransitionType;

        return segment;
    }

    /// <summary>
    /// Gives the player the selected character's rig and has the garage scene switch too.
    /// </summary>
    public void SwitchCharacter()
    {
        playerInstance.SetRig(CharacterManager.Instance.SelectedCharacter.Player);
        GarageScene.Instance.SwitchCharacter();
    }

    /// <summary>
    /// True when two road neighbours meet at a right angle: up and right, right and down, down and
    /// left, or left and up.
    /// </summary>
    bool IsCorner(uint mask)
    {
        return (mask & 0b00000101) == 0b00000101 ||
               (mask & 0b00010100) == 0b00010100 ||
               (mask & 0b01010000) == 0b01010000 ||
               (mask & 0b01000001) == 0b01000001;
    }

    /// <summary>
    /// Latches isPlaying on the first call; repeated calls do nothing until Die or Clear clears it.
    /// </summary>
    public void TriggerGameStart()
    {
        if(!isPlaying)
        {
            isPlaying = true;
            OnGameStartTrigger.Invoke();
        }
    }

    public void TriggerPlayerMoved()
    {
        OnPlayerMove.Invoke();
    }

    public bool IsPlaying { get { return isPlaying; } }
    /// <summary>
    /// Input is accepted only after StartGame and while the in-game HUD is the active panel.
    /// </summary>
    public bool IsInputEnabled { get { return isStarted && PanelManager.Instance.GetActivePanel() == PanelManager.Instance.GetPanel<InGameHUDPanel>(); } }
    /// <summary>
    /// False while the garage is shown, because ShowGarage(true) disables the game camera.
    /// </summary>
    public bool IsInGame { get { return gameCamera.enabled && !isEditing; } }

    public void ScorePoints(int points)
    {
        score.Value += points;
    }

    /// <summary>
    /// Stops play at once and turns on the crash camera. OnPlayerDie listeners run immediately;
    /// EndGame and the post-game panel follow 0.75 seconds later.
    /// </summary>
    public void Die()
    {
        MKAudioManager.Play("fail", "Sounds");

        isStarted = false;
        isPlaying = false;

        crashCameraCinemachine.enabled = true;
		DOVirtual.DelayedCall(0.75f, EndGame);
		OnPlayerDie.Invoke();
    }

    /// <summary>
    /// Reports game completion to the FTU manager before showing the post-game panel.
    /// </summary>
    public void EndGame()
    {
        FTUManager.Instance.FTUTriggerOccured(FTUManager.FTUTriggers.GameComplete);
		PanelManager.Instance.ShowPanel<PostGamePanel>();
		OnGameEnd.Invoke();
    }

    public void RestartGame()
    {
        Clear();
        InitializeGame();
    }

    /// <summary>
    /// The restart runs only once the transition panel calls back through
    /// TransitionDoorsClosedRestart.
    /// </summary>
    public void RestartAndPlay()
    {
        TransitionPanel.Instance.Show(TransitionDoorsClosedRestart);
    }

    void TransitionDoorsClosedRestart()
    {
        StartCoroutine(RestartAndPlayIE());
    }

    /// <summary>
    /// Each step waits one frame, so the rebuilt level and the closed main menu settle before
    /// StartGame.
    /// </summary>
    IEnumerator RestartAndPlayIE()
    {
        RestartGame();
        yield return null;
        PanelManager.Instance.GetPanel<MainMenuPanel>().Close();
        yield return null;
        StartGame();
    }

    /// <summary>
    /// Returns the level to its empty state. Spawn chances go back to defaults before
    /// InitializeGame applies this game's settings, side grid slots revert to the prefab and every
    /// active pooled child is despawned.
    /// </summary>
    void Clear()
    {
        grid.Clear();

        zLength = 0;
        zVisibleMax = 0;
        zVisibleMin = -1;
        nextSegmentType = SegmentTransitionType.Start;

        crashCameraCinemachine.enabled = false;

        isPlaying = false;
        isStarted = false;
        powerupSpawnChance.Reset(1.0f);
        enemySpawnChance.Reset(1.0f);
        coinSpawnChance.Reset(0);
        bigCoinSpawnChance.Reset(0);
        bigPelletSpawnChance.Reset(0);
        score.Value = 0;

        for (int i = 0; i < sideGrid.Length; i++)
        {
                ObjectPool.Despawn(sideGrid[i]);
                sideGrid[i] = sideCellPrefab;
        }

        // Children are walked from last to first, so the loop stays valid if despawning removes a
        // child from this transform.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            var child = transform.GetChild(i).GetComponent<Poolable>();

            if (child != null && child.gameObject.activeSelf)
            {
                ObjectPool.Despawn(child);
            }
        }

        OnGameReset.Invoke();

        PanelManager.Instance.ResetActivePanels();
    }

    /// <summary>
    /// Spawns the player at point (13, 6), shows the garage and the menu, and configures every
    /// spawn counter that Clear has reset. Passive boosts raise the multipliers. Big coins appear
    /// only with the doubler, at 0.5. Big pellets get twenty times the BigPellets bonus, which is
    /// zero without that boost.
    /// </summary>
    void InitializeGame()
    {
        playerInstance = (Player)ObjectPool.Spawn(playerInstance, new Point(13, 6), transform);
        playerInstance.SetRig(CharacterManager.Instance.SelectedCharacter.Player);

        ShowGarage(true);

        PanelManager.Instance.ShowPanel<InGameHUDPanel>();
        PanelManager.Instance.ShowPanel<MainMenuPanel>();

        enemySpawnChance.Set(enemyInfoAsset.EnemySpawnChance, 1.0f);
        enemySpawnChance.SpawnChanceIncrement = enemySpawnIncrement.Value;
        
        powerupSpawnChance.Set(enemyInfoAsset.PowerupSpawnChance, 1 + GetPassiveBonus(BoostType.BoostNumber));
        coinSpawnChance.Set(enemyInfoAsset.CoinSpawnChance, 1 + GetPassiveBonus(BoostType.NumberCoins));
        bigCoinSpawnChance.Set(enemyInfoAsset.CoinSpawnChance, PlayerManager.Instance.HasDoubler ? bigCoinSpawnMultiplier : 0);
        bigPelletSpawnChance.Set(enemyInfoAsset.CoinSpawnChance, GetPassiveBonus(BoostType.BigPellets) * 20);
        // The power pellet prefab comes from the selected character's active boost, so
        // SetPickupPrefab places that character's version.
        powerPelletPrefab = CharacterManager.Instance.SelectedCharacter.ActiveBoost.GameSprite;
    }

    /// <summary>
    /// Passing true shows the garage: the game camera and its virtual camera turn off and garage
    /// music plays; false does the reverse. The garage camera is toggled only when a GarageScene
    /// exists.
    /// </summary>
    void ShowGarage(bool show)
    {
        gameCamera.enabled = !show;
        gameCameraCinemachine.enabled = !show;

		if(show)
			PlayBackgroundMusic(BackGroundMusicType.Garage);
		else
			PlayBackgroundMusic(BackGroundMusicType.InGame);

        if(GarageScene.Instance != null)
            GarageScene.Instance.ShowCamera(show);
    }

    void PlayBackgroundMusic(BackGroundMusicType musicType)
    {
        // Any running in-game music coroutine and all audio are stopped first, so the new track
        // never overlaps the old one.
        if(inGameMusicCoroutine != null)
            StopCoroutine(inGameMusicCoroutine);
        
        MKAudioManager.StopAll(0);

        switch (musicType)
        {
            case BackGroundMusicType.Garage:
                MKAudioManager.PlayMusic(garageBackgroundMusic, 0.2f);
                break;
            case BackGroundMusicType.InGame:
                if(inGameMusicCoroutine != null)
                    StopCoroutine(inGameMusicCoroutine);
                inGameMusicCoroutine = StartCoroutine(PlayInGameMusic());
                break;
        }
    }

    /// <summary>
    /// With music enabled, the intro plays and the loop starts once the intro finishes; with music
    /// disabled, the intro is skipped.
    /// </summary>
    IEnumerator PlayInGameMusic()
    {
        if(MKAudioManager.MusicEnabled)
        {
            var intro = MKAudioManager.Play(inGameIntroMusic);
            while (intro.isPlaying)
            {
                yield return null;
            }
        }
		MKAudioManager.PlayMusic(inGameMusic, 0);
    }

    /// <summary>
    /// Returns the level-scaled passive boost value when the selected character's passive boost is
    /// of this type, and 0 otherwise.
    /// </summary>
    float GetPassiveBonus(BoostType type)
    {
        var character = CharacterManager.Instance.SelectedCharacter;
        if (character.PassiveBoost.Type == type)
        {
            return character.PassiveBoost.CalculateBoostValue(character.Level);
        }
        return 0;
    }

	/// <summary>
	/// Rebuilds the level at once and starts play when the transition panel calls back.
	/// </summary>
	public void MainMenuPlay()
	{
        RestartGame();
		TransitionPanel.Instance.Show(StartGame);
	}

    /// <summary>
    /// Marks the character as played, closes the puzzle panel and leaves the garage. isStarted
    /// enables input, while IsPlaying waits for TriggerGameStart.
    /// </summary>
    public void StartGame()
    {
        CharacterManager.Instance.Played();

        PanelManager.Instance.GetPanel<PuzzlePanel>().Close();

        ShowGarage(false);

        isStarted = true;

        OnGameStart.Invoke();
    }

    void ClearEnemies()
    {
        for (int i = enemies.Count - 1; i >= 0; i--)
        {
            ObjectPool.Despawn(enemies[i]);
        }
    }

    /// <summary>
    /// Keeps this list and the player's own enemy list in step; RemoveEnemy undoes both.
    /// </summary>
    public void AddEnemy(Enemy enemy)
    {
        enemies.Add(enemy);
        Player.Instance.AddEnemy(enemy);
    }

    public void RemoveEnemy(Enemy enemy)
    {
        enemies.Remove(enemy);
        Player.Instance.RemoveEnemy(enemy);
    }

    public List<Enemy> Enemies { get { return enemies; } }

    /// <summary>
    /// Editor-only check that logs an error when the list's membership differs from containsEnemy.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void CheckContainsEnemy(Enemy enemy, bool containsEnemy)
    {
        if(enemies.Contains(enemy) != containsEnemy)
        {
            Debug.LogError("Error while " + (containsEnemy ? "removing" : "adding") + " enemy: " + enemy.name);
        }
    }

    public void PlaySFXTurn()
    {
        if(sfxCharacterTurns.Length < 1)
            return;

        // Chooses one entry of sfxCharacterTurns at random.
        int i = UnityEngine.Random.Range(0, sfxCharacterTurns.Length);
        MKAudioManager.Play(sfxCharacterTurns[i], "Sounds");
    }

    public static void DisableDebugMode()
    {
        debugMode = false;
    }

    public void PauseGame()
    {
        PanelManager.Instance.GetPanel<InGameHUDPanel>().OnBackButtonPressed();
    }

    /// <summary>
    /// Both backgrounding and losing focus go through PauseGame, which presses the HUD's back
    /// button.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        if(paused)
        {
            PauseGame();
        }
    }
    
    void OnApplicationFocus(bool focus)
    {
        if(!focus)
        {
            PauseGame();
        }
    }
}
