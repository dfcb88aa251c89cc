// Stand-in for Plugin.Iconize and its FontAwesome modules (not served here): an IconLabel is a
// Label whose Text is the icon's name; Iconize.With records the icon modules.
using System.Collections.Generic;
using Xamarin.Forms;

namespace Plugin.Iconize
{
    public class IconLabel : Label
    {
    }

    public interface IIconModule
    {
        string FontFamily { get; }
    }

    public class IconModule : IIconModule
    {
        protected IconModule(string fontFamily)
        {
            FontFamily = fontFamily;
        }

        public string FontFamily { get; }
    }

    public static class Iconize
    {
        public static IList<IIconModule> Modules { get; } = new List<IIconModule>();

        public static IconModules With(IIconModule module) => new IconModules().With(module);
    }

    /// <summary>Lets the modules be chained: Iconize.With(a).With(b).</summary>
    public class IconModules
    {
        public IconModules With(IIconModule module)
        {
            Iconize.Modules.Add(module);
            return this;
        }
    }
}

namespace Plugin.Iconize.Fonts
{
    public class FontAwesomeRegularModule : IconModule
    {
        public FontAwesomeRegularModule() : base("FontAwesome5Free-Regular") { }
    }

    public class FontAwesomeBrandsModule : IconModule
    {
        public FontAwesomeBrandsModule() : base("FontAwesome5Brands-Regular") { }
    }

    public class FontAwesomeSolidModule : IconModule
    {
        public FontAwesomeSolidModule() : base("FontAwesome5Free-Solid") { }
    }
}
