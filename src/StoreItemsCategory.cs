/*
 * Holds the header label shown for one store category row.
 */
using UnityEngine;

public class StoreItemsCategory : MonoBehaviour {
	public UILabel LabelHeader;
 
}
