/*
 * The timer of one active boost, on an object named like its Boost asset. While it counts, the
 * selected car's active boost acts on every live enemy (new ones too); when it stops, the effect
 * is taken off again. Every start and stop is shown on the HUD.
 */
using UnityEngine;

public class Powerup : MonoBehaviour
{
    Timer timer = new Timer();

    public Timer Timer { get { return timer; } }

    void Awake()
    {
        timer.AddCountingListener(OnCountingChanged);
    }

    void Start()
    {
        Game.Instance.OnPlayerDie.AddListener(timer.ResetCount);
        Game.Instance.OnGameReset.AddListener(timer.ResetCount);
    }

    void Update()
    {
        timer.Update();

        if (timer.Counting)
        {
            Apply(true);
        }
    }

    void OnCountingChanged()
    {
        if (!timer.Counting)
        {
            Apply(false);
        }

        PanelManager.Instance.GetPanel<InGameHUDPanel>().PowerupTimerActivate(this);
    }

    /// <summary>
    /// The player's side of each boost (Ghost, JumpOver, Magnet, ClearBoard's sweeper and the
    /// score multiplier) is in Player.
    /// </summary>
    void Apply(bool on)
    {
        BoostType type = CharacterManager.Instance.SelectedCharacter.ActiveBoost.Type;

        foreach (Enemy enemy in Game.Instance.Enemies)
        {
            switch (type)
            {
                case BoostType.Ghost:
                    enemy.CantDetectPlayer = on;
                    break;
                case BoostType.ClearBoard:
                    enemy.Sweep = on;
                    break;
                case BoostType.RunAway:
                    enemy.IsScared = on;
                    break;
                case BoostType.Snowfall:
                    enemy.IsSlowed = on;
                    break;
                case BoostType.Soundwave:
                    if (enemy.IsStopped != on)
                    {
                        enemy.IsStopped = on;
                        enemy.StartDancing(on);
                    }
                    break;
            }
        }
    }
}
