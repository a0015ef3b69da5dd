/*
 * Base of every style, data and module key: a name (its Value), an info type, a description, a
 * template and an optional parent key. Each key class reports its enumeration type, reference
 * class name and menu type.
 */
namespace UtilsLib
{
    public enum InfosType { Color, Image, String, Integer, Boolean, Node, ImageArray, StringArray, NodeArray }
    public enum Template { Komura }
    public enum EnumerationType { Style, Data }
    public enum MenuType { Main, Other }

    public abstract class InfosEnum
    {
        public string Value { get; }
        public InfosType InfosType { get; }
        public string Description { get; }
        public Template Template { get; }
        public InfosEnum Parent { get; }

        protected InfosEnum(string name, InfosType type, string desc, Template template, InfosEnum parent)
        {
            Value = name;
            InfosType = type;
            Description = desc;
            Template = template;
            Parent = parent;
        }

        public abstract EnumerationType GetEnumType();
        public abstract string GetRefClassName();
        public abstract MenuType GetMenuType();
    }

    /// <summary>
    /// Flags of a node's modules field; a missing flag leaves the module on.
    /// </summary>
    public class ModulesInfos : InfosEnum
    {
        public ModulesInfos(string name, InfosType type, string desc) : base(name, type, desc, Template.Komura, null)
        {
        }

        public static ModulesInfos simulation = new ModulesInfos("simulation", InfosType.Boolean, "Le parcours peut être simulé");
        public static ModulesInfos qrcode = new ModulesInfos("qrcode", InfosType.Boolean, "Le jeu de données autorise le QR code de l'appli compagnon");

        public override EnumerationType GetEnumType()
        {
            return EnumerationType.Data;
        }

        public override string GetRefClassName()
        {
            return "Modules";
        }

        public override MenuType GetMenuType()
        {
            return MenuType.Other;
        }
    }
}
