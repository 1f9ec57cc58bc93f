/*
 * Holds one car entry in the character scroll list. SetState turns a locked flag into a
 * CharacterState status, Select and Deselect pass through to it, and SetSprite puts one sprite on
 * both images. Start applies whatever status an earlier SetState stored.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarContent : MonoBehaviour
{
    [SerializeField] private CharacterState characterState;
    [SerializeField] private Image characterImage;
    [SerializeField] private Image front;

    private CharacterState.CharacterStatus characterStatus;

    private bool initialised;

    private void Start()
    {
        initialised = false;
        characterState.Status = characterStatus;
    }

    public void SetState(bool locked)
    {
        if(locked)
        {
            characterStatus = CharacterState.CharacterStatus.locked;
        }
        else
        {
            characterStatus = CharacterState.CharacterStatus.unlocked;
        }

        // While initialised is false, the status is written even if it has not changed, so the
        // first call always runs CharacterState.CheckState. Start sets initialised back to false,
        // so the next call writes again.
        if(characterState.Status != characterStatus || !initialised)
        {
            characterState.Status = characterStatus;
            initialised = true;
        }

    }

    public void Select()
    {
        characterState.Selected();
    }

    public void Deselect()
    {
        characterState.Selected(false);
    }

    public void SetSprite(Sprite sprite)
    {
        characterImage.sprite = sprite;
        front.sprite = sprite;
    }

}
