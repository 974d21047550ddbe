// Stand-in for AForge.Neuro.Learning's SOMLearning, written from the program's calls
// (Core/Som/Som.cs): one Kohonen training step per input on a DistanceNetwork.
using System;

namespace AForge.Neuro.Learning
{
    public class SOMLearning
    {
        private readonly DistanceNetwork network;

        public SOMLearning(DistanceNetwork network)
        {
            this.network = network;
        }

        public double LearningRate { get; set; } = 0.1;

        /// <summary>
        /// Width of the Gaussian neighbourhood in grid cells; 0 moves the winner only.
        /// </summary>
        public double LearningRadius { get; set; } = 7;

        /// <summary>
        /// Moves the winner and its grid neighbours towards the input and returns the learning
        /// error, the summed absolute change of all weights.
        /// </summary>
        public double Run(double[] input)
        {
            network.Compute(input);
            int winner = network.GetWinner();
            int width = network.GridWidth;
            double twoSquaredRadius = 2 * LearningRadius * LearningRadius;
            double error = 0;

            for (int n = 0; n < network.Weights.Length; n++)
            {
                double factor;
                if (n == winner)
                {
                    factor = 1;
                }
                else if (twoSquaredRadius == 0)
                {
                    continue;
                }
                else
                {
                    int dx = n % width - winner % width;
                    int dy = n / width - winner / width;
                    factor = Math.Exp(-(dx * dx + dy * dy) / twoSquaredRadius);
                }

                var weights = network.Weights[n];
                for (int i = 0; i < weights.Length; i++)
                {
                    double change = LearningRate * factor * (input[i] - weights[i]);
                    weights[i] += change;
                    error += Math.Abs(change);
                }
            }
            return error;
        }
    }
}
