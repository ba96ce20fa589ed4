using System;
using UnityEngine;

public class MessageBoxBehaviour : MonoBehaviour
{
    public const int RATE_COINS = 5000;
    public UILabel LabelMessage;
    public UISlicedSprite SpriteBlack;
    public GameObject GoContents;
    private DateTime StartWaitTime;
    private bool waitingForReturn;

    public MessageBoxBehaviour()
    {
        waitingForReturn = false;
    }

    public void Show()
    {
        waitingForReturn = false;
        if (global::Norvitia.Globals.sp.menuAdminBehavior.TransformPanelMessageBox.gameObject.activeInHierarchy)
        {
            return;
        }
        GoContents.transform.localPosition = new Vector3(0f, 0f, GoContents.transform.localPosition.z);
        NGUITools.SetActive(global::Norvitia.Globals.sp.menuAdminBehavior.TransformPanelMessageBox.gameObject, true);
        global::Norvitia.Globals.sp.menuAdminBehavior.ShowPanel(GoContents.transform, -global::Norvitia.Globals.sp.menuAdminBehavior.positionHidden, 0f, 1, EaseType.SineOut);
		global::Norvitia.Globals.sp.audioManager.PlayWindowIn();
        SpriteBlack.cachedTransform.localPosition = new Vector3(-global::Norvitia.Globals.sp.menuAdminBehavior.positionHidden.x, -global::Norvitia.Globals.sp.menuAdminBehavior.positionHidden.y, SpriteBlack.cachedTransform.localPosition.z);
        SpriteBlack.color = new Color(1f, 1f, 1f, 0f);
        Go.to(SpriteBlack, 0.4f, new TweenConfig().colorProp("color", new Color(1f, 1f, 1f, 0.75f)));
        LabelMessage.text = global::Norvitia.Globals.sp.GameTextCore.GetText("rate message").Replace("#", RATE_COINS.ToString("###,###,###0").Trim());
    }

    public void Hide()
    {
        Go.to(SpriteBlack, 0.4f, new TweenConfig().colorProp("color", new Color(1f, 1f, 1f, 0f)));
        global::Norvitia.Globals.sp.playScreenBehavior.UpdateSelectedItems();
        global::Norvitia.Globals.sp.menuAdminBehavior.ClosePanel(GoContents.transform, new Vector3(0f, 0f, 0f), 0f, 0.5f, EaseType.SineIn);
		global::Norvitia.Globals.sp.audioManager.PlayWindowIn();
    }

    public void OnHideFinished()
    {
        NGUITools.SetActive(global::Norvitia.Globals.sp.menuAdminBehavior.TransformPanelMessageBox.gameObject, false);
        GoContents.transform.localPosition = new Vector3(0f, 0f, GoContents.transform.localPosition.z);
        global::Norvitia.Globals.sp.menuAdminBehavior.TransformPanelGoals.localPosition = new Vector3(global::Norvitia.Globals.sp.menuAdminBehavior.positionHidden.x, global::Norvitia.Globals.sp.menuAdminBehavior.positionHidden.y, global::Norvitia.Globals.sp.menuAdminBehavior.TransformPanelGoals.localPosition.z);
    }

    public void OnShowFinished()
    {
    }

    private void ButtonYes()
    {
        StartWaitTime = DateTime.Now;
        waitingForReturn = true;
        global::Norvitia.Globals.sp.options.showAskRate = false;
        global::Norvitia.Globals.sp.options.askRateCount = 0;
        global::Norvitia.Globals.sp.options.Save();
        Application.OpenURL(NorvitiaNetwork.Instance.GetUrlRateReview());
    }

    private void ButtonNo()
    {
        global::Norvitia.Globals.sp.options.showAskRate = false;
        global::Norvitia.Globals.sp.options.askRateCount = 0;
        global::Norvitia.Globals.sp.options.Save();
        Hide();
    }

    private void ButtonMaybe()
    {
        global::Norvitia.Globals.sp.options.askRateCount = 0;
        global::Norvitia.Globals.sp.options.Save();
        Hide();
    }

    private void OnApplicationPause(bool paused)
    {
        if (!paused && waitingForReturn)
        {
            waitingForReturn = false;
            TimeSpan timeSpan = DateTime.Now.Subtract(StartWaitTime);
            if (timeSpan.TotalSeconds >= 30)
            {
                global::Norvitia.Globals.sp.options.pengs += RATE_COINS;
				global::Norvitia.Globals.sp.audioManager.PlayShopBuy();
                global::Norvitia.Globals.sp.options.Save();
                EtceteraAndroid.showAlert(global::Norvitia.Globals.sp.GameTextCore.GetText("rate successfull").Replace("#", RATE_COINS.ToString("###,###,###0").Trim()), string.Empty, global::Norvitia.Globals.sp.GameTextCore.GetText("OK"));
            }
            else
            {
                global::Norvitia.Globals.sp.options.showAskRate = true;
                global::Norvitia.Globals.sp.options.Save();
            }
            Hide();
        }
    }
}
