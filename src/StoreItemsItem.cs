/*
 * Backs one store item row with its labels, icon and upgrade sprites. A button click hands the row
 * itself to the store screen's purchase prompt.
 */
using UnityEngine;

public class StoreItemsItem : MonoBehaviour {
	public UILabel LabelDescription;
	public UILabel LabelPrice;
	public UILabel LabelUses;

	public string ItemID = string.Empty;

	public UISprite SpriteIcon;
	public UITiledSprite SpriteColumnSeparator;
	public GameObject ParentUpgrades3;
	public GameObject ParentUpgrades2;
	public GameObject ParentUpgrades1;
	public UISlicedSprite[] SpritesUpgrades3;
	public UISlicedSprite[] SpritesUpgrades2;
	public UISlicedSprite[] SpritesUpgrades1;



	public void ButtonClick() {
		// When the description label's visibleFlag is 0, the click is ignored and no purchase
		// prompt opens.
		if (LabelDescription.visibleFlag == 0)
			return;
		
		Norvitia.Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.AskPurchaseItem(this);
	}
}
