/*
 * Defines how a shown text value reacts when its value changes: it switches at once, counts toward
 * the new value in scaled or unscaled time, or stays as it is.
 */
using TorvaRa.Audio;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This enum defines when the text is being
/// changed.
/// </summary>
public enum TextChangeStyle
{
    Instant, // This is the default, when the text is changed, it will be instantly changed.
    Tween, // When the text is changed, it will be gradually increased/decreased
    /// <summary>
    /// Unscaled time keeps the count moving while Time.timeScale is zero, for example on a paused
    /// screen.
    /// </summary>
    TweenUnscaled, // Similar to above, except the tweening is done using unscaled (real-world) time.
    Frozen // Do not change any whatever
}
