/*
 * Declares the route sheet's own keys, in the manner of FicheBaseStyle.cs: FicheRandoStyle and
 * FicheRandoData add to the service sheet's style and content keys, the markup, journey, label and
 * bike type keys are read from the named styles that the route's content points to. Markup and
 * Difficulty are content nodes whose sub-fields name them as their parent.
 */
using UtilsLib;

public class FicheRandoStyle : FicheServiceBaseStyle
{
    public FicheRandoStyle(string name, InfosType type, string desc) : base(name, type, desc)
    {
    }

    //Images
    public static FicheRandoStyle Notation = new FicheRandoStyle("FicheRando_notation", InfosType.Image, "(15x15) Image d'un point de difficulté atteint");
    /// <summary>
    /// Notation gives the on sprite and Notation_off the off sprite of the difficulty marks.
    /// DifficultyBloc.SetInfos draws pMaxValue marks and uses the on sprite for index i below
    /// pValue. Value 2 of 4 gives two on and two off, and a value above the maximum turns every
    /// mark on.
    /// </summary>
    public static FicheRandoStyle Notation_off = new FicheRandoStyle("FicheRando_notation_off", InfosType.Image, "(15x15) Image d'un point de difficulté non atteint");
    #region 
    /// <summary>
    /// FicheRando keys report Style or Data of the FicheRando class in the Main menu, while the
    /// markup, journey, label and bike type keys report MenuType.Other.
    /// </summary>
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "FicheRando";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }
    #endregion
}

/// <summary>
/// Several keys share a Value: MarkupTitle and DifficultyTitle are both "title" and differ only by
/// their Parent, so code that matches a key on Value alone must also compare Parent.
/// </summary>
public class FicheRandoData : FicheServiceBaseData
{
    public FicheRandoData(string name, InfosType type, string desc, InfosEnum pParent = null) : base(name, type, desc, pParent)
    {
    }

    public static FicheRandoData Departure = new FicheRandoData("departure", InfosType.String, "Point de départ");
    public static FicheRandoData City = new FicheRandoData("city", InfosType.String, "Commune");
    public static FicheRandoData Topo = new FicheRandoData("topo", InfosType.String, "Topo du parcours");
    public static FicheRandoData MarkupPrecision = new FicheRandoData("markup_precision", InfosType.String, "Précisions sur le balisage");
    public static FicheRandoData DescriptionTrack = new FicheRandoData("description", InfosType.String, "Description du parcours");
    public static FicheRandoData Markup = new FicheRandoData("markup", InfosType.Node, "Balisage du parcours");
    public static FicheRandoData MarkupTitle = new FicheRandoData("title", InfosType.String, "Nom du balisage", Markup);
    /// <summary>
    /// Holds a style name, not a colour. Style.GetStyle returns null for an unknown or null name,
    /// and GetColor on a style without Balisage_Color gives white.
    /// </summary>
    public static FicheRandoData MarkupColor = new FicheRandoData("color", InfosType.String, "Nom du style donnant la couleur et l'image du balisage", Markup);
    public static FicheRandoData Difficulty = new FicheRandoData("difficulty", InfosType.Node, "Difficulté du parcours");
    public static FicheRandoData DifficultyTitle = new FicheRandoData("title", InfosType.String, "Nom de la difficulté", Difficulty);
    /// <summary>
    /// DifficultyValue and DifficultyMaxValue are the only Integer fields here; Notation_off shows
    /// how the two counts become on and off marks.
    /// </summary>
    public static FicheRandoData DifficultyValue = new FicheRandoData("value", InfosType.Integer, "Nombre de points de difficulté atteints", Difficulty);
    public static FicheRandoData DifficultyMaxValue = new FicheRandoData("max_value", InfosType.Integer, "Nombre de points de difficulté (4 par défaut)", Difficulty);
    public static FicheRandoData TripType = new FicheRandoData("trip_type", InfosType.String, "Type de trajet : Aller, Aller-retour ou Boucle");
    /// <summary>
    /// Kept as text: InfosRandoBloc.SetInfos joins it to the unit with a space, so "12.5" and "km"
    /// give "12.5 km". It hides the line when the value is empty, so an empty distance never shows
    /// a bare unit.
    /// </summary>
    public static FicheRandoData Distance = new FicheRandoData("distance", InfosType.String, "Distance en km");
    public static FicheRandoData DurationStr = new FicheRandoData("duration", InfosType.String, "Durée du parcours");
    /// <summary>
    /// InfosRandoBloc shows it as given, with no unit added, and hides it when empty, as it does
    /// DurationStr.
    /// </summary>
    public static FicheRandoData Elevation = new FicheRandoData("elevation", InfosType.String, "Dénivelé en m");
    public static FicheRandoData BikeType = new FicheRandoData("bike_type", InfosType.String, "Type de vélo : VTT ou Cyclo");
    #region 
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "FicheRando";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }
    #endregion
}

/// <summary>
/// Keys read from the style that a route's markup colour names. The constructor fixes
/// Template.Komura and no parent, as do the journey, label and bike type constructors below.
/// </summary>
public class MarkupStyle : InfosEnum
{
    public MarkupStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Komura, null)
    {
    }

    /// <summary>
    /// A missing Balisage_Type makes GetSprite return null, which leaves the icon Image without a
    /// sprite.
    /// </summary>
    public static MarkupStyle Balisage_Type = new MarkupStyle("Balisage_type", InfosType.Image, "(40x40) Image du balisage");
    public static MarkupStyle Balisage_Color = new MarkupStyle("Balisage_color", InfosType.Color, "Couleur des flèches du balisage");
    #region 
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "Markup";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Other;
    }
    #endregion
}

public class JourneyStyle : InfosEnum
{
    public JourneyStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Komura, null)
    {
    }

    /// <summary>
    /// One icon for each of the three trip types in TripType's description; an absent one yields a
    /// null sprite.
    /// </summary>
    public static JourneyStyle AllerSimple = new JourneyStyle("Journey_aller", InfosType.Image, "(30x30) Icone trajet aller simple");
    public static JourneyStyle AllerRetour = new JourneyStyle("Journey_aller_retour", InfosType.Image, "(30x30) Icone trajet aller-retour");
    public static JourneyStyle Boucle = new JourneyStyle("Journey_boucle", InfosType.Image, "(30x30) Icone trajet en boucle");
    #region 
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "Journey";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Other;
    }
    #endregion
}

public class LabelStyle : InfosEnum
{
    public LabelStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Komura, null)
    {
    }

    /// <summary>
    /// Icon and Text form one label's entry. GetString returns an empty string, not null, for a
    /// missing Text key.
    /// </summary>
    public static LabelStyle Icon = new LabelStyle("Label_icon", InfosType.Image, "(30x30) Icone du label");
    public static LabelStyle Text = new LabelStyle("Label_text", InfosType.String, "Texte du label");
    #region 
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "Label";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Other;
    }
    #endregion
}

public class BikeTypeStyle : InfosEnum
{
    public BikeTypeStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Komura, null)
    {
    }

    public static BikeTypeStyle VTT = new BikeTypeStyle("BikeType_vtt", InfosType.Image, "(30x30) Icone VTT");
    public static BikeTypeStyle Cyclo = new BikeTypeStyle("BikeType_cyclo", InfosType.Image, "(30x30) Icone vélo de route");
    #region 
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "BikeType";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Other;
    }
    #endregion
}
