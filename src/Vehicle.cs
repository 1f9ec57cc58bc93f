/*
 * Base of every car on the grid. A vehicle drives from cell centre to cell centre at Speed cells
 * per second. At each centre it updates point and cell, runs OnCentered, takes a queued direction
 * that the cell allows, and stops with OnHitWall when it cannot go on. Its layer and tag follow
 * IsFlashing: a flashing vehicle is on FlashingLayer and Untagged.
 */
using UnityEngine;

public abstract class Vehicle : Poolable
{
    [SerializeField] float speed = 5f;

    protected Game game;
    protected Animator animator;
    protected Point point;
    protected GridCell cell;
    protected Point direction;
    protected Point queuedDirection;
    protected bool isCentered;
    protected float stopTimer;

    Poolable rig;
    float progress;
    int directionIndex;

    public Point Point { get { return point; } }

    /// <summary>
    /// The way the car faces; it follows direction whenever the vehicle starts along a new one.
    /// </summary>
    protected int DirectionIndex
    {
        get { return directionIndex; }
        set
        {
            directionIndex = value;
            transform.localRotation = Quaternion.AngleAxis(90 * value, Vector3.up);
        }
    }

    protected virtual float Speed { get { return speed; } }
    protected virtual bool IsFlashing { get { return false; } }
    protected abstract int DefaultLayer { get; }
    protected abstract int FlashingLayer { get; }
    protected abstract string DefaultTag { get; }
    protected virtual int CurrentLayer { get { return IsFlashing ? FlashingLayer : DefaultLayer; } }

    protected void UpdateLayer()
    {
        gameObject.layer = CurrentLayer;
        gameObject.tag = CurrentLayer == DefaultLayer ? DefaultTag : Tag.Untagged;
    }

    /// <summary>
    /// True when the current cell has a road neighbour that way (mask bits 0, 2, 4, 6).
    /// </summary>
    protected bool CanMove(Point dir)
    {
        return (cell.mask & dir.DirectionMask) != 0;
    }

    protected virtual void OnCentered()
    {
    }

    protected virtual void OnHitWall()
    {
    }

    protected virtual void OnSetRig()
    {
    }

    /// <summary>
    /// Swaps the car model: the old one goes back to its pool, the new one is spawned as a child
    /// and its Animator is taken. Null leaves the vehicle without a model.
    /// </summary>
    public void SetRig(Poolable prefab)
    {
        ObjectPool.Despawn(rig);
        rig = ObjectPool.Spawn(prefab, Vector3.zero, Quaternion.identity, transform);
        animator = rig != null ? rig.GetComponentInChildren<Animator>() : null;

        if (rig != null)
        {
            OnSetRig();
        }
    }

    public override void OnSpawn()
    {
        base.OnSpawn();

        game = Game.Instance;
        Vector3 position = transform.localPosition;
        point = new Point(Mathf.RoundToInt(position.x), Mathf.RoundToInt(position.z));
        cell = game.Grid[point];
        direction = Point.zero;
        queuedDirection = Point.zero;
        isCentered = true;
        progress = 0;
        stopTimer = 0;

        UpdateLayer();
    }

    public override void OnDespawn()
    {
        SetRig(null);
        base.OnDespawn();
    }

    /// <summary>
    /// One frame covers Speed * deltaTime cells and may pass several centres. A queued direction
    /// is used up when it is taken. Leaving the grid sideways wraps round, as the tunnels do.
    /// </summary>
    protected virtual void Update()
    {
        UpdateLayer();

        if (stopTimer > 0)
        {
            stopTimer -= Time.deltaTime;
            return;
        }

        float step = Speed * Time.deltaTime;

        while (step > 0)
        {
            if (isCentered)
            {
                if (queuedDirection != Point.zero && CanMove(queuedDirection))
                {
                    direction = queuedDirection;
                    queuedDirection = Point.zero;
                    DirectionIndex = direction.DirectionIndex;
                }

                if (direction == Point.zero) break;

                if (!CanMove(direction))
                {
                    direction = Point.zero;
                    OnHitWall();
                    break;
                }

                isCentered = false;
            }

            if (step < 1 - progress)
            {
                progress += step;
                break;
            }

            step -= 1 - progress;
            progress = 0;
            point += direction;
            point.x = (point.x + Grid.Columns) % Grid.Columns;
            cell = game.Grid[point];
            isCentered = true;
            OnCentered();
        }

        transform.localPosition = (Vector3)point + (Vector3)direction * progress;
    }
}
