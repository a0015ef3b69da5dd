/*
 * xUnit builds a new instance for every test, so each test has a canvas of its own; the close test
 * relies on this when it expects the canvas to be empty afterwards.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UtilsLib;
using Xunit;

// The engine's frame loop and the app's services are shared, as in the host.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FicheRandoTests
{
    /// <summary>
    /// Being in the constructor, this runs again before every test.
    /// </summary>
    readonly Transform canvas = new GameObject("Canvas").transform;

    public FicheRandoTests()
    {
        // Run stops when no coroutine is left or after its default of 1000 frames, about 16.7 s of
        // Time.time at 1/60 s a frame, so a routine that never ends still returns a sheet.
        Program.Load();
    }

    FicheRando OpenAndRun(string pUrl)
    {
        FicheRando lFiche = Program.Open(pUrl, canvas);
        // Find gives null for an unknown path, so a wrong path makes these helpers fail with a
        // NullReferenceException rather than with an assertion message.
        FrameLoop.Run();
        return lFiche;
    }

    /// <summary>
    /// Color is a struct compared field by field, so the parsed channels must equal 242/255,
    /// 194/255 and 0 exactly, with alpha 1.
    /// </summary>
    static T Get<T>(FicheRando pFiche, string pPath) => pFiche.transform.Find(pPath).GetComponent<T>();
    static string TextAt(FicheRando pFiche, string pPath) => Get<Text>(pFiche, pPath).text;
    static bool Active(FicheRando pFiche, string pPath) => pFiche.transform.Find(pPath).gameObject.activeSelf;

    [Fact]
    public void KeysReportTheirNameTypeDescriptionParentAndClass()
    {
        Assert.Equal(("url", InfosType.String), (FicheServiceBaseData.Medias_URL.Value, FicheServiceBaseData.Medias_URL.InfosType));
        Assert.Same(FicheServiceBaseData.Medias, FicheServiceBaseData.Medias_URL.Parent);
        Assert.Same(FicheRandoData.Difficulty, FicheRandoData.DifficultyMaxValue.Parent);
        Assert.Null(FicheServiceBaseStyle.mail.Parent);
        Assert.StartsWith("(20x20)", FicheBaseStyle.openQuote.Description);
        Assert.Equal((EnumerationType.Style, "FicheBase", MenuType.Other), (FicheBaseStyle.qr_back.GetEnumType(), FicheBaseStyle.qr_back.GetRefClassName(), FicheBaseStyle.qr_back.GetMenuType()));
        Assert.Equal((EnumerationType.Style, "FicheServiceBase", MenuType.Main), (FicheServiceBaseStyle.mail.GetEnumType(), FicheServiceBaseStyle.mail.GetRefClassName(), FicheServiceBaseStyle.mail.GetMenuType()));
        Assert.Equal((EnumerationType.Data, "FicheServiceBase", MenuType.Main), (FicheServiceBaseData.qrcode.GetEnumType(), FicheServiceBaseData.qrcode.GetRefClassName(), FicheServiceBaseData.qrcode.GetMenuType()));
    }

    [Fact]
    public void StylesAnswerFromTheStylesFileAndAMissingStyleIsNull()
    {
        Assert.Equal("quote_open", Style.GetStyle("FicheRando").GetSprite(FicheBaseStyle.openQuote).name);
        Assert.Null(Style.GetStyle("FicheRando").GetSprite(FicheServiceBaseStyle.address));
        // Assert.Same requires the registered group to be the very same Children list, not a copy
        // of it.
        Assert.Equal(new Color(0xF2 / 255f, 0xC2 / 255f, 0f), Style.GetStyle("Jaune").GetColor(MarkupStyle.Balisage_Color));
        Assert.Null(Style.GetStyle("Label_Inconnu"));
    }

    [Fact]
    public void InitRegistersTheRouteWithTheModulesAndThe3DDisplay()
    {
        BaseApplication.GetModule(out SimulationModule lSimulation);
        BaseApplication.GetModule(out DownloadModule lDownload);
        OpenAndRun("velo/route-des-cretes");
        Assert.Null(lSimulation.Track); // its simulation flag is false

        FicheRando lFiche = OpenAndRun("velo/boucle-des-lacs");
        Assert.Same(lFiche.CurrentData, lSimulation.Track);
        Assert.True(lDownload.Active);
        Assert.Same(lFiche.CurrentData, lDownload.Data);
        // The sheet is only detached from the canvas when DestroyPending runs at the end of a
        // frame, so the canvas is empty only after the loop has run.
        Assert.Same(lFiche.CurrentData.Children, BaseApplication.GetInstance().Disp3D.Groups["Boucle des lacs"]);
        Assert.Contains(lFiche.CurrentData.Children[0], BaseApplication.GetInstance().Disp3D.Shown);
    }

    [Fact]
    public void OnCloseSlidesOutUnregistersTheRouteAndDestroysTheSheet()
    {
        FicheRando lFiche = OpenAndRun("velo/boucle-des-lacs");
        CoroutineObject.GetInstance().StartCoroutine(lFiche.OnClose());
        FrameLoop.Run();
        BaseApplication.GetModule(out SimulationModule lSimulation);
        BaseApplication.GetModule(out DownloadModule lDownload);
        Assert.Equal(new Vector2(-500f, 0f), lFiche.RectTr.offsetMax);
        // StartCoroutine has already run the open routine up to its first yield, so the start
        // offset of -500 is set before any frame.
        Assert.Equal(0, canvas.childCount);
        Assert.Null(lSimulation.Track);
        Assert.Null(lDownload.Data);
        Assert.Empty(BaseApplication.GetInstance().Disp3D.Groups);
        Assert.Empty(BaseApplication.GetInstance().Disp3D.Shown);
    }

    [Fact]
    public void OnOpenSlidesTheSheetInFromTheLeft()
    {
        FicheRando lFiche = Program.Open("velo/boucle-des-lacs", canvas);
        // Time.time keeps growing across tests, so this midpoint holds only if the slide counts
        // time from its own start: 6 frames of 1/60 s give 0.1 s, half of the slide, and half of
        // the way from -500 to 0 is -250, checked to within 1.
        Assert.Equal(-500f, lFiche.RectTr.offsetMin.x);
        for (int i = 0; i < 6; i++)
            FrameLoop.Step(); // 0.1 s of the 0.2 s slide
        // The expected sequence means the marks row holds four Image children, the first two with
        // the on sprite and the last two with the off sprite.
        Assert.Equal(-250f, lFiche.RectTr.offsetMin.x, 1f);
        FrameLoop.Run();
        Assert.Equal(Vector2.zero, lFiche.RectTr.offsetMin);
    }

    [Fact]
    public void InitFillsEachBlocFromTheContent()
    {
        FicheRando lFiche = OpenAndRun("velo/boucle-des-lacs");
        Assert.Equal("Boucle des lacs", TextAt(lFiche, "TitleLine/Title"));
        Assert.Equal("Un tour des lacs par les chemins forestiers.", TextAt(lFiche, "DescriptionBloc/Text"));
        Assert.Equal("Balisage jaune", TextAt(lFiche, "FirstLine/BalisageBloc/Title"));
        Assert.Equal("markup_arrow", Get<Image>(lFiche, "FirstLine/BalisageBloc/Icon").sprite.name);
        Transform lMarks = lFiche.transform.Find("FirstLine/DifficultyBloc/Marks");
        // The expected text is built with the current culture's decimal separator, so this check
        // holds whatever the culture of the machine running it.
        Assert.Equal(new[] { "difficulty_on", "difficulty_on", "difficulty_off", "difficulty_off" }, Enumerable.Range(0, lMarks.childCount).Select(i => lMarks.GetChild(i).GetComponent<Image>().sprite.name));
        Assert.Equal("VTT", TextAt(lFiche, "FirstLine/TypeCyclo_ImageAndTextEntry/Text"));
        Assert.Equal("Aller-retour", TextAt(lFiche, "FirstLine/TypeTrajet_ImageAndTextEntry/Text"));
        Assert.Equal("24,5 km", TextAt(lFiche, "InfosRandoBloc/Distance"));
        Assert.Equal("380m", TextAt(lFiche, "InfosRandoBloc/Elevation"));
        Assert.Equal("Parking du lac", TextAt(lFiche, "Infos/TitleAndTextBloc_Departure/Text"));
        // Labels whose style is missing or has no icon are left out, and a repeated label is shown once.
        Assert.Equal(2, lFiche.transform.Find("Labels").childCount);
    }

    [Fact]
    public void MissingContentHidesItsBlocsAndTheTrackGivesDistanceAndElevation()
    {
        FicheRando lFiche = OpenAndRun("velo/route-des-cretes");
        foreach (string lPath in new[] { "FirstLine/BalisageBloc", "FirstLine/DifficultyBloc", "FirstLine/TypeTrajet_ImageAndTextEntry", "DescriptionBloc", "InfosRandoBloc/Duration", "Infos/TitleAndTextBloc_City", "TitleAndTextBloc_PrecisionBalisage", "ImageViewer", "Photo" })
            Assert.False(Active(lFiche, lPath), lPath);
        // The media is shown in a viewer whose height becomes 281, and the Photo bloc stays
        // hidden.
        Assert.Equal(3, lFiche.transform.Find("FirstLine").GetComponent<CustomGridLayout>().constraintCount);
        Assert.Equal("Vélo de route", TextAt(lFiche, "FirstLine/TypeCyclo_ImageAndTextEntry/Text"));
        // With three blocs of FirstLine hidden for this route, its grid ends up with a constraint
        // count of 3.
        Assert.Equal(11.1f.ToString("0.0") + " km", TextAt(lFiche, "InfosRandoBloc/Distance"));
        Assert.Equal("300m", TextAt(lFiche, "InfosRandoBloc/Elevation"));
        // A difficulty that is not a node cannot be read.
        Assert.False(Active(OpenAndRun("partenaires/voie-verte"), "FirstLine/DifficultyBloc"));
    }

    [Fact]
    public void TheMediaCoroutineShowsTheFirstMediaInTheViewer()
    {
        FicheRando lFiche = OpenAndRun("velo/boucle-des-lacs");
        Assert.Equal("medias/lac.jpg", Get<RawImage>(lFiche, "ImageViewer/Media").texture.name);
        // The expected image is drawn again with the same StringToQRCode call at 512, then all
        // 262,144 pixels are compared exactly. Index i maps to x = i % 512 and y = i / 512, so i =
        // 513 is pixel (1, 1).
        Assert.Equal(281f, Get<RectTransform>(lFiche, "ImageViewer").sizeDelta.y);
        Assert.False(Active(lFiche, "Photo"));
    }

    [Fact]
    public void TheCompanionQRCodeHoldsTheOriginIdOrElseTheTrackId()
    {
        Assert.True(SameQR("origin-1042", OpenAndRun("velo/boucle-des-lacs")));
        // The dataset refuses the origin.
        Assert.True(SameQR("track-31", OpenAndRun("partenaires/voie-verte")));
    }

    /// <summary>
    /// This config turns the Companion module off and UseCumulativeHeight on; with it the same
    /// route shows 450m, where the test above reads 300m.
    /// </summary>
    static bool SameQR(string pContent, FicheRando pFiche)
    {
        Texture2D lShown = Get<Image>(pFiche, "QRCodeCompanion/BackQR/QR").sprite.texture;
        Texture2D lExpected = pContent.StringToQRCode(Color.white, Color.black, 512).texture;
        return Enumerable.Range(0, 512 * 512).All(i => lShown.GetPixel(i % 512, i / 512).Equals(lExpected.GetPixel(i % 512, i / 512)));
    }

    [Fact]
    public void TheConfigTurnsTheCompanionOffAndTheCumulatedHeightOn()
    {
        string lPath = Path.GetTempFileName();
        // Everything Program.Main prints from here on goes to this writer, so the opened and the
        // closed sheet can both be looked for in one string.
        File.WriteAllText(lPath, "{\"Modules\":{\"Companion\":false},\"Other\":{\"UseCumulativeHeight\":true}}");
        Config.Load(lPath);
        FicheRando lFiche = OpenAndRun("velo/route-des-cretes");
        Assert.False(Active(lFiche, "QRCodeCompanion"));
        Assert.Equal("450m", TextAt(lFiche, "InfosRandoBloc/Elevation"));
    }

    [Fact]
    public void TheStartPrintsTheOpenedSheetThenTheClosedOne()
    {
        StringWriter lOut = new StringWriter();
        // An unknown route makes Main return 1, where a known one returns 0.
        Console.SetOut(lOut);
        Assert.Equal(0, Program.Main(new[] { "velo/boucle-des-lacs" }));
        Assert.Contains("Title text=\"Boucle des lacs\"", lOut.ToString());
        Assert.Contains("== Closed: offsets (-500.0, 0.0)", lOut.ToString());
        Assert.Equal(1, Program.Main(new[] { "velo/inconnue" }));
    }
}
