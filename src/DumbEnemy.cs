/*
 * An enemy that normally tries its deltas in the fixed order -1, 0, 1. While sweeping, it orders
 * its turns by the player's position, and while scared it uses the base logic.
 */
using UnityEngine;

public sealed class DumbEnemy : Enemy {
  // Game variables

  // Constructors

  public DumbEnemy()
  {
  }

  public override void OnSpawn()
  {
    base.OnSpawn();

    // Resetting on spawn stops priorities left over from a previous pooled life from carrying
    // over.
    SetDefaultPriority();

    queuedDirection = Point.Direction(DirectionIndex);
  }

  void SetDefaultPriority() {
    priority[0] = -1;
    priority[1] = 0;
    priority[2] = 1;
  }

  protected override void ChooseMovePriorities()
  {
    if(PersistentSweep) {
      int priIndex = 0;

      int dir = direction.DirectionIndex;

      int deltaX = Player.Instance.Point.x - point.x;
      int deltaZ = Player.Instance.Point.z - point.z;

      int left = Point.NormalizeRotationIndex(1 - dir);
      int right = Point.NormalizeRotationIndex(3 - dir);

      // With the player at greater x, the right turn comes first unless it is a reversal.
      // Otherwise the left turn comes first.
      if(deltaX > 0 && right != 2) {
        priority[priIndex++] = right;
        priority[priIndex++] = left;
      } else if(left != 2) {
        priority[priIndex++] = left;
        priority[priIndex++] = right;
      } else if(deltaZ > 0) {
        priority[priIndex++] = Point.NormalizeRotationIndex(2 - dir);
        priority[priIndex++] = (right == 2) ? left : right;
      } else {
        priority[priIndex++] = Point.NormalizeRotationIndex(dir);
        priority[priIndex++] = (left == 2) ? right : left;
      }

      priority[2] = -(priority[0] + priority[1]);
      return;
    } else if(IsScared) {
      base.ChooseMovePriorities();
    } else {
      SetDefaultPriority();
    }
  }
}
