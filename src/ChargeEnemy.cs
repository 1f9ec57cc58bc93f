/*
 * An enemy that waits on a cell until it has an unbroken straight line to the player, then charges
 * that way without turning. On hitting a wall it waits chargeCooldown seconds before it can charge
 * again.
 */
using UnityEngine;

public sealed class ChargeEnemy : Enemy {
  // Game variables
  private float chargeCooldownTimer = 0;

  [SerializeField] private float chargeCooldown = 0.5f;

  protected override void OnCentered()
  {
    // A living charger skips the base turn logic, so it keeps its heading until a wall.
    if(this.isDead)
      base.OnCentered();
  }

  protected override void Update()
  {
    Point dir;
    if(!isDead && isCentered && this.direction == Point.zero && !IsScared && !IsSlowed && !CantDetectPlayer && chargeCooldownTimer <= 0 && this.LineOfSight(this.point, Player.Instance.Point, out dir))
      queuedDirection = dir;

    if(chargeCooldownTimer > 0)
      chargeCooldownTimer -= Time.deltaTime;

    base.Update();
  }

  protected override void OnHitWall()
  {
    base.OnHitWall();
    chargeCooldownTimer = chargeCooldown;
  }

  public override void OnSpawn()
  {
    base.OnSpawn();
    chargeCooldownTimer = 0;
  }

  private bool LineOfSight(Point start, Point end, out Point direction)
  {
    // For diagonal offsets the sign has two non-zero parts, for example (1,1) with sum 2 or (1,-1)
    // with sum 0, so only straight lines qualify.
    direction = (end - start).Sign;

    Grid grid = game.Grid;

    int mask = direction.DirectionMask;

    if(Mathf.Abs(direction.Sum) == 1) {
      foreach(var p in Grid.Line(start, direction)) {
        if(p == end)
          return true;

        // Each cell walked must be open in the travel direction. The first closed cell blocks
        // sight.
        if((grid[p].mask & mask) == 0)
          return false;
      }
    }

    return false;
  }
}
