using TMPro;
using UnityEngine;

/// <summary>
/// Shows an observable int in the TextMeshProUGUI beside it, through formatString. Per
/// ChangeStyle a new value shows at once, is counted towards over tweenDuration seconds (scaled
/// or unscaled time), or is not shown while frozen.
/// </summary>
public class ObserverText : MonoBehaviour
{
    [SerializeField] string formatString = "{0}";
    [SerializeField] float tweenDuration = 0.5f;
    [SerializeField] TextChangeStyle changeStyle = TextChangeStyle.Instant;

    TextMeshProUGUI text;
    Observable<int> observable;
    float shown;
    float speed;

    public TextChangeStyle ChangeStyle
    {
        get { return changeStyle; }
        set { changeStyle = value; }
    }

    public void SetFormatString(Observable<int> observable)
    {
        if (this.observable != null)
            this.observable.RemoveObserver(OnValueChanged);
        this.observable = observable;
        observable.AddObserver(OnValueChanged);
        text = GetComponent<TextMeshProUGUI>();
        Show(observable.Value);
    }

    void OnValueChanged()
    {
        speed = Mathf.Abs(observable.Value - shown) / tweenDuration;
        if (changeStyle == TextChangeStyle.Instant)
            Show(observable.Value);
    }

    void Update()
    {
        if (observable == null || changeStyle == TextChangeStyle.Frozen || shown == observable.Value)
            return;
        float deltaTime = changeStyle == TextChangeStyle.TweenUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        Show(changeStyle == TextChangeStyle.Instant ? observable.Value : Mathf.MoveTowards(shown, observable.Value, speed * deltaTime));
    }

    void Show(float value)
    {
        shown = value;
        text.text = string.Format(formatString, Mathf.RoundToInt(value));
    }

    void OnDestroy()
    {
        if (observable != null)
            observable.RemoveObserver(OnValueChanged);
    }
}
