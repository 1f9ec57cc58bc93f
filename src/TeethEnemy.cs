/*
 * Chases the player by projecting the player's offset onto the current heading and its
 * perpendicular. While sweeping the projections are negated, and while scared the base logic is
 * used.
 */
using UnityEngine;

public class TeethEnemy : Enemy
{
  public TeethEnemy()
  {
  }

  public override void OnSpawn()
  {
    base.OnSpawn();
    queuedDirection = Point.Direction(DirectionIndex);
  }

  protected override void ChooseMovePriorities()
  {
    if(IsScared) {
      base.ChooseMovePriorities();
      return;
    }

    Point delta = (Player.Instance.Point - point);

    // Initial run
    if(direction == Point.zero) {
      direction = Point.Direction(delta.SlowDirectionIndex);
    }

    // Positive when the player lies ahead along the heading. The second projection is positive on
    // the OffsetDirection(1) side.
    int linePriority = Point.Scale(delta, direction).Sum;
    int parallelPriority = Point.Scale(delta, direction.OffsetDirection(1)).Sum;
    if(PersistentSweep) {
      linePriority *= -1;
      parallelPriority *= -1;
    }

    int priIndex = 0;

    // Straight (0) goes first when the player is more ahead than to the side. A tie is decided at
    // random.
    if(linePriority > Mathf.Abs(parallelPriority) || (linePriority == Mathf.Abs(parallelPriority) && TieBreaker)) {
      priority[priIndex++] = 0;
    }

    if(parallelPriority > 0 || (parallelPriority == 0 && TieBreaker)) {
      priority[priIndex] = 1;
    } else {
      priority[priIndex] = -1;
    }
    // The side turn toward the player's side comes first, with the opposite turn in the next slot.
    priority[1 + priIndex] = -priority[priIndex];

    if(priority[0] != 0) {
      // When straight was not first, it moves up to second unless the player is mostly behind. For
      // example, ahead 1 and side 3 gives 1, 0, -1.
      if(linePriority > -Mathf.Abs(parallelPriority) || (linePriority == -Mathf.Abs(parallelPriority) && TieBreaker))
        priority[1] = 0;
    }

    priority[2] = -(priority[0] + priority[1]);
  }
}
