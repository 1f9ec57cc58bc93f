/*
 * Prefabs named by the game data in src/Resources. Each is a blank placeholder GameObject that the
 * host registers with Engine.RegisterPrefab(path, prefab) before the main scene is built; a field of
 * a Component type takes the component of that type on the registered object.
 *
 * Prefabs/Enemies/DumbEnemy, DownEnemy, ChargeEnemy, SleepEnemy, TeethEnemy   (EnemyInfo.json, in
 *   EnemyType order): the Enemy subclass of that name (it is the Poolable), tag Tag.Enemy, layer
 *   Enemy, a trigger SphereCollider and a kinematic Rigidbody; SleepEnemy also needs its
 *   asleepObject child GameObject.
 * Prefabs/Rigs/Cupcake, Lemonade, Popsicle, Taco, Watermelon, Lollipop, Pretzel, FlashyFashionista
 *   (CharacterObjects/*.json "player", and EnemyInfo.json "alternateRigPrefabs"): a car model, a
 *   Poolable with an Animator (SetRig spawns it as a child of the Player, Enemy or GaragePlayer).
 * Prefabs/PowerPellets/Ghost, ClearBoard, JumpOver, Magnet, RunAway, ActiveScoreMultiplier,
 *   Snowfall, Soundwave, Score, NumberCoins, BoostDuration, BoostNumber, BigPellets
 *   (Boosts/<name>.json "gameSprite"; one per Boost asset, the name of its BoostType): a power
 *   pellet, Poolable tagged Tag.PowerPellet. Game spawns the one of the selected car's active boost.
 * Prefabs/Cells/<mask>/Grass and Prefabs/Cells/<mask>/Pavement for the masks Solid, InnerCorner,
 *   Edge, Corner, Channel, End, Pillar (CellMasks/<mask>.json "prefabs", one per GridCellGroup):
 *   wall tiles, plain Poolable.
 * Prefabs/Props/Tree (Grass group), Prefabs/Props/Bench (Pavement group, 2x1)
 *   (PropMasks/*.json "prop"): plain Poolable.
 *
 * No data names the scene's own prefab fields; the host sets them (paths suggested):
 * Game.pelletPrefab Prefabs/Pickups/Pellet (Tag.Pellet), coinPickupPrefab Prefabs/Pickups/Coin
 *   (Tag.Coin), bigCoinPickupPrefab Prefabs/Pickups/BigCoin (Tag.BigCoin), bigPelletPickupPrefab
 *   Prefabs/Pickups/BigPellet (Tag.BigPellet): Poolable with that tag (Player collects by the cell's
 *   pickup tag, no collider needed); powerPelletPrefab: any power pellet above (InitializeGame
 *   replaces it with the selected car's); leftTunnelPrefab, rightTunnelPrefab, sideCellPrefab,
 *   startCellPrefab Prefabs/Cells/TunnelLeft, TunnelRight, Side, Start: plain Poolable.
 * Game.road, invalidRoad, invalidWall (CellMask, rotation 0): prefabs [Prefabs/Cells/Road/Grass,
 *   .../Road/Pavement], [.../InvalidRoad/...], [.../InvalidWall/...]: plain Poolable.
 * CoinStorm.coinPoolable, coinPurplePoolable Prefabs/UI/Coin, Prefabs/UI/CoinPurple: Poolable with
 *   a RectTransform.
 */
