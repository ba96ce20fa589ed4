/*
 * Row component of the coin store: ButtonClick passes this row to the coin store's PurchaseItem
 * only while its description label's visibleFlag is non-zero.
 */
using UnityEngine;
using Norvitia;

public class StoreCoinsItem : MonoBehaviour
{
	public UILabel LabelDescription;
	public UILabel LabelPrice;
	public UILabel LabelDiscount;
	public UISprite SpriteIcon;
	
	public UISprite SpriteCoinIcon;
	
	public int Pengs;
	
	public string ProductID = string.Empty;
	
	public void ButtonClick()
	{
		if(LabelDescription.visibleFlag != 0)
			Globals.sp.playScreenBehavior.TheStoreItemsBehaviour.TheStoreCoinsBehaviour.PurchaseItem(this);
	}
}
