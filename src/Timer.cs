/*
 * Counts down from a maximum time and reports when counting starts or stops and when a blinking
 * flag toggles. Set stores the maximum, the flash period and the flash threshold. StartCounting or
 * AddCount begins a countdown, and Update, called each frame, subtracts Time.deltaTime and stops
 * counting after zero. Listeners run only when the private setters see a real change.
 */
using UnityEngine;
using UnityEngine.Events;

public class Timer
{
    private bool counting = false;
    private UnityAction onCountingChanged;

    private float timeLeft = 0;
    private float maxTime = 0;

    private bool flashing = false;
    private UnityAction onFlashingChanged;

    private float flashDuration = 0.2f;
    private float flashOffset;

    public float NormalizedTimeLeft
    {
        get
        {
            return timeLeft / maxTime;
        }
    }

    public float TimeLeft
    {
        get
        {
            return timeLeft;
        }
    }

    public void Set(float maxTime, float flashDuration = 0.2f)
    {
        this.maxTime = maxTime;
        this.flashDuration = flashDuration;
        // Infinity makes the flash test in Update pass at every time left, so the timer blinks for
        // the whole countdown.
        flashOffset = float.PositiveInfinity;
    }

    public void Set(float maxTime, float flashOffset, float flashDuration = 0.2f)
    {
        this.maxTime = maxTime;
        this.flashDuration = flashDuration;
        this.flashOffset = flashOffset;
    }

    public bool Counting
    {
        get
        {
            return counting;
        }
        private set
        {
            if (counting == value)
            {
                return;
            }
            else
            {
                counting = value;
                // Stopping turns Flashing off before the counting listeners run, and it zeroes the
                // time left.
                if (!counting)
                {
                    Flashing = false;
                    timeLeft = 0;
                }
                if (onCountingChanged != null)
                {
                    onCountingChanged.Invoke();
                }
            }
        }
    }

    public bool Flashing
    {
        get
        {
            return flashing;
        }
        private set
        {
            if (flashing == value)
            {
                return;
            }
            else
            {
                flashing = value;
                if (onFlashingChanged != null)
                {
                    onFlashingChanged.Invoke();
                }
            }
        }
    }

    public void StartCounting()
    {
        // Counting listeners run before timeLeft is refilled, so they still see the old value.
        Counting = true;
        timeLeft = maxTime;
    }

    public void AddCount(float time)
    {
        Counting = true;
        // On a stopped timer timeLeft is 0, so adding 3 with a maximum of 5 gives 3. The result is
        // capped at the maximum.
        timeLeft = Mathf.Min(maxTime, timeLeft + time);
    }

    public void ResetCount()
    {
        Counting = false;
    }

    public void AddCountingListener(UnityAction listener)
    {
        onCountingChanged += listener;
    }

    public void RemoveCountingListener(UnityAction listener)
    {
        onCountingChanged -= listener;
    }

    public void AddFlashingListener(UnityAction listener)
    {
        onFlashingChanged += listener;
    }

    public void RemoveFlashingListener(UnityAction listener)
    {
        onFlashingChanged -= listener;
    }

    public void Update()
    {
        if (!Counting)
        {
            return;
        }

        // Zero is reached during one Update, and counting stops at the next.
        if (timeLeft <= 0)
        {
            Counting = false;
            return;
        }

        // Blinks in periods of flashDuration counted from the threshold, on for the first half.
        // With threshold 2 and duration 0.2, time left 1.95 gives 0.05 (on) and 1.85 gives 0.15
        // (off).
        Flashing = timeLeft <= flashOffset && (Mathf.Min(flashOffset, maxTime) - timeLeft) % flashDuration < flashDuration / 2;
        timeLeft -= Time.deltaTime;
    }
}
