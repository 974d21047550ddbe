/*
 * Wraps a WPF color with a name and builds a table of named system colors that are opaque and of
 * middling brightness, from which random colors are drawn. Derived colors come from scaling or
 * adding transparency and carry the source name with a suffix. Equality and hashing compare only
 * the color value, so names play no part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using OxyPlot.Wpf;

using WinColor = System.Windows.Media.Color;
using OxyColor = OxyPlot.OxyColor;

namespace StockAnalysis.Tools
{
	/// <summary>
	/// Summary:
	///     Describes the colors that are recognized in .NET Framework as system-defined
	///     colors.
	/// </summary>
	public class KnownColor
	{
		/// <summary>
		/// Channels are capped at 255 after scaling, so brightening a channel above 204 saturates.
		/// </summary>
		private const double BrighterRatio = 1.25;

		private const double DarkerRatio = .75;

		/// <summary>
		/// Minimum and maximum accepted value of color average
		/// </summary>
		private static readonly int[] RgbBounds = { 100, 140 };

		/// <summary>
		/// Built once from the public static properties of the WPF Colors class, keyed by property
		/// name, keeping only colors that pass IsValid.
		/// </summary>
		private static readonly Dictionary<string, KnownColor> Defined =
			typeof (Colors)
				.GetProperties(BindingFlags.Static | BindingFlags.Public)
				.Select(p => new KnownColor((WinColor)p.GetValue(null), p.Name))
				.Where(c => c.IsValid())
				.ToDictionary(k => k.Name);

		private static readonly Random Rnd = new Random();

		private KnownColor(WinColor color, string name)
		{
			this.Value = color;
			this.Name = name;
		}

		public static IEnumerable<KnownColor> Colors { get { return Defined.Values; } }

		public static IEnumerable<KnownColor> DerivedColors
		{
			get { return Defined.Values.Select(c => c.DarkerColor()); }
		}

		public string Name { get; private set; }

		public WinColor Value { get; private set; }

		public static KnownColor FromResource(string name)
		{
			// Throws if the resource is missing or is not a Color, through the nullable cast or
			// its Value.
			var resource = ((WinColor?)Application.Current.Resources[name]).Value;
			return new KnownColor(resource, name);
		}

		public static KnownColor Get(string name)
		{
			return Defined[name];
		}

		public static KnownColor GetRandom()
		{
			return Defined.ElementAt(Rnd.Next(Defined.Count)).Value;
		}

		public static implicit operator OxyColor(KnownColor color)
		{
			return color.Value.ToOxyColor();
		}

		public static implicit operator WinColor(KnownColor color)
		{
			return color.Value;
		}

		public KnownColor BrighterColor()
		{
			return new KnownColor(
				WinColor.FromRgb(
					(byte)Math.Min(255, this.Value.R * BrighterRatio),
					(byte)Math.Min(255, this.Value.G * BrighterRatio),
					(byte)Math.Min(255, this.Value.B * BrighterRatio)),
				this.Name + " Bright");
		}

		public KnownColor DarkerColor()
		{
			// Channels are scaled and truncated, so 200 becomes 150 and 101 becomes 75.
			return new KnownColor(
				WinColor.FromRgb(
					(byte)(this.Value.R * DarkerRatio),
					(byte)(this.Value.G * DarkerRatio),
					(byte)(this.Value.B * DarkerRatio)),
				this.Name + " Dark");
		}

		public KnownColor TransColor()
		{
			// Alpha 125 makes the color about half transparent while keeping its channels.
			return new KnownColor(
				WinColor.FromArgb(125, this.Value.R, this.Value.G, this.Value.B),
				this.Name + " Trans");
		}

		public override bool Equals(object obj)
		{
			var otherColor = obj as KnownColor;

			return otherColor != null && this.Value.Equals(otherColor.Value);
		}

		public override int GetHashCode()
		{
			return this.Value.GetHashCode();
		}

		public override string ToString()
		{
			return this.Name;
		}

		private bool IsValid()
		{
			// Integer average of the channels: pure red (255, 0, 0) averages 85 and is dropped,
			// while a grey of 128 each is kept.
			var RgbAverage = (this.Value.R + this.Value.G + this.Value.B) / 3;
			return this.Value.A == 255
				&& RgbBounds[0] <= RgbAverage
				&& RgbAverage <= RgbBounds[1];
		}
	}
}
