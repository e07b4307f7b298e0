// Stand-in for DevComponents DotNetBar: the style enums, ElementStyle and StyleManager that 027 sets.
// They only hold their values; the plain WinForms controls keep their own look.
using System.ComponentModel;

namespace DevComponents.DotNetBar
{
    public enum eStyle { Office2010Blue }
    public enum eCornerType { Square }
    public enum eStyleTextAlignment { Near, Center, Far }
    public enum eButtonColor { OrangeWithBackground }
    public enum eDotNetBarStyle { StyleManagerControlled }
    public enum eCheckBoxStyle { CheckBox, RadioButton }
    public enum eTabStripAlignment { Top, Left }

    public class ElementStyle
    {
        public string Class { get; set; }
        public eCornerType CornerType { get; set; }
        public eStyleTextAlignment TextAlignment { get; set; }
    }

    public class StyleManager : Component
    {
        public StyleManager(IContainer container) { container.Add(this); }
        public eStyle ManagerStyle { get; set; }
    }
}

namespace DevComponents.DotNetBar.Metro
{
    // SetupForm imports this namespace and uses nothing from it.
    internal static class NamespaceHolder { }
}
