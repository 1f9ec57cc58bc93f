/*
 * ScrollRect variant that, in play mode, turns vertical and horizontal scrolling on only when the
 * content needs it in that direction. Before each base LateUpdate it reads ScrollRect's non-public
 * vScrollingNeeded and hScrollingNeeded properties by reflection.
 */
using UnityEngine.EventSystems;
using System.Reflection;

namespace UnityEngine.UI
{
[AddComponentMenu("UI/Scroll Rect Crazy", 38)]
[SelectionBase]
[ExecuteInEditMode]
[DisallowMultipleComponent()]
[RequireComponent(typeof(RectTransform))]
public class ScrollRectCrazy : ScrollRect
{
    PropertyInfo vScrollingNeeded;
    PropertyInfo hScrollingNeeded;

    protected override void Awake()
    {
        base.Awake();

        System.Type type = typeof(ScrollRect);

        // Reflection on typeof(ScrollRect) works only while that class has these non-public
        // instance properties under these names.
        vScrollingNeeded = type.GetProperty("vScrollingNeeded", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
        hScrollingNeeded = type.GetProperty("hScrollingNeeded", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
    }

	protected override void LateUpdate()
	{
        // Skipped in edit mode, where the component also runs because of ExecuteInEditMode, so the
        // scene's settings stay as authored.
        if(Application.isPlaying)
        {
            vertical = (bool)vScrollingNeeded.GetValue(this, null);
            horizontal = (bool)hScrollingNeeded.GetValue(this, null);
        }

        base.LateUpdate();
	}
}
}
