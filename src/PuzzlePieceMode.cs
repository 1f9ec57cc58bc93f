/*
 * One puzzle piece view with a locked and an unlocked child image. Every frame it shows the image
 * matching locked and turns the drop shadow on while notInSlot is set. Other code drives it by
 * setting these two public flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class PuzzlePieceMode : MonoBehaviour
{
    public Image LockedState
    {
        get { return lockedState; }
    }
    public Image UnlockedState
    {
        get { return unlockedState; }
    }

    [SerializeField]
    private Image lockedState;
    [SerializeField]
    private Image unlockedState;

    public bool locked;
    public bool notInSlot;

    private Shadow dropShadow;

    void Awake()
    {
        // The child order is required: child 0 is the locked image and child 1 the unlocked one.
        // These lookups replace the serialized references.
        lockedState = transform.GetChild(0).GetComponent<Image>();
        unlockedState = transform.GetChild(1).GetComponent<Image>();
    }

    private void Start()
    {
        // Start runs before the first Update, so the shadow is found before Update uses it.
        dropShadow = GetComponentInChildren<Shadow>();
    }

    void Update ()
    {
        if (locked)
        {
            lockedState.gameObject.SetActive(true);
            unlockedState.gameObject.SetActive(false);
        }
        else
        {
            unlockedState.gameObject.SetActive(true);
            lockedState.gameObject.SetActive(false);
        }
        
        if(notInSlot)
        {
            dropShadow.enabled = true;
        }
        else
        {
            dropShadow.enabled = false;
        }
	}
}
