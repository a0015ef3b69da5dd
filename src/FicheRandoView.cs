/*
 * Builds the route sheet's object tree, the objects and components that FicheRando and its blocs
 * find by path and by type, in its plainest form: no layout, fonts or art.
 */
using UnityEngine;
using UnityEngine.UI;

public static class FicheRandoView
{
    public static FicheRando Build()
    {
        Transform lRoot = new GameObject("FicheRando").transform;
        // The background Image comes first, on the root, so Init finds it before any bloc's.
        lRoot.gameObject.AddComponent<Image>();
        Bloc.Add<Text>(lRoot, "TitleLine/Title");

        Bloc.Add<CustomGridLayout>(lRoot, "FirstLine");
        Bloc.Add<Text>(lRoot, "FirstLine/BalisageBloc/Title");
        Bloc.Add<Image>(lRoot, "FirstLine/BalisageBloc/Icon");
        Bloc.Add<Image>(lRoot, "FirstLine/BalisageBloc/Thumbnail");
        Bloc.Add<BalisageBloc>(lRoot, "FirstLine/BalisageBloc");
        Bloc.Add<Text>(lRoot, "FirstLine/DifficultyBloc/Title");
        Bloc.Add<Image>(lRoot, "FirstLine/DifficultyBloc");
        Bloc.Add<DifficultyBloc>(lRoot, "FirstLine/DifficultyBloc");
        ImageAndTextBloc.Create(lRoot.Find("FirstLine"), "TypeCyclo_ImageAndTextEntry");
        ImageAndTextBloc.Create(lRoot.Find("FirstLine"), "TypeTrajet_ImageAndTextEntry");

        Bloc.Add<Image>(lRoot, "DescriptionBloc/OpenQuote");
        Bloc.Add<Text>(lRoot, "DescriptionBloc/Text");
        Bloc.Add<Image>(lRoot, "DescriptionBloc/CloseQuote");
        Bloc.Add<DescriptionBloc>(lRoot, "DescriptionBloc");

        // InfosRandoBloc fills its children in this order: distance, duration, elevation.
        Bloc.Add<Text>(lRoot, "InfosRandoBloc/Distance");
        Bloc.Add<Text>(lRoot, "InfosRandoBloc/Duration");
        Bloc.Add<Text>(lRoot, "InfosRandoBloc/Elevation");
        Bloc.Add<Image>(lRoot, "InfosRandoBloc");
        Bloc.Add<InfosRandoBloc>(lRoot, "InfosRandoBloc");

        foreach (string lPath in new[] { "Infos/TitleAndTextBloc_Departure", "Infos/TitleAndTextBloc_City", "Infos/TitleAndTextBloc_Topo", "TitleAndTextBloc_PrecisionBalisage" })
        {
            Bloc.Add<Text>(lRoot, lPath + "/Title");
            Bloc.Add<Text>(lRoot, lPath + "/Text");
            Bloc.Add<TitleAndTextBloc>(lRoot, lPath);
        }

        Bloc.Add<ImageAndTextGridBloc>(lRoot, "Labels");
        Bloc.Add<RawImage>(lRoot, "Photo");
        Bloc.Add<RawImage>(lRoot, "ImageViewer/Media");
        Bloc.Add<Text>(lRoot, "ImageViewer/Credits");
        Bloc.Add<ImageViewer>(lRoot, "ImageViewer");

        Bloc.Add<Image>(lRoot, "QRCodeCompanion/BackQR");
        Bloc.Add<Image>(lRoot, "QRCodeCompanion/BackQR/QR");
        Bloc.Add<Image>(lRoot, "QRCodeCompanion/Arrow");
        return lRoot.gameObject.AddComponent<FicheRando>();
    }
}
