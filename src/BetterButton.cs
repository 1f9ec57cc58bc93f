/*
 * A button component that counts a click only when the pointer goes down and comes back up on it
 * without leaving in between. The interactable, hidden and pulsing states are kept in fields and
 * copied into animator bools, and they are re-applied on enable. A click invokes the serialized
 * event, plays the sound and fires the Clicked trigger. Drag events pass up to the parent
 * hierarchy, and a drag that something there accepts cancels the press.
 */
using TorvaRa;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class BetterButton : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField] private bool interactable = true;
    /// <summary>
    /// Tracked apart from interactable so that SetInteractableSilently can change input handling
    /// while the animator keeps showing the old state.
    /// </summary>
    private bool visuallyInteractable;
    [SerializeField] private bool pulsing;
    private bool hidden;

    [SerializeField] private UnityEvent onClickHandler;
    [SerializeField] private AudioClip clickSound;

    protected Animator animator;
    protected bool pressed;

    public bool Interactable
    {
        get { return interactable; }
        set
        {
            SetInteractableSilently(value);
            SetInteractableAnimation(value);
        }
    }

    public bool FullyInteractable
    {
        get
        {
            // A hidden button ignores input even when interactable, and every pointer handler
            // checks this first.
            return this.Interactable && !this.hidden;
        }
    }

    /// <summary>
    /// Changes only whether input is accepted, so the Disabled animator bool stays stale until
    /// SetInteractableAnimation runs.
    /// </summary>
    public virtual void SetInteractableSilently(bool value)
    {
        interactable = value;
    }

    public bool VisuallyInteractable
    {
        get { return visuallyInteractable; }
    }

    protected virtual void SetInteractableAnimation(bool value)
    {
        visuallyInteractable = value;

        if (animator != null)
            animator.SetBool("Disabled", !value);
    }

    public bool Pulsing
    {
        get { return pulsing; }
        set
        {
            pulsing = value;
            SetPulsingAnimation(value);
        }
    }

    public bool Hidden
    {
        get { return hidden; }
        set
        {
            hidden = value;
            SetHiddenAnimation(value);
        }
    }

    protected void SetPulsingAnimation(bool value)
    {
        if (animator != null)
            animator.SetBool("Pulsing", value);
    }

    protected void SetHiddenAnimation(bool value)
    {
        if (animator != null)
            animator.SetBool("Hidden", value);
    }

    public UnityEvent OnClickHandler
    {
        get { return onClickHandler; }
    }

    protected virtual void Awake()
    {
        animator = GetComponent<Animator>();
        // Awake runs before OnEnable, so this starting value is what OnEnable pushes to the
        // animator.
        visuallyInteractable = interactable;
    }

    protected virtual void Start()
    {

    }

    protected virtual void OnEnable()
    {
        // Sets all three animator bools from the stored fields on every enable, so the animator
        // matches the fields.
        this.SetInteractableAnimation(visuallyInteractable);
        this.SetHiddenAnimation(Hidden);
        this.SetPulsingAnimation(Pulsing);
    }

    protected virtual void OnDisable()
    {
        Reset();
    }

    protected void Reset()
    {
        // This is an edge case where a button is disabled while we're between Down and Up so the pressed bool isn't reset.
        this.pressed = false;
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        if (this.FullyInteractable)
        {
            if (animator != null)
                animator.SetBool("Pressed", true);
            // Only a press made while fully interactable arms the click.
            this.pressed = true;
        }
    }

    void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
    {
        // Leaving disarms the press, and coming back without a new press down will not fire a
        // click.
        if (this.FullyInteractable && pressed)
        {
            if (animator != null)
                animator.SetBool("Pressed", false);
            this.pressed = false;
        }
    }

    void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
    {
        if (this.FullyInteractable && pressed)
        {
            if (animator != null)
                animator.SetBool("Pressed", false);

            this.pressed = false;
            // The press is cleared before dispatch, so one down yields at most one click.
            this.OnPointerClick(eventData);
        }
    }

    protected virtual void OnPointerClick(PointerEventData eventData)
    {
        this.OnClick();
    }

    public virtual void OnClick()
    {
        if (onClickHandler != null)
            onClickHandler.Invoke();
        PlayClick();
    }

    protected void PlayClick()
    {
        MKAudioManager.Play(this.clickSound);
        if (animator != null)
            animator.SetTrigger("Clicked");
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        // ExecuteHierarchy searches upward from the parent and returns the handling object, or
        // null if none handled it. When one handles it, the press is cancelled so releasing after
        // a scroll does not click. This requires a parent transform.
        var scrollable = ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.beginDragHandler);
        if (scrollable != null)
            ((IPointerExitHandler)this).OnPointerExit(eventData);
    }

    void IDragHandler.OnDrag(PointerEventData eventData)
    {
        // Each drag step is forwarded the same way so the enclosing list keeps scrolling.
        ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.dragHandler);
    }

    void IEndDragHandler.OnEndDrag(PointerEventData eventData)
    {
        ExecuteEvents.ExecuteHierarchy(transform.parent.gameObject, eventData, ExecuteEvents.endDragHandler);
    }
}
