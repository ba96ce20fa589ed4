/*
 * Puts the text for TextID on an attached UILabel, a tk2dTextMesh or both at Awake. It also
 * registers itself in a global list so SetLocalizedText can be run again later.
 */
using Norvitia;
using UnityEngine;

public class LocalizeText : MonoBehaviour
{
    public string TextID;

    UILabel uiLabel;
    tk2dTextMesh textMesh;
    void Awake()
    {
        Globals.sp.ListLocalizeText.Add(this);

        uiLabel = GetComponent<UILabel>();
        textMesh = GetComponent<tk2dTextMesh>();
        SetLocalizedText();
    }

    public void SetLocalizedText()
    {
        string theString = Globals.sp.GameTextCore.GetText(TextID);
        if (uiLabel != null)
        {
            uiLabel.text = theString;
        }
        if (textMesh != null)
        {
            textMesh.text = theString;
            // A tk2dTextMesh needs Commit for the new text to show.
            textMesh.Commit();
        }
    }
}
