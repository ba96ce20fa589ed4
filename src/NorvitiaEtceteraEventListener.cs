using UnityEngine;

/// <summary>
/// Listens to the Etcetera plug-in's alert answers: "Yes" to the promo message box opens the
/// promo's link; any other answer does nothing.
/// </summary>
public class NorvitiaEtceteraEventListener : MonoBehaviour
{
	private void OnEnable()
	{
		EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClickedEvent;
	}

	private void OnDisable()
	{
		EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClickedEvent;
	}

	private void alertButtonClickedEvent(string clickedButton)
	{
		if (clickedButton == "Yes")
			NorvitiaNetwork.Instance.OpenPromoURL();
	}
}
