// Stand-in for AForge.Neuro's DistanceNetwork, written from the program's calls (Core/Som/Som.cs):
// a layer of neurons on a square grid whose output is the distance between the input and each
// neuron's weights; the winner is the nearest neuron.
using System;

namespace AForge.Neuro
{
    public class DistanceNetwork
    {
        private static readonly Random Rnd = new Random();

        public DistanceNetwork(int inputsCount, int neuronsCount)
        {
            GridWidth = Math.Max(1, (int)Math.Sqrt(neuronsCount));
            Weights = new double[neuronsCount][];
            Output = new double[neuronsCount];
            for (int n = 0; n < neuronsCount; n++)
            {
                Weights[n] = new double[inputsCount];
                for (int i = 0; i < inputsCount; i++)
                {
                    Weights[n][i] = Rnd.NextDouble();
                }
            }
        }

        /// <summary>Neurons per grid row; neuron n sits at column n % GridWidth, row n / GridWidth.</summary>
        internal int GridWidth { get; private set; }

        internal double[][] Weights { get; private set; }

        internal double[] Output { get; private set; }

        /// <summary>
        /// Sets each neuron's output to the summed absolute difference between input and weights.
        /// </summary>
        public double[] Compute(double[] input)
        {
            for (int n = 0; n < Weights.Length; n++)
            {
                double distance = 0;
                for (int i = 0; i < input.Length; i++)
                {
                    distance += Math.Abs(Weights[n][i] - input[i]);
                }
                Output[n] = distance;
            }
            return Output;
        }

        /// <summary>
        /// Index of the neuron with the smallest output of the last Compute (the first on a tie).
        /// </summary>
        public int GetWinner()
        {
            int winner = 0;
            for (int n = 1; n < Output.Length; n++)
            {
                if (Output[n] < Output[winner]) winner = n;
            }
            return winner;
        }
    }
}
