using System.Windows.Media;

namespace IQLogger.Utilities
{
    /// <summary>
    /// Colour codes for structures and the pens drawn with them. The static palette holds only
    /// text, so code that needs a colour code alone never loads a WPF type.
    /// </summary>
    public static class ColorPens
    {
        private static readonly string[] ColorCodes =
        {
            "#1D1D1D", "#E6194B", "#3CB44B", "#4363D8", "#F58231", "#911EB4", "#42D4F4", "#F032E6",
            "#BFEF45", "#469990", "#9A6324", "#800000", "#808000", "#000075", "#A9A9A9", "#FFE119"
        };

        /// <summary>
        /// Any index maps into the palette, wrapping past its end.
        /// </summary>
        public static string GetColorCode(int index)
        {
            return ColorCodes[((index % ColorCodes.Length) + ColorCodes.Length) % ColorCodes.Length];
        }

        public static Pen CreatePen(string colorCode, double thickness)
        {
            var pen = new Pen((Brush)new BrushConverter().ConvertFromString(colorCode), thickness);
            pen.Freeze();
            return pen;
        }

        public static Pen GetPen(string colorCode)
        {
            return CreatePen(colorCode, 1.0);
        }
    }
}
