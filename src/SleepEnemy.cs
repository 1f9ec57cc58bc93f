/*
 * A TeethEnemy variant that sleeps in place with asleepObject shown. When the player comes within
 * 5 cells while it is centered and idle, it plays Wake and waits wakeUpDelay. It then chases for a
 * random number of cells and sleeps again. The player must leave the 5-cell range before another
 * approach can wake it.
 */
using UnityEngine;

public sealed class SleepEnemy : TeethEnemy {
  [SerializeField] private GameObject asleepObject = null;

  [SerializeField] private int awakeMovesMin = 10;
  [SerializeField] private int awakeMovesMax = 20;

  [SerializeField] private float wakeUpDelay = 0.75f;

  private int awakeMoves;
  private float wakeUpTimer;

  private bool stopped;

  private bool playerInRange;
  private bool playerLeftRange;

  public override void OnSpawn()
  {
    base.OnSpawn();

    queuedDirection = Point.zero;
    EnableSleepEffect(true);

    playerInRange = false;
    // Starts as if the player had already left, so the first approach wakes it.
    playerLeftRange = true;
  }

  public override void OnDespawn()
  {
    base.OnDespawn();
    awakeMoves = 0;
    wakeUpTimer = 0;
  }

  protected override void Update() {
    // Restores the sleep effect once an external stop ends.
    if(!IsStopped && stopped) {
      EnableSleepEffect(true);
      stopped = false;
    }

    if (IsStopped) {
      stopped = true;
      EnableSleepEffect(false);
    } else {
      // Checked only while it is asleep on a cell with no moves left.
      if(!isDead && isCentered && direction == Point.zero && !IsSlowed && !CantDetectPlayer && awakeMoves <= 0) {
        playerInRange = Point.Distance(point, Player.Instance.Point) <= 5;

        if(wakeUpTimer > 0) {
          wakeUpTimer -= Time.deltaTime;
          if (wakeUpTimer <= 0) {
            // The integer maximum is exclusive, so with the defaults this gives 10 to 19 moves.
            awakeMoves = UnityEngine.Random.Range(awakeMovesMin, awakeMovesMax);
            OnCentered();
          }
        } else if(playerInRange && playerLeftRange) {
          playerLeftRange = false;
          animator.SetTrigger("Wake");
          wakeUpTimer = wakeUpDelay;
          EnableSleepEffect(false);
        } else if(!playerInRange) {
          playerLeftRange = true;
        }
      }
    }

    base.Update();
  }

  protected override void OnCentered()
  {
    if(isDead) {
      EnableSleepEffect(false);
      base.OnCentered();
    } else if(awakeMoves-- <= 0) {
      // A zero direction keeps Enemy.OnCentered from moving and satisfies the sleep check in
      // Update.
      direction = Point.zero;

      EnableSleepEffect(true);
    } else {
      base.OnCentered();
    }
  }

  private void EnableSleepEffect(bool sleep) {
    asleepObject.SetActive(sleep);
  }
}
