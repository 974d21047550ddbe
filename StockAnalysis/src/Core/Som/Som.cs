using AForge.Neuro;
using AForge.Neuro.Learning;
using System;
using System.Collections.Generic;
using System.Linq;

namespace StockAnalysis.Core.Som
{
    public class Som<T>
    {
        private readonly Func<T, double[]> mapInput;

        public Som(Func<T, double[]> mapInput)
        {
            this.mapInput = mapInput;
        }

        public DistanceNetwork Network { get; private set; }
        public double Epsilon { get; private set; }
        public T[] Inputs { get; private set; }

        public void Compute(T[] inputs, int dimensionSize, int networkSize, double epsilon, double learningRadius, double learningRate)
        {
            // The map has networkSize squared neurons, each taking dimensionSize inputs.
            Network = new DistanceNetwork(dimensionSize, networkSize * networkSize);
            Inputs = inputs;
            var som = new SOMLearning(Network)
            {
                LearningRadius = learningRadius,
                LearningRate = learningRate
            };
            // Each pass adds up the SOMLearning errors over all inputs. Passes repeat while that
            // sum stays below epsilon. The sum starts at 0 on every call, so a new network is
            // always trained; an empty input array skips training.
            Epsilon = 0;
            while (Epsilon < epsilon && Inputs.Length > 0)
            {
                Epsilon = 0;
                foreach (var input in Inputs)
                {
                    Epsilon += som.Run(mapInput(input));
                }
            }
        }

        /// <summary>
        /// Returns the index of the neuron closest to the mapped input.
        /// </summary>
        public int GetWinner(T input)
        {
            Network.Compute(mapInput(input));
            return Network.GetWinner();
        }

        /// <summary>
        /// Groups the training inputs by winning neuron. Neurons that win no input do not appear.
        /// </summary>
        public IEnumerable<TOut> GetWinners<TOut>(Func<int, IEnumerable<T>, TOut> predicate)
        {
            return Inputs.Select(i => Tuple.Create(GetWinner(i), i))
                .GroupBy(t => t.Item1)
                .Select(g => predicate(g.Key, g.Select(d => d.Item2)));
        }
    }
}
