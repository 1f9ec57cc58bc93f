/*
 * Sets world rotation to identity every LateUpdate, which undoes any rotation inherited from
 * parents.
 */
using UnityEngine;

public class FixRotation : MonoBehaviour
{
    private static Quaternion rotation = Quaternion.identity;

    private void LateUpdate()
    {
        transform.rotation = rotation;
    }
}
