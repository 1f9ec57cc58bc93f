/*
 * Debug-mode overlay that tracks which level segment the player is in. Spawned segments are queued
 * with their row ranges. Those far enough behind the player are dropped whenever a new one is
 * added. The queue is cleared on game reset. OnGUI draws each segment's name as a box scaled to a
 * 960-unit-tall reference screen, with a marker line at the player's row.
 */
using System.Collections.Generic;
using UnityEngine;

public class SegmentTracker : MonoBehaviour
{
    struct SegmentEntry
    {
        public int start;
        public int end;
        public string name;
        /// <summary>
        /// The end row is exclusive, so height is end minus start.
        /// </summary>
        public int Height
        {
            get { return end - start; }
        }
    }

    /// <summary>
    /// Number of rows a segment may fall behind the player before it is dropped.
    /// </summary>
    private const int removePastSegmentsCutoff = 38;

    private Queue<SegmentEntry> segments;
    private GUIStyle style;
    private Texture2D markerTexture;

    private void Awake()
    {
        // The component is disabled outside debug mode, but the queue and listener are still set
        // up, so AddSegment and CurrentSegment stay callable.
        if (!Game.DebugMode)
        {
            enabled = false;
        }
        segments = new Queue<SegmentEntry>();
        markerTexture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
        // A one-pixel, 40% black texture stretched to draw the marker line.
        markerTexture.SetPixel(0, 0, new Color(0, 0, 0, 0.4f));
        markerTexture.Apply();

        Game.Instance.OnGameReset.AddListener(OnGameReset);
    }

    private void OnGameReset()
    {
        segments.Clear();
    }

    public void AddSegment(int start, int end, string name)
    {
        RemovePastSegments();
        segments.Enqueue(new SegmentEntry {
            start = start,
            end = end,
            name = name
        });
    }

    public void RemovePastSegments()
    {
        // For example, at player row 100 the cutoff is 62. Segments are dequeued from the front
        // while their end is at or below 62, and removal stops at the first one still reaching
        // past it, which relies on the queue being in spawn order.
        int cutoff = PlayerPosition - removePastSegmentsCutoff;
        while (segments.Count > 0)
        {
            if (segments.Peek().end > cutoff)
            {
                return;
            }
            segments.Dequeue();
        }
    }

    public int PlayerPosition
    {
        get { return Player.Instance.Point.z; }
    }

    /// <summary>
    /// The start row is inclusive and the end row exclusive; returns the first match, or null.
    /// </summary>
    private string GetSegmentAtPosition(int position)
    {
        foreach (SegmentEntry segment in segments)
        {
            if (segment.start <= position && segment.end > position)
            {
                return segment.name;
            }
        }
        return null;
    }

    public string CurrentSegment
    {
        get { return GetSegmentAtPosition(PlayerPosition); }
    }

    private void OnGUI()
    {
        if (!Game.DebugMode)
        {
            enabled = false;
            return;
        }
        if (!Game.Instance.IsInGame)
        {
            return;
        }

        if (style == null)
        {
            style = new GUIStyle(GUI.skin.box);
            style.fontSize = 20;
        }
        // Everything is scaled so the screen is 960 units tall; for example, a 1920-pixel-tall
        // screen gives scale 2. Width is then measured in those units.
        float scale = Screen.height / 960f;
        float width = Screen.width / scale;

        GUI.matrix = Matrix4x4.TRS(new Vector3(0, 0, 0), Quaternion.identity, new Vector3(scale, scale, 1));
        // The marker sits just above y 80, which is where the player's row is drawn.
        GUI.DrawTexture(new Rect(width / 2 - 75 - 20, 79, 190, 2), markerTexture, ScaleMode.StretchToFill);

        Rect rect = new Rect(width / 2 - 75, 0, 150, 0);
        foreach (SegmentEntry segment in segments)
        {
            rect.height = segment.Height;
            // One unit per row. A segment starting at the player's row ends its box at y 80, and
            // segments ahead sit higher, so the boxes move down as the player advances.
            rect.y = 80 + PlayerPosition - segment.start - rect.height;
            GUI.Label(rect, segment.name, style);
        }
    }
}
