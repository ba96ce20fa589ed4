/*
 * Runs the rate-the-game prompt that offers coins for leaving a review. Show slides the box in,
 * fades in a dark backdrop and puts the reward amount into the message text. Yes opens the review
 * page and records the time, and the outcome is decided only when the app resumes from pause. No
 * and Maybe save the choice and close the box. Hide and OnHideFinished share the panel transforms
 * held by the menu admin, so the next Show starts from the same layout.
 */
using System;
using UnityEngine;

public class MessageBoxBehaviour : MonoBehaviour
{
    /// <summary>
    /// Reward added to pengs after a rating and shown in place of "#" in both messages; with a
    /// comma group separator, 5000 formats as "5,000".
    /// </summary>
    public const int RATE_COINS = 5000;
    public UILabel LabelMessage;
    public UISlicedSprite SpriteBlack;
    public GameObject GoContents;
    private DateTime StartWaitTime;
    /// <summary>
    /// Set only by ButtonYes and cleared by the first resume, so one Yes can grant the reward at
    /// most once.
    /// </summary>
    private bool waitingForReturn;

    public MessageBoxBehaviour()
    {
        waitingForReturn = false;
    }

    public void Show()
    {
        waitingForReturn = false;
        // A second Show while the panel is active only clears the wait flag and leaves the open
        // box untouched.
        if (Norvitia.Globals.sp.menuAdminBehavior.TransformPanelMessageBox.gameObject.activeInHierarchy)
        {
            return;
        }
        GoContents.transform.localPosition = new Vector3(0f, 0f, GoContents.transform.localPosition.z);
        NGUITools.SetActive(Norvitia.Globals.sp.menuAdminBehavior.TransformPanelMessageBox.gameObject, true);
        Norvitia.Globals.sp.menuAdminBehavior.ShowPanel(GoContents.transform, -Norvitia.Globals.sp.menuAdminBehavior.positionHidden, 0f, 1, EaseType.SineOut);
		Norvitia.Globals.sp.audioManager.PlayWindowIn();
        // The backdrop goes to the same negated hidden offset that ShowPanel is given for the
        // contents, so the two line up.
        SpriteBlack.cachedTransform.localPosition = new Vector3(-Norvitia.Globals.sp.menuAdminBehavior.positionHidden.x, -Norvitia.Globals.sp.menuAdminBehavior.positionHidden.y, SpriteBlack.cachedTransform.localPosition.z);
        // Alpha starts at 0 so the tween below fades the backdrop up to 0.75 over 0.4 seconds.
        SpriteBlack.color = new Color(1f, 1f, 1f, 0f);
        Go.to(SpriteBlack, 0.4f, new TweenConfig().colorProp("color", new Color(1f, 1f, 1f, 0.75f)));
        LabelMessage.text = Norvitia.Globals.sp.GameTextCore.GetText("rate message").Replace("#", RATE_COINS.ToString("###,###,###0").Trim());
    }

    public void Hide()
    {
        Go.to(SpriteBlack, 0.4f, new TweenConfig().colorProp("color", new Color(1f, 1f, 1f, 0f)));
        Norvitia.Globals.sp.playScreenBehavior.UpdateSelectedItems();
        Norvitia.Globals.sp.menuAdminBehavior.ClosePanel(GoContents.transform, new Vector3(0f, 0f, 0f), 0f, 0.5f, EaseType.SineIn);
		Norvitia.Globals.sp.audioManager.PlayWindowIn();
    }

    public void OnHideFinished()
    {
        NGUITools.SetActive(Norvitia.Globals.sp.menuAdminBehavior.TransformPanelMessageBox.gameObject, false);
        GoContents.transform.localPosition = new Vector3(0f, 0f, GoContents.transform.localPosition.z);
        // The goals panel is parked at the hidden position here as well, so it is not left on
        // screen.
        Norvitia.Globals.sp.menuAdminBehavior.TransformPanelGoals.localPosition = new Vector3(Norvitia.Globals.sp.menuAdminBehavior.positionHidden.x, Norvitia.Globals.sp.menuAdminBehavior.positionHidden.y, Norvitia.Globals.sp.menuAdminBehavior.TransformPanelGoals.localPosition.z);
    }

    public void OnShowFinished()
    {
    }

    /// <summary>
    /// Yes does not hide the box: OnApplicationPause calls Hide once the player returns from the
    /// review page.
    /// </summary>
    private void ButtonYes()
    {
        StartWaitTime = DateTime.Now;
        waitingForReturn = true;
        // showAskRate is cleared before the check; a quick return turns it back on in
        // OnApplicationPause.
        Norvitia.Globals.sp.options.showAskRate = false;
        Norvitia.Globals.sp.options.askRateCount = 0;
        Norvitia.Globals.sp.options.Save();
        Application.OpenURL(NorvitiaNetwork.Instance.GetUrlRateReview());
    }

    private void ButtonNo()
    {
        Norvitia.Globals.sp.options.showAskRate = false;
        Norvitia.Globals.sp.options.askRateCount = 0;
        Norvitia.Globals.sp.options.Save();
        Hide();
    }

    private void ButtonMaybe()
    {
        Norvitia.Globals.sp.options.askRateCount = 0;
        Norvitia.Globals.sp.options.Save();
        Hide();
    }

    private void OnApplicationPause(bool paused)
    {
        // Acts only on resume after a Yes. Returning 45 s after the tap grants RATE_COINS;
        // returning after 10 s grants nothing and sets showAskRate again so the prompt can
        // reappear.
        if (!paused && waitingForReturn)
        {
            waitingForReturn = false;
            TimeSpan timeSpan = DateTime.Now.Subtract(StartWaitTime);
            if (timeSpan.TotalSeconds >= 30)
            {
                Norvitia.Globals.sp.options.pengs += RATE_COINS;
				Norvitia.Globals.sp.audioManager.PlayShopBuy();
                Norvitia.Globals.sp.options.Save();
                EtceteraAndroid.showAlert(Norvitia.Globals.sp.GameTextCore.GetText("rate successfull").Replace("#", RATE_COINS.ToString("###,###,###0").Trim()), string.Empty, Norvitia.Globals.sp.GameTextCore.GetText("OK"));
            }
            else
            {
                Norvitia.Globals.sp.options.showAskRate = true;
                Norvitia.Globals.sp.options.Save();
            }
            Hide();
        }
    }
}
