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
using System.Linq;
using UnityEngine;
using static Build;

static class Prefabs
{
    static readonly string[] cars = { "Cupcake", "Lemonade", "Popsicle", "Taco", "Watermelon", "Lollipop", "Pretzel", "FlashyFashionista" };
    static readonly string[] masks = { "Solid", "InnerCorner", "Edge", "Corner", "Channel", "End", "Pillar", "Road", "InvalidRoad", "InvalidWall" };

    /// <summary>A blank placeholder prefab under Prefabs/path.</summary>
    static GameObject Prefab<T>(string path, string tag = "Untagged", bool ui = false) where T : Poolable
    {
        var go = Make(path.Substring(path.LastIndexOf('/') + 1), ui: ui);
        go.tag = tag;
        go.Add<T>();
        Engine.RegisterPrefab("Prefabs/" + path, go);
        return go;
    }

    public static void Register()
    {
        foreach (var type in new[] { typeof(DumbEnemy), typeof(DownEnemy), typeof(ChargeEnemy), typeof(SleepEnemy), typeof(TeethEnemy) })
        {
            var go = Make(type.Name, ui: false);
            go.tag = Tag.Enemy;
            go.layer = Layer.Enemy;
            go.Add<SphereCollider>("radius", 0.4f);
            go.Add<Rigidbody>("isKinematic", true);
            var enemy = (Enemy)go.AddComponent(type);
            enemy.Set("speed", 3.5f);
            if (enemy is SleepEnemy) enemy.Set("asleepObject", Make("Asleep", go.transform, false));
            Engine.RegisterPrefab("Prefabs/Enemies/" + type.Name, go);
        }
        var idle = ScriptableObject.CreateInstance<RandomAnimationBehaviour>().Set("randomNumberParameter", "Idle", "randomChoices", 3);
        foreach (var car in cars)
        {
            var rig = Prefab<Poolable>("Rigs/" + car);
            Animator(rig, false, ("CharacterSwap", 1f, new StateMachineBehaviour[] { idle }), ("CharacterUnlock", 1f, null),
                ("CharacterLevelUp", 1f, null), ("Wake", 0.75f, null));
        }
        foreach (BoostType boost in System.Enum.GetValues(typeof(BoostType)))
            if (boost != BoostType.BigCoins) Prefab<Poolable>("PowerPellets/" + boost, Tag.PowerPellet);
        foreach (var mask in masks)
        {
            Prefab<Poolable>("Cells/" + mask + "/Grass");
            Prefab<Poolable>("Cells/" + mask + "/Pavement");
        }
        foreach (var cell in new[] { "Props/Tree", "Props/Bench", "Cells/TunnelLeft", "Cells/TunnelRight", "Cells/Side", "Cells/Start" })
            Prefab<Poolable>(cell);
        foreach (var pickup in new[] { Tag.Pellet, Tag.Coin, Tag.BigCoin, Tag.BigPellet })
            Prefab<Poolable>("Pickups/" + pickup, pickup);
        Prefab<Poolable>("UI/Coin", ui: true);
        Prefab<Poolable>("UI/CoinPurple", ui: true);
    }
}
