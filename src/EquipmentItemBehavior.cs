/*
 * Component carrying an equipment code string that is null until set at runtime.
 */
using System;
using UnityEngine;
using Norvitia;


public class EquipmentItemBehavior : MonoBehaviour
{
    #region Variables
    [NonSerialized]
    public string code = null;

    #endregion
	
}
