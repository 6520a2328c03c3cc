/*
 * Holds one extraction's criteria value and minimal and maximal distances, plus a PointFilterCache
 * that each instance creates in its constructor and releases on disposal.
 */
using Splat;

using Wellemex.Wrappers.Formats;

namespace Wellemex.App.Editor.Contracts
{
    public class ExtractionParameters : System.IDisposable
    {
        private bool disposedValue;

        public int Criteria { get; private set; }

        public double MinimalDistance { get; private set; }

        public double MaximalDistance { get; private set; }

        public PointFilterCache FilteredPoints { get; private set; }

        public ExtractionParameters(int criteria, double minimalDist, double maximalDist)
        {
            Criteria = criteria;
            MinimalDistance = minimalDist;
            MaximalDistance = maximalDist;


            FilteredPoints = new PointFilterCache();

        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes later calls no-ops, so the cache is released only once; the disposing
            // argument is not checked, so the finalizer path also disposes it.
            if (!this.disposedValue)
            {
                FilteredPoints.Dispose();
                // After disposal FilteredPoints reads null, so callers must not use it.
                FilteredPoints = null;

                this.disposedValue = true;
            }
        }

        //
        // Summary:
        //     Finalizes an instance of the Wellemex.App.Editor.Contracts.ExtractionParameters
        //     class.
        ~ExtractionParameters()
        {
            this.Dispose(false);
        }

        //
        // Summary:
        //     Releases all resources used by this Wellemex.App.Editor.Contracts.ExtractionParameters.
        public void Dispose()
        {
            this.Dispose(true);
            // Prevents the finalizer from running Dispose(false) after an explicit dispose.
            System.GC.SuppressFinalize(this);
        }
    }
}
