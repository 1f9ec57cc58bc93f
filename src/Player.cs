/*
 * The player's car. Swipes queue its next turn while input is enabled, and it drives only while
 * the game is playing. It collects the pickup of every cell it reaches and clears it from the
 * grid, and dies on touching an enemy or the clouds unless the running boost protects it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Player : Vehicle
{
    const int pelletPoints = 1;
    const int bigPelletPoints = 10;
    const int bigCoinAmount = 5;
    const int eatEnemyPoints = 20;
    const int magnetRange = 2;
    const float sweeperRadius = 1.5f;

    static Player instance;
    public static Player Instance { get { return instance; } }

    List<Enemy> enemies = new List<Enemy>();

    /// <summary>
    /// Weapon-tagged trigger around the car, active while the ClearBoard boost runs; enemies that
    /// touch it die (Enemy.OnTriggerEnter).
    /// </summary>
    GameObject sweeper;

    protected override int DefaultLayer { get { return Layer.Player; } }
    protected override int FlashingLayer { get { return Layer.PlayerIgnoreEnemy; } }
    protected override string DefaultTag { get { return Tag.Player; } }
    protected override bool IsFlashing { get { return IsBoosting(BoostType.Ghost); } }
    protected override float Speed { get { return game.IsPlaying ? base.Speed : 0; } }

    void Awake()
    {
        instance = this;

        sweeper = new GameObject("Sweeper");
        sweeper.tag = Tag.Weapon;
        sweeper.AddComponent<SphereCollider>().radius = sweeperRadius;
        sweeper.transform.SetParent(transform, false);
        sweeper.SetActive(false);
    }

    void Start()
    {
        SwipeManager.Instance.OnSwipe.AddListener(OnSwipe);
    }

    void OnDestroy()
    {
        if (SwipeManager.Instance != null)
        {
            SwipeManager.Instance.OnSwipe.RemoveListener(OnSwipe);
        }
    }

    void OnSwipe(Point swipe)
    {
        if (!game.IsInputEnabled) return;

        game.TriggerGameStart();
        game.TriggerPlayerMoved();

        if (swipe != direction)
        {
            game.PlaySFXTurn();
        }

        queuedDirection = swipe;
    }

    protected override void Update()
    {
        sweeper.SetActive(IsBoosting(BoostType.ClearBoard));

        if (IsBoosting(BoostType.Magnet))
        {
            foreach (Point p in Grid.Rectangle(point - Point.one * magnetRange, point + Point.one * (magnetRange + 1)))
            {
                Collect(game.Grid[p]);
            }
        }

        base.Update();
    }

    protected override void OnCentered()
    {
        Collect(cell);
    }

    /// <summary>
    /// Scores or pays out the cell's pickup by its tag, then despawns it and empties the cell, so
    /// the row comes back without it when it is spawned again.
    /// </summary>
    void Collect(GridCell gridCell)
    {
        Poolable pickup = gridCell.pickup;

        if (pickup == null) return;

        int multiplier = IsBoosting(BoostType.ActiveScoreMultiplier) ? 2 : 1;

        switch (pickup.gameObject.tag)
        {
            case Tag.Pellet:
                game.ScorePoints(pelletPoints * multiplier);
                break;
            case Tag.BigPellet:
                game.ScorePoints(bigPelletPoints * multiplier);
                break;
            case Tag.Coin:
                PlayerManager.Instance.AddCoins(1);
                break;
            case Tag.BigCoin:
                PlayerManager.Instance.AddCoins(bigCoinAmount);
                break;
            case Tag.PowerPellet:
                SetActiveBoostTime();
                CharacterManager.Instance.ActiveBoostPowerup.Timer.StartCounting();
                break;
        }

        ObjectPool.Despawn(pickup);
        gridCell.pickup = null;
    }

    /// <summary>
    /// Only live enemies (those in the list) count. A scared one is eaten; an Enemy-tagged one
    /// kills unless Ghost, JumpOver or ClearBoard is running.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (!game.IsPlaying) return;

        if (other.CompareTag(Tag.Clouds))
        {
            game.Die();
            return;
        }

        Enemy enemy = other.GetComponentInParent<Enemy>();

        if (enemy == null || !enemies.Contains(enemy)) return;

        if (enemy.IsScared)
        {
            enemy.Die();
            game.ScorePoints(eatEnemyPoints);
        }
        else if (other.CompareTag(Tag.Enemy))
        {
            if (IsBoosting(BoostType.JumpOver))
            {
                enemy.HasBeenJumpedByPlayer = true;
            }
            else if (!IsBoosting(BoostType.Ghost) && !IsBoosting(BoostType.ClearBoard))
            {
                game.Die();
            }
        }
    }

    bool IsBoosting(BoostType type)
    {
        CharacterManager characters = CharacterManager.Instance;
        return characters.ActiveBoostPowerup != null && characters.ActiveBoostPowerup.Timer.Counting && characters.SelectedCharacter.ActiveBoost.Type == type;
    }

    public void AddEnemy(Enemy enemy)
    {
        enemies.Add(enemy);
    }

    public void RemoveEnemy(Enemy enemy)
    {
        enemies.Remove(enemy);
    }

    /// <summary>
    /// The active boost lasts its value at the car's level in seconds, longer by the passive
    /// fraction when the passive boost is BoostDuration.
    /// </summary>
    public void SetActiveBoostTime()
    {
        CharacterManager characters = CharacterManager.Instance;

        if (characters.ActiveBoostPowerup == null) return;

        CharacterObject character = characters.SelectedCharacter;
        int level = (int)character.Level;
        float time = character.ActiveBoost.CalculateBoostValue(level);

        if (character.PassiveBoost.Type == BoostType.BoostDuration)
        {
            time *= 1 + character.PassiveBoost.CalculateBoostValue(level);
        }

        characters.ActiveBoostPowerup.Timer.Set(time);
    }
}
