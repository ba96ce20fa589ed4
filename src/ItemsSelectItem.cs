/*
 * Handles a tap on one list entry. Unless its description label has visibleFlag 0, it puts this
 * item's equipment type into the slot ItemsSelectBehaviour is editing, refreshes the play screen
 * and closes the list.
 */
using Norvitia;
using UnityEngine;
public class ItemsSelectItem : MonoBehaviour
{
    public UILabel LabelDescription;
    public UILabel LabelUses;
    public UISprite SpriteIcon;
    public string ItemID = string.Empty;
    public string SpriteName = string.Empty;

    public void ButtonClick()
    {
        if (LabelDescription.visibleFlag == 0)
        {
            return;
        }

        Globals.sp.playScreenBehavior.shouldShow = true;

        int selectedItemSlot = Globals.sp.playScreenBehavior.TheItemsSelectBehaviour.selectedItemSlot;

        Globals.sp.savegame.addonManager.SelectEquipment(selectedItemSlot, Equipment.GetTypeFromString(ItemID));
        Globals.sp.playScreenBehavior.UpdateSelectedItems();

        Globals.sp.playScreenBehavior.TheItemsSelectBehaviour.ButtonClickBack();
    }
}
