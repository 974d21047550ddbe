/*
 * Holds the parameters of the clustering run: network size, learning rate and radius, window size,
 * lambda and a limit, plus two colours. Each numeric setter re-raises CanResultOk so
 * Caliburn.Micro re-checks the OK action. Colour changes do not.
 */
using Caliburn.Micro;
using StockAnalysis.Tools;

namespace StockAnalysis.ViewModels.Dialogs
{
    /// <summary>
    /// Settings dialog for neural clustering.
    /// </summary>
    public sealed class ClusteringViewModel : Screen
    {
        /// <summary>
        /// The radius is a double that is compared against the integer network size.
        /// </summary>
        int networkSize;
        double learningRadius;
        double learningRate;
        int windowSize;
        double lambda;
        double limit;
        KnownColor clusteringColor;
        KnownColor limitColor;

        /// <summary>
        /// LearningRadius is bounded by this value, so lowering it can disable OK even though the
        /// radius was not touched.
        /// </summary>
        public int NetworkSize
        {
            get { return this.networkSize; }
            set
            {
                this.networkSize = value;
                this.NotifyOfPropertyChange(() => this.NetworkSize);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        public double LearningRate
        {
            get { return this.learningRate; }
            set
            {
                this.learningRate = value;
                this.NotifyOfPropertyChange(() => this.LearningRate);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        public double LearningRadius
        {
            get { return this.learningRadius; }
            set
            {
                this.learningRadius = value;
                this.NotifyOfPropertyChange(() => this.LearningRadius);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        public int WindowSize
        {
            get { return this.windowSize; }
            set
            {
                this.windowSize = value;
                this.NotifyOfPropertyChange(() => this.WindowSize);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        public double Lambda
        {
            get { return this.lambda; }
            set
            {
                this.lambda = value;
                this.NotifyOfPropertyChange(() => this.Lambda);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        public double Limit
        {
            get { return this.limit; }
            set
            {
                this.limit = value;
                this.NotifyOfPropertyChange(() => this.Limit);
                this.NotifyOfPropertyChange(() => this.CanResultOk);
            }
        }

        public KnownColor ClusteringColor
        {
            get { return this.clusteringColor; }
            set
            {
                this.clusteringColor = value;
                this.NotifyOfPropertyChange(() => this.ClusteringColor);
            }
        }

        public KnownColor LimitColor
        {
            get { return this.limitColor; }
            set
            {
                this.limitColor = value;
                this.NotifyOfPropertyChange(() => this.LimitColor);
            }
        }

        /// <summary>
        /// Enforced ranges are networkSize 2..128, learningRate in (0, 1], learningRadius from 1 up
        /// to networkSize, windowSize 2..299, lambda in (0, π] and limit in (0, 1]. Example:
        /// network 16 with radius 20 fails, while radius 8 passes. windowSize 300 fails because
        /// that bound is strict.
        /// </summary>
        public bool CanResultOk
        {
            get { return this.networkSize > 1 && this.networkSize <= 128 && this.learningRate > 0d && this.learningRate <= 1d && this.learningRadius >= 1d && this.learningRadius <= this.networkSize && this.windowSize > 1 && this.windowSize < 300 && this.lambda > 0d && this.lambda <= System.Math.PI && this.limit > 0d && this.limit <= 1d; }
        }

        /// <summary>
        /// Closes with a true dialog result; ResultCancel closes with false.
        /// </summary>
        public void ResultOk()
        {
            this.TryClose(true);
        }

        public void ResultCancel()
        {
            this.TryClose(false);
        }
    }
}
