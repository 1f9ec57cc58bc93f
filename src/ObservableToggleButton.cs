/*
 * Flips a shared Observable<bool>, found by name in Start, and shows either the enabled or the
 * disabled sprite to match its value.
 */
using UnityEngine;
using TorvaRa;

public class ObservableToggleButton : BetterButton {
    [SerializeField]
    private GameObject enabledSprite;
    [SerializeField]
    private GameObject disabledSprite;
    [SerializeField]
    private string observableTarget;

    private Observable<bool> isChecked;

    protected override void Start()
    {
        base.Start();
        isChecked = Observable<bool>.Find(observableTarget);
        isChecked.AddObserver(OnCheckedChanged);
        // Syncs the sprites once at start, since the observer only reacts to later changes.
        OnCheckedChanged();
    }

    void OnCheckedChanged()
    {
        enabledSprite.SetActive(isChecked.Value);
        disabledSprite.SetActive(!isChecked.Value);
    }

    public override void OnClick()
    {
        isChecked.Value = !isChecked.Value;
        PlayClick();
    }

    void OnDestroy()
    {
        // isChecked is null if Start never ran, so there is nothing to remove.
        if (isChecked != null) isChecked.RemoveObserver(OnCheckedChanged);
    }
}
