using Xamarin.Forms;

namespace ObbeNex.Base
{
    /// <summary>Fluent setters for labels built in code: each sets one property and returns the label.</summary>
    public static class CLabelMarkupExtensions
    {
        public static TLabel Decorations<TLabel>(this TLabel Label, TextDecorations Decorations) where TLabel : Label
        {
            Label.TextDecorations = Decorations;
            return Label;
        }

        public static TLabel TextColor<TLabel>(this TLabel Label, Color Color) where TLabel : Label
        {
            Label.TextColor = Color;
            return Label;
        }
    }
}
