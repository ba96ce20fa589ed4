/*
 * Fills a scrolling grid with one entry for each equipment item whose count is above zero, for the
 * item slot chosen on the play screen, and returns to the play screen on Back or Deselect. Show
 * takes the slot, removes leftover SpringPanels, destroys and rebuilds the entries, then springs
 * the panel to y 144. ItemsSelectItem reads selectedItemSlot when an entry is tapped.
 */
using Norvitia;
using UnityEngine;

public class ItemsSelectBehaviour : MonoBehaviour
{
    public UIGrid TheGrid;
    public UIDraggablePanel DraggablePanelItemsSelect;
    public GameObject PrefabSelectItem;
    public GameObject LabelNoItems;
    /// <summary>
    /// Slot being edited. Show sets it, and Deselect and ItemsSelectItem read it.
    /// </summary>
    public int selectedItemSlot;

    /// <summary>
    /// Running index used to name entries. It is reset on each build.
    /// </summary>
    int addedItemsCount;

    public void ButtonClickBack()
    {
        Globals.sp.playScreenBehavior.shouldShow = true;
        NGUITools.SetActive(Globals.sp.menuAdminBehavior.TransformPanelPlayScreen.gameObject, true);
        Globals.sp.playScreenBehavior.UpdateSelectedItems();

        Globals.sp.menuAdminBehavior.ClosePanel(Globals.sp.menuAdminBehavior.TransformPanelItemsSelect, Globals.sp.menuAdminBehavior.positionHidden, 0f, 0.5f, EaseType.SineIn);

        NGUITools.SetActive(Globals.sp.playScreenBehavior.ButtonBack, true);
        Globals.sp.audioManager.PlayWindowIn();
    }

    public void ButtonClickDeselect()
    {
        Globals.sp.playScreenBehavior.shouldShow = true;
        // Deselect clears whatever equipment sits in the current slot and then goes back.
        Globals.sp.savegame.addonManager.DeSelectEquipment(Globals.sp.savegame.addonManager.selectionManager.selected[selectedItemSlot]);
        Globals.sp.playScreenBehavior.UpdateSelectedItems();

        ButtonClickBack();
    }

    public void Show(int theSlot)
    {
        // remove from earlier manipulation
        SpringPanel[] springPanels = DraggablePanelItemsSelect.GetComponents<SpringPanel>();
        // SpringPanels left from earlier calls are destroyed so only the new one moves the panel.
        if (springPanels != null)
        {
            foreach (SpringPanel sp in springPanels)
            {
                Object.Destroy(sp);
            }
        }

        selectedItemSlot = theSlot;

        // remove existing items so they get recreated
        DestroyList();

        // create the list and the items
        BuildList();

        SpringPanel springPanel = DraggablePanelItemsSelect.gameObject.AddComponent(typeof(SpringPanel)) as SpringPanel;
        // The panel springs to x 0, y 144 and keeps its current z.
        springPanel.target = new Vector3(0f, 144f, DraggablePanelItemsSelect.gameObject.transform.localPosition.z);
        springPanel.enabled = true;
    }

    public void BuildList()
    {
        addedItemsCount = 0;

        AddItems();

        // tell the panel to reposition and recalculate
        TheGrid.repositionNow = true;
    }

    public void AddItems()
    {
        bool hasItems = false;

        foreach (Equipment eq in Globals.sp.savegame.addonManager.equipment)
        {
            if (eq.count > 0)
            {
                GameObject item = NGUITools.AddChild(TheGrid.gameObject, PrefabSelectItem);
                // Zero-padded names ("Item-000", "Item-001") keep string order equal to insertion
                // order for up to 1000 entries.
                item.name = "Item-" + addedItemsCount.ToString().PadLeft(3, '0');
                addedItemsCount++;

                ItemsSelectItem itemSelect = item.GetComponent<ItemsSelectItem>();
                itemSelect.ItemID = eq.id;
                itemSelect.SpriteName = eq.spriteName;

                // The description is shown in upper case with " X3" removed.
                itemSelect.LabelDescription.text = Globals.sp.GameTextCore.GetText(eq.description).ToUpper().Replace(" X3", string.Empty);
                itemSelect.LabelUses.text = Globals.sp.GameTextCore.GetText("USES") + "  " + eq.count.ToString();

                itemSelect.SpriteIcon.spriteName = eq.spriteName;
                itemSelect.SpriteIcon.MakePixelPerfect();

                item.transform.localPosition = new Vector3(0f, 0f, -1f);

                hasItems = true;
            }
        }

        // The "no items" label shows only when no equipment has a count above zero.
        if (hasItems)
        {
            NGUITools.SetActive(LabelNoItems, false);
        }
        else
        {
            NGUITools.SetActive(LabelNoItems, true);
        }
    }

    public void DestroyList()
    {
        Transform t = TheGrid.transform;

        // this just destroys all the slots, must rebuild all
        for (int i = 0; i < t.GetChildCount(); ++i)
        {
            Transform child = t.GetChild(i);
            Object.Destroy(child.gameObject);
        }
    }
}
