/*
 * Controls how one character entry looks. The status sets the NicerOutline colour and picks the
 * grayscale material or none for frontImage. Selection switches the Shadow, the scale (1.0 or 0.9)
 * and the outline colour. CheckState and Selected both write the same outline colour, so whichever
 * runs last decides it. Awake reads Shadow and NicerOutline from the same GameObject and starts
 * deselected, so both components must be present there.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class CharacterState : MonoBehaviour
{
    public enum CharacterStatus
    {
        locked,
        unlocked,
    }

    [SerializeField] private CharacterStatus status;
    private Shadow characterShadow;
    private NicerOutline nicerOutline;
    [SerializeField] private Image frontImage;
    [SerializeField] private Color unlockedOutlineColor;
    [SerializeField] private Color lockedOutlineColor;

    [SerializeField] private Material ui_grayscale;

    private float unselectedScale = 0.9f;
    private float selectedScale = 1.0f;

    /// <summary>
    /// The setter reruns CheckState even when the value is unchanged.
    /// </summary>
    public CharacterStatus Status
    {
        get { return status; }
        set
        {
            status = value;
            CheckState();
        }
    }

    private void Awake()
    {
        characterShadow = GetComponent<Shadow>();
        nicerOutline = GetComponent<NicerOutline>();
        Selected(false);
    }

    public void CheckState()
    {
        switch (status)
        {
            case CharacterStatus.locked:
                nicerOutline.m_EffectColor = lockedOutlineColor;
                frontImage.material = ui_grayscale;
                break;
            case CharacterStatus.unlocked:
                // Both branches set the same outline colour, so the unlocked look differs only in
                // clearing the grayscale material.
                nicerOutline.m_EffectColor = lockedOutlineColor; //Temporary outline when unlocked
                frontImage.material = null;
                break;
            default:
                break;
        }
    }

    public void Selected(bool selected = true)
    {

        characterShadow.enabled = selected;
        if (selected)
        {
            transform.localScale = new Vector3(selectedScale, selectedScale, selectedScale);
            nicerOutline.m_EffectColor = unlockedOutlineColor;
        }
        else
        {
            transform.localScale = new Vector3(unselectedScale, unselectedScale, unselectedScale);
            nicerOutline.m_EffectColor = lockedOutlineColor;
        }

    }
}
