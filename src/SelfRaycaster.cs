/*
 * Event system raycaster that reports its own GameObject as hit for every pointer query at any
 * position, with no camera. It adds a single result, indexed by its place in the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class SelfRaycaster : BaseRaycaster
{
    public override Camera eventCamera { get { return null; } }

    public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
    {
        var result = new RaycastResult
        {
            gameObject = this.gameObject,
            module = this,
            screenPosition = eventData.position,
            index = resultAppendList.Count
        };
        resultAppendList.Add(result);
    }
}
