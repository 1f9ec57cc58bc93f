using UnityEngine;

/// <summary>
/// Links a spawned cell object to its grid cell (added by Game in the editor).
/// </summary>
public class CellInfo : MonoBehaviour
{
    public GridCell cell;
}
