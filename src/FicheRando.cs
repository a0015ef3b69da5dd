/*
 * Builds a route sheet from a DataNode. Init parks the panel 500 units to the left, fills its
 * blocs from the node's content JSON, and passes the route to the simulation, download and 3D
 * display services. Each Set step finds a bloc under this transform by path or by component type,
 * then fills it or deactivates it when its data is absent. Media are loaded by a coroutine started
 * on the shared CoroutineObject. OnOpen slides the panel in. OnClose slides it out, undoes Init's
 * registrations and destroys the object, so Init must run before either of them, since both use
 * RectTr.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UtilsLib;
using System;

public class FicheRando : MonoBehaviour, IMenu<FicheRandoStyle, FicheRandoData>
{
    public DataNode CurrentData { get; set; }
    public RectTransform RectTr { get; set; }
    public bool IsPopup => false;
    public bool IsSelected { get; set; }
    /// <summary>
    /// Style passed to Init; used later by the QR, markup and media steps, which are not given the
    /// style as a parameter.
    /// </summary>
    Style currentStyle;
    public virtual void Init(DataNode pData, Transform pParent, Style pStyle)
    {

        // Calling Init again with the same node does nothing, so blocs are not refilled and the 3D
        // group is not added twice.
        if (CurrentData == pData)
            return;
        CurrentData = pData;
        currentStyle = pStyle;

        RectTr = GetComponent<RectTransform>();
        RectTr.SetParent(pParent);
        // Both offsets at -500 on x shift the whole rect left while keeping its size; OnOpen
        // animates from this exact value to zero.
        RectTr.offsetMin = new Vector2(-500f, 0f);
        RectTr.offsetMax = new Vector2(-500f, 0f);
        RectTr.localScale = Vector3.one;

        GetComponentInChildren<Image>().color = pStyle.GetColor(FicheBaseStyle.FicheBackgroundColor);
        CoroutineObject.GetInstance().StartCoroutine(SetPhotoAndVideo());

        // Simulation is on when the node's simulation module flag is missing or true, and only if
        // a SimulationModule is registered.
        if ((pData.ModulesNode[ModulesInfos.simulation.Value] == null || pData.ModulesNode[ModulesInfos.simulation.Value].AsBool) && BaseApplication.GetModule(out SimulationModule lSimuModule))
        {
            lSimuModule.SetTrack(pData);
        }
        if (BaseApplication.GetModule(out DownloadModule lModuleDl))
        {
            lModuleDl.Activate();
            lModuleDl.SetData(pData);
        }

        // FirstLine is the row holding the markup, difficulty, bike type and trip type blocs;
        // SetBalisage sizes its grid.
        RectTransform lFirstLine = transform.Find("FirstLine").GetComponent<RectTransform>();
        SetBalisage(lFirstLine, pStyle);
        SetTitleAndDescription(pStyle);
        SetDifficulty(lFirstLine, pStyle);
        SetTypeCyclo(lFirstLine, pStyle);

        SetInfoBloc(pStyle, pStyle.GetColor(FicheRandoStyle.FicheBlocColor));
        SetTrajet(lFirstLine, pStyle);

        // Each of these blocs is hidden when its content field is missing or empty; the first
        // argument is a path relative to this transform.
        SetTitleAndTextBloc("Infos/TitleAndTextBloc_Departure", FicheRandoData.Departure.Value, LanguageManager.GetValue("FicheRando_StartPoint"), "FicheTitleCateg", "FicheTextBase");
        SetTitleAndTextBloc("Infos/TitleAndTextBloc_City", FicheRandoData.City.Value, LanguageManager.GetValue("FicheRando_City"), "FicheTitleCateg", "FicheTextBase");
        SetTitleAndTextBloc("Infos/TitleAndTextBloc_Topo", FicheRandoData.Topo.Value, LanguageManager.GetValue("FicheRando_Topo"), "FicheTitleCateg", "FicheTextBase");
        SetTitleAndTextBloc("TitleAndTextBloc_PrecisionBalisage", FicheRandoData.MarkupPrecision.Value, LanguageManager.GetValue("FicheRando_PrecisionBalisage"), "FicheTitleCateg", "FicheTextBase");

        SetLabels(pStyle);
        SetQRCompanion();

        // The 3D group is keyed by the node name; OnClose hides and removes it with the same name
        // and children.
        BaseApplication.GetInstance().Disp3D.AddGroup(CurrentData.Name, CurrentData.Children);
        BaseApplication.GetInstance().Disp3D.ShowData(CurrentData.Children, CurrentData.Name);
    }

    /// <summary>
    /// Don't show companion if module deactivated or id is missing
    /// </summary>
    private void SetQRCompanion()
    {
        // Retrieve bloc
        Transform lBloc = transform.Find("QRCodeCompanion");
        // A prefab without the bloc logs a warning and shows no QR code.
        if (lBloc == null)
        {
            Debug.LogWarning("FicheRando : bloc QRCodeCompanion introuvable dans le prefab, QR code non affiché (" + CurrentData.Name + ").");
            return;
        }
        // Retrieve sub-components inside bloc
        Transform lBackQr = lBloc.Find("BackQR");
        Transform lArrow = lBloc.Find("Arrow");
        Transform lQr = lBloc.Find("BackQR/QR");
        // Try to retrieve companion content
        // Deactivate if missing
        string lCompanionContent = GetQRCompanionContent();
        // An empty content string hides the bloc without a warning; a warning is logged only when
        // content exists but a sub-object is missing.
        if (string.IsNullOrEmpty(lCompanionContent) || lBackQr == null || lArrow == null || lQr == null)
        {
            if (!string.IsNullOrEmpty(lCompanionContent))
                Debug.LogWarning("FicheRando : bloc QRCodeCompanion incomplet dans le prefab, QR code non affiché (" + CurrentData.Name + ").");
            lBloc.gameObject.SetActive(false);
            return;
        }

        // Fill companion object with images, and data
        lBackQr.GetComponent<Image>().sprite = currentStyle.GetSprite(FicheBaseStyle.qr_back);
        lArrow.GetComponent<Image>().sprite = currentStyle.GetSprite(FicheBaseStyle.qr_arrow);
        lQr.GetComponent<Image>().sprite = lCompanionContent.StringToQRCode(Color.white, Color.black, 512);
    }

    /// <summary>
    /// Returns null when the Companion module is off (the default when it is not configured).
    /// Otherwise it returns the origin id when an origin exists and the dataset allows it, and
    /// falls back to the track id, with an empty id turned into null.
    /// </summary>
    private string GetQRCompanionContent()
    {
        // Don't show if disabled in config
        if (!Config.GetModuleActivation("Companion", false)) return null;
        // Don't show if disabled in public + config
        JSONNode lDatasetDesc = DataManager.GetInstance().GetNode(CurrentData.Url.Substring(0, CurrentData.Url.LastIndexOf('/')))?.ModulesNode[ModulesInfos.qrcode.Value];
        // A missing qrcode flag counts as permission; only an explicit false refuses it.
        bool lDatasetCompanionPermission = lDatasetDesc == null || lDatasetDesc.AsBool;
        // If valid origin, and permissions, send origin id
        // Otherwise, send track id
        if (CurrentData.JSONNode["origin"] != null && lDatasetCompanionPermission)
            return CurrentData.JSONNode["origin"]["id"];
        // Reached when there is no origin or no permission; the track's own id is used instead.
        string lTrackId = CurrentData.ContentNode["id"];
        return string.IsNullOrEmpty(lTrackId) ? null : lTrackId;
    }

    /// <summary>
    /// Fills or hides the markup bloc, then picks the FirstLine grid's column count from the
    /// children active at that moment.
    /// </summary>
    private void SetBalisage(Transform pFirstLine, Style pStyle)
    {
        BalisageBloc lBalisageBloc = pFirstLine.GetComponentInChildren<BalisageBloc>();
        JSONNode lMarkup = CurrentData.ContentNode[FicheRandoData.Markup.Value];
        if (lMarkup != null && lMarkup.Count != 0)
        {
            string lMarkupTitle = lMarkup[FicheRandoData.MarkupTitle.Value];
            // Passed as null to SetInfos; no thumbnail sprite is built here.
            Sprite lMarkupSprite = null; // Sprite de vignette avec (degradé + icône balisage)
            Color lColor = Color.white; // Couleur des fleches blanc par défaut
            Sprite lSprite = currentStyle.GetSprite(MarkupStyle.Balisage_Type);

            // The markup color value is used as a style name; when that style exists, its arrow
            // color and sprite replace the white default and the sheet style's sprite.
            if (lMarkup[FicheRandoData.MarkupColor.Value] != null)
            {
                Style lMarkupStyle = Style.GetStyle(lMarkup[FicheRandoData.MarkupColor.Value]);

                if (lMarkupStyle != null)
                {
                    lColor = lMarkupStyle.GetColor(MarkupStyle.Balisage_Color);
                    lSprite = lMarkupStyle.GetSprite(MarkupStyle.Balisage_Type);
                }
            }

            lBalisageBloc.SetInfos(lMarkupTitle, lSprite, pStyle, lMarkupSprite, lColor, "");
        }
        else
        {
            lBalisageBloc.gameObject.SetActive(false);
        }
        CustomGridLayout glFirstLine = pFirstLine.GetComponent<CustomGridLayout>();
        int actifChild = 0;
        for (int i = 0; i < pFirstLine.childCount; i++)
        {
            if (pFirstLine.GetChild(i).gameObject.activeSelf)
            {
                actifChild++;
            }
        }
        // Exactly three active children give three columns; any other count, such as 2 or 4, gives
        // two.
        if (actifChild == 3)
        {
            glFirstLine.constraintCount = 3;
        }
        else
        {
            glFirstLine.constraintCount = 2;
        }
    }

    private void SetTitleAndDescription(Style pStyle)
    {
        Text lTitle = transform.Find("TitleLine/Title").GetComponent<Text>();
        lTitle.text = CurrentData.Name;
        Style.ApplyOnText("FicheTitle", lTitle);
        string lDesc = CurrentData.ContentNode[FicheRandoData.DescriptionTrack.Value].Value;
        DescriptionBloc descBloc = GetComponentInChildren<DescriptionBloc>();
        // The bloc is filled even with an empty description and then hidden, so it is visible only
        // when text exists.
        descBloc.SetDescription(lDesc, pStyle, "FicheTextBase");
        descBloc.gameObject.SetActive(!string.IsNullOrEmpty(lDesc));
    }

    private void SetDifficulty(Transform pFirstLine, Style pStyle)
    {
        DifficultyBloc difficultyBloc = pFirstLine.GetComponentInChildren<DifficultyBloc>();
        var lDifficulty = CurrentData.ContentNode[FicheRandoData.Difficulty.Value];

        // A difficulty node that cannot be read throws inside the try and the bloc is hidden
        // rather than half filled.
        if (lDifficulty != null)
        {
            try
            {
                Sprite baseSprite = pStyle.GetSprite(FicheRandoStyle.Notation);
                Sprite offSprite = pStyle.GetSprite(FicheRandoStyle.Notation_off);

                string lTitle = lDifficulty[FicheRandoData.DifficultyTitle.Value];
                int lValue = lDifficulty[FicheRandoData.DifficultyValue.Value].AsInt;
                // Scale defaults to 4, so a value of 3 with no max given shows 3 of 4 marks.
                int lMaxValue = 4;
                if (lDifficulty[FicheRandoData.DifficultyMaxValue.Value] != null)
                    lMaxValue = lDifficulty[FicheRandoData.DifficultyMaxValue.Value].AsInt;

                difficultyBloc.SetInfos(lTitle, baseSprite, offSprite, lValue, pStyle.GetColor(FicheBaseStyle.FicheBackgroundColor), "FicheTextBase", lMaxValue);
            }
            catch
            {
                difficultyBloc.gameObject.SetActive(false);
            }

        }
        else
        {
            difficultyBloc.gameObject.SetActive(false);
        }
    }

    private void SetTrajet(Transform pFirstLine, Style pStyle)
    {
        ImageAndTextBloc imBloc = pFirstLine.Find("TypeTrajet_ImageAndTextEntry").GetComponent<ImageAndTextBloc>();
        // Trip sprites come from the named style "BikeType", not from the sheet style passed in.
        Style lBikeStyle = Style.GetStyle("BikeType");
        if (!string.IsNullOrEmpty(CurrentData.ContentNode[FicheRandoData.TripType.Value]))
        {
            Sprite lSprite = null;
            // Values other than the three exact, case-sensitive strings below keep this loop label
            // but get a null sprite; e.g. "boucle" shows the loop text with no icon.
            string lTypeTrajet = LanguageManager.GetValue("TypeTrajet_Boucle");
            switch (CurrentData.ContentNode[FicheRandoData.TripType.Value].Value)
            {
                case "Aller":
                    lTypeTrajet = LanguageManager.GetValue("TypeTrajet_Simple");
                    lSprite = lBikeStyle.GetSprite(JourneyStyle.AllerSimple);
                    break;
                case "Aller-retour":
                    lTypeTrajet = LanguageManager.GetValue("TypeTrajet_AR");
                    lSprite = lBikeStyle.GetSprite(JourneyStyle.AllerRetour);
                    break;
                case "Boucle":
                    lTypeTrajet = LanguageManager.GetValue("TypeTrajet_Boucle");
                    lSprite = lBikeStyle.GetSprite(JourneyStyle.Boucle);
                    break;
            }
            imBloc.SetInfos(lSprite, lTypeTrajet, Color.white, "FicheTextBase");
        }
        else
        {
            imBloc.gameObject.SetActive(false);
        }
    }

    private void SetLabels(Style pStyle)
    {
        ImageAndTextGridBloc imBloc = GetComponentInChildren<ImageAndTextGridBloc>();
        // Keyed by label text, so a label whose text is already listed is skipped.
        Dictionary<string, Sprite> lLabelsDictionary = new Dictionary<string, Sprite>();
        var lLabels = CurrentData.ContentNode[FicheRandoData.Labels.Value];
        for (int i = 0; i < lLabels.Count; i++)
        {
            // Each label entry is a style name; labels whose style is missing or lacks an icon or
            // a text are skipped.
            Style lLabel = Style.GetStyle(lLabels[i]);
            if (lLabel != null && lLabel.InfoExist(LabelStyle.Icon.Value) && lLabel.InfoExist(LabelStyle.Text.Value))
            {
                string labelText = lLabel.GetString(LabelStyle.Text);
                lLabelsDictionary.TryAdd(labelText, lLabel.GetSprite(LabelStyle.Icon));
            }
        }
        imBloc.SetInfos(lLabelsDictionary, Color.white, "FicheTextBase");
    }

    private void SetTitleAndTextBloc(string transformPath, string contentNodeName, string title, string titleStyle, string textStyle)
    {
        TitleAndTextBloc titleAndTextBloc = transform.Find(transformPath).GetComponent<TitleAndTextBloc>();
        if (!string.IsNullOrEmpty(CurrentData.ContentNode[contentNodeName]))
            titleAndTextBloc.SetInfos(title, CurrentData.ContentNode[contentNodeName].Value, titleStyle, textStyle);
        else
            titleAndTextBloc.gameObject.SetActive(false);
    }

    private void SetInfoBloc(Style pStyle, Color blocBackground)
    {
        InfosRandoBloc lInfosBloc = GetComponentInChildren<InfosRandoBloc>();
        // The decimal point becomes a comma, e.g. "12.5" shows as "12,5".
        string lDistance = CurrentData.ContentNode[FicheRandoData.Distance.Value].Value.Replace('.', ',');

        // Only the exact string "0" is blanked; "0,0" stays.
        if (lDistance.Equals("0")) lDistance = "";

        // Without a usable content distance, a Track map object's non-zero distance is used,
        // formatted with one decimal under the current culture.
        if (string.IsNullOrEmpty(lDistance) && CurrentData.MapObject is Track && ((Track)CurrentData.MapObject).Distance != 0)
        {
            lDistance = ((Track)CurrentData.MapObject).Distance.ToString("0.0");
        }
        string lDistanceUnit = "km";
        string lDuration = CurrentData.ContentNode[FicheRandoData.DurationStr.Value].Value;
        string lElevation = CurrentData.ContentNode[FicheRandoData.Elevation.Value].Value + "m";
        // A blank elevation field falls back to the track: max minus min altitude (e.g. 850.4 -
        // 320.1 = 530.3, which rounds to "530m"), or the positive cumulative height when the
        // config asks for it.
        if (string.IsNullOrEmpty(CurrentData.ContentNode[FicheRandoData.Elevation.Value].Value.Trim()) && CurrentData.MapObject != null && CurrentData.MapObject is Track)
        {
            float lElevationRaw = (CurrentData.MapObject as Track).maxAltitude - (CurrentData.MapObject as Track).minAltitude;
            if (Config.Other.UseCumulativeHeight)
            {
                lElevationRaw = (CurrentData.MapObject as Track).CumulatedHeight_Positive;
            }
            lElevation = Mathf.RoundToInt(lElevationRaw).ToString() + "m";
        }

        // "m" comes from an empty field and "0m" from a zero value; both leave the elevation
        // empty.
        if (lElevation == "m" || lElevation == "0m") lElevation = "";

        lInfosBloc.SetInfos(lDistance, lDistanceUnit, lDuration, lElevation);
        lInfosBloc.SetColor(blocBackground, "FicheTextBase");
    }

    private void SetTypeCyclo(Transform pFirstLine, Style pStyle)
    {
        ImageAndTextBloc imBloc = pFirstLine.Find("TypeCyclo_ImageAndTextEntry").GetComponent<ImageAndTextBloc>();
        // The bloc is hidden only when the field is missing; any value other than exactly "VTT",
        // including an empty one, shows the Cyclo label and icon.
        if (CurrentData.ContentNode[FicheRandoData.BikeType.Value] != null)
        {
            Sprite lSprite = null;
            string lType = LanguageManager.GetValue("TypeVelo_Cyclo");
            if (CurrentData.ContentNode[FicheRandoData.BikeType.Value].Value == "VTT")
            {
                lType = LanguageManager.GetValue("TypeVelo_VTT");
                lSprite = pStyle.GetSprite(BikeTypeStyle.VTT);
            }
            else
            {
                lType = LanguageManager.GetValue("TypeVelo_Cyclo");
                lSprite = pStyle.GetSprite(BikeTypeStyle.Cyclo);
            }
            imBloc.SetInfos(lSprite, lType, Color.white, "FicheTextBase");
        }
        else
        {
            imBloc.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Builds one MediaInfo per entry of the medias array, yielding a frame after each so that a
    /// long list is spread over several frames.
    /// </summary>
    private IEnumerator SetPhotoAndVideo()
    {
        ImageViewer lViewer = GetComponentInChildren<ImageViewer>();
        RawImage lPhoto = transform.Find("Photo").GetComponent<RawImage>();

        List<MediaInfo> lMedias = new List<MediaInfo>();

        if (CurrentData.ContentNode[FicheServiceBaseData.Medias.Value] != null)
        {
            for (int i = 0; i < CurrentData.ContentNode[FicheServiceBaseData.Medias.Value].Count; i++)
            {
                JSONNode lMediaNode = CurrentData.ContentNode[FicheServiceBaseData.Medias.Value][i];
                lMedias.Add(new MediaInfo(lMediaNode));
                yield return null;
                // OnClose may have destroyed the sheet meanwhile; Unity then compares it equal to null.
                if (this == null)
                    yield break;
            }
        }

        // The Photo RawImage is turned off in both branches; media are shown only through the
        // viewer, which is set 281 high when there is at least one item.
        if (lMedias.Count != 0)
        {
            lPhoto.gameObject.SetActive(false);
            lViewer.gameObject.SetActive(true);
            lViewer.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 281);
            lViewer.SetItems(lMedias, currentStyle);
        }
        else
        {
            lViewer.gameObject.SetActive(false);
            lPhoto.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Selecting does nothing on this sheet; the method is kept empty.
    /// </summary>
    public void Select(DataNode pNode)
    {

    }

    public IEnumerator OnOpen()
    {
        float lStartTime = Time.time;
        float lTime = 0;
        while (lTime < 1)
        {
            // Slide lasts 0.2 s: after 0.1 s lTime is 0.5 and the offsets are at -250. Lerp clamps
            // lTime, so a late frame cannot overshoot.
            lTime = (Time.time - lStartTime) / 0.2f;
            RectTr.offsetMin = Vector2.Lerp(new Vector2(-500f, 0f), Vector2.zero, lTime);
            RectTr.offsetMax = Vector2.Lerp(new Vector2(-500f, 0f), Vector2.zero, lTime);
            yield return null;
        }
        // Sets the exact end value, since the last interpolated frame may stop short of it.
        RectTr.offsetMin = Vector2.zero;
        RectTr.offsetMax = Vector2.zero;
    }

    public virtual IEnumerator OnClose()
    {
        float lStartTime = Time.time;
        float lTime = 0;
        while (lTime < 1)
        {
            lTime = (Time.time - lStartTime) / 0.2f;
            RectTr.offsetMin = Vector2.Lerp(Vector2.zero, new Vector2(-500f, 0f), lTime);
            RectTr.offsetMax = Vector2.Lerp(Vector2.zero, new Vector2(-500f, 0f), lTime);
            yield return null;
        }
        RectTr.offsetMin = new Vector2(-500f, 0f);
        RectTr.offsetMax = new Vector2(-500f, 0f);

        // Unset is called whenever the modules exist, even if Init skipped SetTrack because the
        // simulation flag was false.
        if (BaseApplication.GetModule(out SimulationModule lSimuModule))
        {
            lSimuModule.UnsetTrack(CurrentData);
        }

        if (BaseApplication.GetModule(out DownloadModule lModuleDl))
        {
            lModuleDl.UnsetData(CurrentData);
        }

        // Hides before removing, the reverse of Init's add-then-show order, with the same name and
        // children.
        BaseApplication.GetInstance().Disp3D.HideData(CurrentData.Children, CurrentData.Name);
        BaseApplication.GetInstance().Disp3D.RemoveGroup(CurrentData.Name, CurrentData.Children);

        // Unity destroys the object at the end of the frame, so the yield below still runs.
        GameObject.Destroy(gameObject);

        yield return null;
    }

    /// <summary>
    /// Deselecting does nothing on this sheet; the method is kept empty.
    /// </summary>
    public void Deselect(DataNode pNode)
    {

    }
}
