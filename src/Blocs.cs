/*
 * The route sheet's blocs. Each one fills the Text and Image children that FicheRandoView gives
 * it, found by name; SetActive on a bloc or on one of its children hides it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UtilsLib;

public class Bloc : MonoBehaviour
{
    protected T Get<T>(string pPath)
    {
        return transform.Find(pPath).GetComponent<T>();
    }

    protected void SetText(string pPath, string pText, string pTextStyle)
    {
        Text lText = Get<Text>(pPath);
        lText.text = pText;
        Style.ApplyOnText(pTextStyle, lText);
    }

    /// <summary>
    /// Adds an object with a T component under pParent at pPath, making any missing object on the
    /// way; an existing object at pPath gets the component added.
    /// </summary>
    public static T Add<T>(Transform pParent, string pPath) where T : Component, new()
    {
        foreach (string lName in pPath.Split('/'))
        {
            Transform lChild = pParent.Find(lName);
            if (lChild == null)
            {
                lChild = new GameObject(lName).transform;
                lChild.SetParent(pParent);
            }
            pParent = lChild;
        }
        return pParent.gameObject.AddComponent<T>();
    }
}

public class CustomGridLayout : MonoBehaviour
{
    public int constraintCount = 2;
}

public class BalisageBloc : Bloc
{
    /// <summary>
    /// Shows the markup's name, its arrow image tinted with its colour and its thumbnail.
    /// </summary>
    public void SetInfos(string pTitle, Sprite pSprite, Style pStyle, Sprite pMarkupSprite, Color pColor, string pTextStyle)
    {
        SetText("Title", pTitle, pTextStyle);
        Get<Image>("Icon").sprite = pSprite;
        Get<Image>("Icon").color = pColor;
        Get<Image>("Thumbnail").sprite = pMarkupSprite;
    }
}

public class DescriptionBloc : Bloc
{
    public void SetDescription(string pDescription, Style pStyle, string pTextStyle)
    {
        Get<Image>("OpenQuote").sprite = pStyle.GetSprite(FicheBaseStyle.openQuote);
        SetText("Text", pDescription, pTextStyle);
        Get<Image>("CloseQuote").sprite = pStyle.GetSprite(FicheBaseStyle.closeQuote);
    }
}

public class DifficultyBloc : Bloc
{
    /// <summary>
    /// Shows pMaxValue marks on a background of pColor, the first pValue of them on.
    /// </summary>
    public void SetInfos(string pTitle, Sprite pOnSprite, Sprite pOffSprite, int pValue, Color pColor, string pTextStyle, int pMaxValue)
    {
        GetComponent<Image>().color = pColor;
        SetText("Title", pTitle, pTextStyle);
        for (int i = 0; i < pMaxValue; i++)
            Add<Image>(transform, "Marks/Mark" + i).sprite = i < pValue ? pOnSprite : pOffSprite;
    }
}

public class ImageAndTextBloc : Bloc
{
    public void SetInfos(Sprite pSprite, string pText, Color pColor, string pTextStyle)
    {
        Get<Image>("Icon").sprite = pSprite;
        Get<Image>("Icon").color = pColor;
        SetText("Text", pText, pTextStyle);
    }

    public static ImageAndTextBloc Create(Transform pParent, string pName)
    {
        Add<Image>(pParent, pName + "/Icon");
        Add<Text>(pParent, pName + "/Text");
        return Add<ImageAndTextBloc>(pParent, pName);
    }
}

public class ImageAndTextGridBloc : Bloc
{
    /// <summary>
    /// Adds one entry per label, its text as key and its icon as value.
    /// </summary>
    public void SetInfos(Dictionary<string, Sprite> pLabels, Color pColor, string pTextStyle)
    {
        foreach (KeyValuePair<string, Sprite> lLabel in pLabels)
            ImageAndTextBloc.Create(transform, lLabel.Key).SetInfos(lLabel.Value, lLabel.Key, pColor, pTextStyle);
    }
}

public class TitleAndTextBloc : Bloc
{
    public void SetInfos(string pTitle, string pText, string pTitleStyle, string pTextStyle)
    {
        SetText("Title", pTitle, pTitleStyle);
        SetText("Text", pText, pTextStyle);
    }
}

public class InfosRandoBloc : Bloc
{
    /// <summary>
    /// Shows distance, duration and elevation, hiding each one that is empty.
    /// </summary>
    public void SetInfos(string pDistance, string pDistanceUnit, string pDuration, string pElevation)
    {
        string[] lValues = { pDistance == "" ? "" : pDistance + " " + pDistanceUnit, pDuration, pElevation };
        for (int i = 0; i < lValues.Length; i++)
        {
            transform.GetChild(i).GetComponent<Text>().text = lValues[i];
            transform.GetChild(i).gameObject.SetActive(lValues[i] != "");
        }
    }

    public void SetColor(Color pBackground, string pTextStyle)
    {
        GetComponent<Image>().color = pBackground;
        for (int i = 0; i < transform.childCount; i++)
            Style.ApplyOnText(pTextStyle, transform.GetChild(i).GetComponent<Text>());
    }
}

public class ImageViewer : Bloc
{
    /// <summary>
    /// Shows the first media, as a blank placeholder texture named after its url, with its credits.
    /// </summary>
    public void SetItems(List<MediaInfo> pMedias, Style pStyle)
    {
        Get<RawImage>("Media").texture = new Texture2D(1, 1) { name = pMedias[0].Url };
        Get<Text>("Credits").text = pMedias[0].Credits;
    }
}
