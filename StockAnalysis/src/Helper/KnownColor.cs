/*
 * Pairs a color with its name. Equality and hashing use only the name, so two values with the same
 * color but different names are unequal. Converts implicitly to OxyColor for plotting.
 */
namespace StockAnalysis.Helper
{
    using OxyPlot;
    using OxyPlot.Wpf;

    using System.Windows.Media;

    public struct KnownColor
    {
        public Color Color { get; private set; }
        public string Name { get; private set; }

        public KnownColor(Color color, string name) : this()
        {
            Color = color;
            Name = name;
        }

        public int GetValue()
        {
            // Sums the red, green and blue channels as a rough brightness, from 0 for black to 765
            // for white. Alpha is ignored.
            return Color.R + Color.G + Color.B;
        }

        public bool IsDefined
        {
            // A default-constructed struct has no name, so this tells whether a real color has
            // been assigned.
            get { return !string.IsNullOrEmpty(Name); }
        }

        public static implicit operator OxyColor(KnownColor color)
        {
            return color.Color.ToOxyColor();
        }

        public static bool operator ==(KnownColor c1, KnownColor c2)
        {
            return c1.Name == c2.Name;
        }

        public static bool operator !=(KnownColor c1, KnownColor c2)
        {
            return c1.Name != c2.Name;
        }

        public override bool Equals(object o)
        {
            try
            {
                // An argument that is not a KnownColor, including null, ends in the catch and
                // compares unequal.
                return Name == ((KnownColor)o).Name;
            }
            catch
            {
                return false;
            }
        }

        public override int GetHashCode()
        {
            return Name.GetHashCode();
        }

        public override string ToString()
        {
            return Name;
        }

    }
}
