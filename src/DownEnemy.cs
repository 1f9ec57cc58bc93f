/*
 * An enemy that starts in its randomly chosen direction and, at each cell, prefers the turn
 * leading to direction index 2. It then orders the two side turns by the player's x offset,
 * falling back to the base flee logic while scared.
 */
using UnityEngine;

public sealed class DownEnemy : Enemy {
  // Game variables

  // Constructors

  public DownEnemy()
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

    int dir = direction.DirectionIndex;

    int priIndex = 0;

    if(PersistentSweep) {
      PriorityAwayFromPlayerVertical(priIndex++);
    } else {
      // A delta that normalizes to 2 would be a reversal. It is skipped here and left to the
      // TryMove(2) fallback in Enemy.OnCentered.
      int back = Point.NormalizeRotationIndex(2 - dir);
      if(back != 2)
        priority[priIndex++] = back;
    }

    int left = Point.NormalizeRotationIndex(1 - dir);
    int right = Point.NormalizeRotationIndex(3 - dir);

    if(left != 2 && right != 2) {
      // A positive offset puts the left delta first. A tie is decided at random.
      int deltaZ = Player.Instance.Point.x - point.x;

      if(IsScared)
        deltaZ *= -1;

      if(deltaZ > 0 || (deltaZ == 0 && TieBreaker)) {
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

    // When the first two entries are distinct deltas among -1, 0 and 1, this yields the third,
    // because the three sum to zero.
    priority[2] = -(priority[0] + priority[1]);
  }
}
