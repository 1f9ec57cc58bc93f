/*
 * Extends ScrollController to show one CarContent per character in CharacterManager. Awake makes
 * the existing content item the template and the first list entry. PopulateItems clones the
 * template for any missing children and sets each sprite and lock state. ScrollToItem deselects
 * the item at lastPosition, scrolls, selects the new item and records it in lastPosition. Children
 * of content and entries of carContentList share the same index as the character list.
 */
using System.Collections;
using DG.Tweening;
using TorvaRa;
using UnityEngine;

public class CharacterScrollController : ScrollController
{
    private CarContent carContent;
    private int lastPosition;

    private System.Collections.Generic.List<CarContent> carContentList;

    protected override void Awake()
    {
        base.Awake();
        carContent = contentItem.GetComponent<CarContent>();
        carContentList = new System.Collections.Generic.List<CarContent>();
        carContentList.Add(carContent);
    }
    
    protected override void Start()
    {
        base.Start();
        StartCoroutine(ScrollToSelectedCarOnStart());
    }

    private IEnumerator ScrollToSelectedCarOnStart()
    {
        yield return new WaitForEndOfFrame();
        lastPosition = CharacterManager.Instance.SelectedIndex;
        ScrollToItem(CharacterManager.Instance.SelectedIndex);
    }

    protected override void PopulateItems()
    {
        for (int i = 0; i < CharacterManager.Instance.Characters.Count; i++)
        {
            // Only the template exists at first, so with 5 characters indexes 1 to 4 each get a
            // clone before they are configured.
            if (i >= content.transform.childCount)
            {
                //Add Missing Cars
                AddItem();
            }

            ConfigureCharacter(i, CharacterManager.Instance.Characters[i]);
        }
    }

    protected override void UpdateItems()
    {
        for (int i = 0; i < CharacterManager.Instance.Characters.Count; i++)
        {
            // This indexes carContentList by character index, so PopulateItems must already have
            // filled the list, or it throws for index 1 and up.
            carContentList[i].SetState(!CharacterManager.Instance.Characters[i].IsUnlocked);
        }
    }

    public override void ScrollToItem(int position, TweenCallback onComplete = null)
    {
        if (!IsPopulated())
        {
            PopulateItems();
        }
        
        // Before the start coroutine runs, lastPosition is 0, so the first item is the one
        // deselected.
        GetCarContentAtIndex(lastPosition).Deselect();
        base.ScrollToItem(position, onComplete);

        // Only calls that pass a callback refresh the target's lock look, and they use Level < 2
        // rather than IsUnlocked.
        if(onComplete != null)
        {
            carContentList[position].SetState(CharacterManager.Instance.Characters[position].Level < 2);
        }

        GetCarContentAtIndex(position).Select();

        lastPosition = position;
    }

    protected override void AddItem()
    {
        // Each clone is added as the last child under content, so child order matches list order.
        CarContent newItem = Instantiate(carContent, content.transform);
        carContentList.Add(newItem);
    }

    protected void ConfigureCharacter(int index, CharacterObject character)
    {
        carContentList[index].SetSprite(character.Icon);
        carContentList[index].SetState(!character.IsUnlocked);
    }

    /// <summary>
    /// SetState can rewrite the outline colour through CheckState, so an unlocked item is selected
    /// again to restore its selected outline.
    /// </summary>
    public void RevealSelected() {
        bool isUnlocked = CharacterManager.Instance.Characters[lastPosition].IsUnlocked;
        carContentList[lastPosition].SetState(!isUnlocked);
        if(isUnlocked) {
            GetCarContentAtIndex(lastPosition).Select();
        }
    }

    public void ForceUpdate() {
        UpdateItems();
    }

    /// <summary>
    /// Looks the item up through content's children rather than carContentList; both resolve to the
    /// same item because their order matches.
    /// </summary>
    private CarContent GetCarContentAtIndex(int index)
    {
        return content.transform.GetChild(index).GetComponent<CarContent>();
    }
}
