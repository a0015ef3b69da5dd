/*
 * The start: does the host's part for one route sheet. It loads the data files, creates the
 * application with its modules, builds the sheet's view on a canvas and calls Init for the route
 * whose url is given (a route of src/Data/data.json), runs OnOpen's frames and prints what the
 * sheet shows and the services' state, then runs OnClose's frames and prints again.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UtilsLib;

public static class Program
{
    public static int Main(string[] args)
    {
        string lUrl = args.Length > 0 ? args[0] : "velo/boucle-des-lacs";
        Load();
        Transform lCanvas = new GameObject("Canvas").transform;
        FicheRando lFiche = Open(lUrl, lCanvas);
        if (lFiche == null)
        {
            Console.Error.WriteLine("No route at url " + lUrl);
            return 1;
        }
        FrameLoop.Run();
        Console.WriteLine("== Opened: offsets " + lFiche.RectTr.offsetMin + " " + lFiche.RectTr.offsetMax);
        Print(lCanvas, "");
        PrintServices();

        CoroutineObject.GetInstance().StartCoroutine(lFiche.OnClose());
        FrameLoop.Run();
        Console.WriteLine("== Closed: offsets " + lFiche.RectTr.offsetMin + " " + lFiche.RectTr.offsetMax);
        Print(lCanvas, "");
        PrintServices();
        return 0;
    }

    public static void Load()
    {
        string lDir = Path.Combine(AppContext.BaseDirectory, "Data");
        Style.Load(Path.Combine(lDir, "styles.json"));
        LanguageManager.Load(Path.Combine(lDir, "strings.json"));
        Config.Load(Path.Combine(lDir, "config.json"));
        DataManager.GetInstance().Load(Path.Combine(lDir, "data.json"));
        new BaseApplication(new SimulationModule(), new DownloadModule());
    }

    /// <summary>
    /// Builds the sheet under pCanvas, calls Init with the node at pUrl and starts OnOpen; its
    /// frames are left to the caller. Null when no node has that url.
    /// </summary>
    public static FicheRando Open(string pUrl, Transform pCanvas)
    {
        DataNode lNode = DataManager.GetInstance().GetNode(pUrl);
        if (lNode == null)
            return null;
        FicheRando lFiche = FicheRandoView.Build();
        lFiche.Init(lNode, pCanvas, Style.GetStyle("FicheRando"));
        CoroutineObject.GetInstance().StartCoroutine(lFiche.OnOpen());
        return lFiche;
    }

    static void Print(Transform pObject, string pIndent)
    {
        if (!pObject.gameObject.activeSelf)
            return;
        string lLine = pIndent + pObject.gameObject.name;
        foreach (Component lComponent in pObject.gameObject.GetComponents<Component>())
        {
            lLine += lComponent switch
            {
                Text lText => " text=\"" + lText.text + "\" " + lText.color,
                Image lImage => " sprite=" + (lImage.sprite?.name ?? "none") + " " + lImage.color,
                RawImage lRaw => " texture=" + (lRaw.texture?.name ?? "none"),
                CustomGridLayout lGrid => " columns=" + lGrid.constraintCount,
                _ => "",
            };
        }
        Console.WriteLine(lLine);
        for (int i = 0; i < pObject.childCount; i++)
            Print(pObject.GetChild(i), pIndent + "  ");
    }

    static void PrintServices()
    {
        BaseApplication.GetModule(out SimulationModule lSimulation);
        BaseApplication.GetModule(out DownloadModule lDownload);
        Disp3D lDisp3D = BaseApplication.GetInstance().Disp3D;
        Console.WriteLine("simulation: " + (lSimulation.Track?.Name ?? "none") + "; download: active=" + lDownload.Active + " data=" + (lDownload.Data?.Name ?? "none"));
        Console.WriteLine("3D groups: [" + string.Join(", ", lDisp3D.Groups.Keys) + "] shown: [" + string.Join(", ", lDisp3D.Shown.Select(n => n.Name)) + "]");
    }
}
