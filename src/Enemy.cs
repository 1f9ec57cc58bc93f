/*
 * The base pooled enemy. It registers with Game once its rig is set and unregisters on death or
 * despawn. Each time it is centered on a cell, it fills priority with three direction deltas
 * relative to its heading and tries them in order, then a reversal. Dead enemies, and scared ones
 * near the player, share one flee routine here. Others use the subclass ChooseMovePriorities. A
 * death freezes the enemy for 0.7 seconds, then sends it off at speed 10 on the flashing layer.
 */
using UnityEngine;

public class Enemy : Vehicle {
  // Game variables
  protected bool isDead = false;
  private float deadTimer = 0;

  private bool hasBeenJumpedByPlayer;

  private bool persistentSweep = false;

  /// <summary>
  /// Holds direction deltas relative to the current heading, tried from index 0.
  /// </summary>
  protected int[] priority = new int[3];

  public bool HasBeenJumpedByPlayer {
    get { return hasBeenJumpedByPlayer; }
    set { hasBeenJumpedByPlayer = value; }
  }

  public override void OnSpawn()
  {
    base.OnSpawn();

    DirectionIndex = GetRandomDirection();
  }

  protected override void OnSetRig()
  {
    base.OnSetRig();
    Game.Instance.AddEnemy(this);
  }

  public override void OnDespawn()
  {
    // Dead enemies were already removed in Die, so only living ones are removed here.
    if(isDead) {
      isDead = false;
    } else {
      Game.Instance.RemoveEnemy(this);
    }

    IsSlowed = false;
    IsScared = false;
    IsStopped = false;

    Sweep = false;
    persistentSweep = false;
    hasBeenJumpedByPlayer = false;

    base.OnDespawn();
  }

  protected int GetRandomDirection()
  {
    // Counts down through the open exits. For example, with the exits at i = 1 and i = 3 open and
    // an offset of 1, i = 1 is skipped and 3 is returned. Returns 0 if no bit matches.
    int offset = Random.Range(0, cell.count);

    for(int i = 0; i < 4; i++) {
      if((cell.mask & (1 << (i * 2))) != 0) {
        if(--offset < 0)
          return i;
      }
    }

    return 0;
  }

  void OnTriggerEnter(Collider other)
  {
    if (other.CompareTag("Weapon")) {
      Die();
    } else if (other.CompareTag("Clouds")) {
      ObjectPool.Despawn(this);
    } else if (other.CompareTag("Player") && this.CompareTag("Untagged")) {
      stopTimer = 0.75f;
    }
  }

  protected override int DefaultLayer { get { return Layer.Enemy; } }

  protected override int FlashingLayer { get { return Layer.EnemyIgnorePlayer; } }

  protected override string DefaultTag { get { return "Enemy"; } }

  public bool IsSlowed {
    get; set;
  }

  public bool IsScared {
    get; set;
  }

  // Stops our timer and animation while scared(green)
  public bool IsStopped {
    get; set;
  }

  public bool CantDetectPlayer {
    get; set;
  }

  public bool Sweep {
    get; set;
  }

  public bool PersistentSweep { get { return persistentSweep; } }

  /// <summary>
  /// The checks run in order: the post-death freeze gives 0, death gives 10, stopped gives 0,
  /// slowed gives 40 percent of the base speed.
  /// </summary>
  protected override float Speed { get { return (deadTimer > 0 ? 0 : isDead ? 10 : IsStopped ? 0 : IsSlowed ? base.Speed * 0.4f : base.Speed); } }

  protected override bool IsFlashing { get { return IsScared || (persistentSweep && SweepRange() && isDead) || base.IsFlashing; } }

  public void Die() {
    // A kill while sweeping keeps the enemy in the persistent sweep state until despawn.
    if(Sweep)
      persistentSweep = true;

    isDead = true;

    deadTimer = 0.7f;

    UpdateLayer();
    Game.Instance.RemoveEnemy(this);

    if(animator != null) {
      animator.SetBool("IsDeadEnemy", true);
    }

    // Without Sweep, TryMove receives 2 - d and requests Direction(2). With Sweep it requests
    // Direction(2d). If that is blocked, OnCentered picks a route.
    int backIndex = Sweep ? direction.DirectionIndex : 2 - direction.DirectionIndex;

    if(!TryMove(backIndex)) {
      OnCentered();
    }
  }

  protected override void Update()
  {
    base.Update();
    if(deadTimer > 0) {
      deadTimer -= Time.deltaTime;
    }

    // Dead sweep victims within sweep range are despawned once they are more than 25 cells from
    // the player along z.
    if(persistentSweep && SweepRange() && isDead) {
      int deltaZ = Player.Instance.Point.z - point.z;
      if(deltaZ > 25 || deltaZ < -25)
        ObjectPool.Despawn(this);
    }
  }

  protected override void OnCentered()
  {
    // Scared enemies flee only within 10 cells of the player. Further away they use
    // ChooseMovePriorities.
    if(isDead || (IsScared && Point.Distance(Point, Player.Instance.Point) < 10)) {
      int dir = direction.DirectionIndex;

      int priIndex = 0;

      if((PersistentSweep && SweepRange()) || IsScared) {
        PriorityAwayFromPlayerVertical(priIndex++);
      } else {
        int back = Point.NormalizeRotationIndex(2 - dir);
        if(back != 2)
          priority[priIndex++] = back;
      }

      int left = Point.NormalizeRotationIndex(1 - dir);
      int right = Point.NormalizeRotationIndex(3 - dir);

      if(left != 2 && right != 2) {
        if(TieBreaker) {
          priority[priIndex++] = left;
          priority[priIndex++] = right;
        } else {
          priority[priIndex++] = right;
          priority[priIndex++] = left;
        }
      } else if(left != 2) {
        priority[priIndex++] = left;
      } else if(right != 2) {
        priority[priIndex++] = right;
      }

      priority[2] = -(priority[0] + priority[1]);
    } else {
      // Normal enemy movement
      ChooseMovePriorities();
    }

    // Stationary enemies, such as sleepers and chargers, do not move here unless they are
    // sweeping. They must set queuedDirection themselves.
    if(direction != Point.zero || PersistentSweep)
      if(!TryMove(priority[0]))
        if(!TryMove(priority[1]))
          if(!TryMove(priority[2]))
            if(TryMove(2))
              return;
  }

  /// <summary>
  /// Writes the delta that makes TryMove request Direction(2) when the player's z is greater, and
  /// Direction(4) otherwise. If that delta normalizes to 2, the slot keeps its previous value.
  /// </summary>
  public void PriorityAwayFromPlayerVertical(int index) {
    int deltaZ = Player.Instance.Point.z - point.z;
    if(deltaZ > 0) {
      int back = Point.NormalizeRotationIndex(2 - direction.DirectionIndex);
      if(back != 2)
        priority[index] = back;
    } else {
      int forward = Point.NormalizeRotationIndex(4 - direction.DirectionIndex);
      if(forward != 2)
        priority[index] = forward;
    }
  }

  public bool SweepRange() {
    return Point.Distance(Point, Player.Instance.Point) <= 30;
  }

  protected virtual void ChooseMovePriorities()
  {
  }

  private bool TryMove(int directionIndexDelta) {
    // The delta is added to the current direction index, and the result is queued only if CanMove
    // allows it.
    Point newDirection = Point.Direction(direction.DirectionIndex + directionIndexDelta);
    if(CanMove(newDirection)) {
      queuedDirection = newDirection;
      return true;
    }

    return false;
  }

  /// <summary>
  /// A fresh 50/50 draw on every read.
  /// </summary>
  protected bool TieBreaker { get { return Random.Range(0, 2) != 0; } }

  /// <summary>
  /// Dead enemies stay on the flashing layer, which ignores the player.
  /// </summary>
  protected override int CurrentLayer { get { return isDead ? FlashingLayer : base.CurrentLayer; } }

  public void StartDancing(bool dancing)
  {
    animator.SetBool("IsDancing", dancing);
  }
}
