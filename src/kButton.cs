using UnityEngine;
public class kButton : MonoBehaviour { // In-Game-Menu Calls back to Ingame Button Handler

	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = string.Empty;
	public void OnClick() {
		if (scriptWithMethodToInvoke != null) {
			// The method is called by name on the next frame, and a wrong name produces no compile
			// error.
			scriptWithMethodToInvoke.Invoke(methodToInvoke, 0.0f);
		}
	}
}
