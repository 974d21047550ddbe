/*
 * Holds the indicators created for one data set, tracks the current one by list index, and
 * refreshes them together. Add builds an indicator from a registered name, and Remove keeps the
 * index pointing at the same indicator.
 */
using StockAnalysis.Interfaces;
using StockAnalysis.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace StockAnalysis.Core
{
	public class Indicators : IEnumerable<Indicator>
	{
		public static readonly string[] Registered = DescAttr.FromSubClassesOf<IIndicator>().ToArray();

		private readonly List<Indicator> indicators;

		/// <summary>
		/// -1 means none; the Current setter also lands on -1 for an indicator not in the list,
		/// since IndexOf returns -1.
		/// </summary>
		private int current = -1;

		public Indicators(IDataSet dataSet)
		{
			this.indicators = new List<Indicator>();
			this.DataSet = dataSet;
		}

		public IDataSet DataSet { get; private set; }

		public Indicator Current
		{
			get { return this.HasCurrent ? this.indicators[this.current] : null; }
			set { this.current = this.indicators.IndexOf(value); }
		}

		public bool HasCurrent { get { return this.current > -1; } }

		public Indicator this[int index]
		{
			get { return this.indicators[index]; }
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public IEnumerator<Indicator> GetEnumerator()
		{
			return this.indicators.GetEnumerator();
		}

		public Indicator Add(string name)
		{
			this.indicators.Add(LoadIndicator(name, this.DataSet));
			return this.indicators.Last();
		}

		public void Remove(Indicator indicator)
		{
			var i = this.indicators.IndexOf(indicator);
			// Example: with current 2, removing index 0 moves current to 1, and removing the
			// current one clears it. The indicator must be present, as RemoveAt(-1) throws.
			if (i == this.current) this.current = -1;
			else if (i >= 0 && i < this.current) this.current--;

			this.indicators.RemoveAt(i);
		}

		public IEnumerable<Stats> GetStats()
		{
			return this.indicators.Select(i => i.Stats);
		}

		public async Task Update(Func<Action, Task> async)
		{
			// All indicators update in list order within the one action handed to the supplied
			// function, which decides where and when it runs.
			await async(() => this.indicators.ForEach(i => i.Update()));
		}

		private static Indicator LoadIndicator(string name, IDataSet dataSet)
		{
			var type = DescAttr.FindSubClassOf<IIndicator>(name);
			// The found type needs a public constructor that takes the data set, as each indicator
			// here has.
			return (Indicator)Activator.CreateInstance(type, dataSet);
		}
	}
}
