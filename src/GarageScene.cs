/*
 * Singleton that shows the selected character in the garage. Initialize makes the serialized
 * instance its own prefab, so InitializeGame, called from Start, spawns a pooled copy and replaces
 * the field with it. Every later rig change and animation goes to that copy. SwitchCharacter
 * applies the selected character's rig and clears it again for a character that is neither
 * unlocked nor IAP.
 */
using UnityEngine;

public class GarageScene : Singleton<GarageScene>
{
    [SerializeField] private Camera garageCamera = null;
    [SerializeField] private GaragePlayer garagePlayerInstance = null;

    protected override void Initialize()
    {
        base.Initialize();
        // Lets ObjectPool.Spawn below clone the scene object; the spawned copy then inherits this
        // prefab reference.
        this.garagePlayerInstance.Prefab = this.garagePlayerInstance;
    }

    void Start()
    {
        InitializeGame();
    }

    public void ShowCamera(bool show)
    {
        gameObject.SetActive(show);
    }

    public void SwitchCharacter()
    {
        this.garagePlayerInstance.SetRig(CharacterManager.Instance.SelectedCharacter.Player);
        SetGaragePlayerVisible(CharacterManager.Instance.SelectedCharacter.IsUnlocked || CharacterManager.Instance.SelectedCharacter.IAP);
    }

    public void InitializeGame()
    {
        // After this line the field points at the spawned copy, so a second call would spawn from
        // that copy.
        this.garagePlayerInstance = (GaragePlayer)ObjectPool.Spawn(this.garagePlayerInstance, this.garagePlayerInstance.transform.localPosition, this.transform);
        this.garagePlayerInstance.SetRig(CharacterManager.Instance.SelectedCharacter.Player);
    }

    /// <summary>
    /// Only hides, by clearing the rig; true does nothing, which is why SwitchCharacter sets the
    /// rig before calling this.
    /// </summary>
    public void SetGaragePlayerVisible(bool visible)
    {
        if(visible == false)
        {
            this.garagePlayerInstance.SetRig(null);
        }
    }

    public void AnimateCharacterSwap()
    {
        this.garagePlayerInstance.TriggerAnimation("CharacterSwap");
    }

    public void AnimateCharacterLevelUp(bool unlock = false)
    {
        if(unlock)
        {
            this.garagePlayerInstance.TriggerAnimation("CharacterUnlock");
        }
        else
        {
            this.garagePlayerInstance.TriggerAnimation("CharacterLevelUp");
        }
    }
}
