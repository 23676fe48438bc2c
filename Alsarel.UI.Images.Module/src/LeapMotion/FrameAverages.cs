using System;
using System.Collections.Generic;
using System.Linq;

namespace Alsarel.UI.Images.Module.LeapMotion
{
    /// <summary>
    /// Tracks recent integer widths and averages only those near the most frequent value, damping
    /// outliers.
    /// </summary>
    public class FrameAverages
    {

        private FrameQueue<Measurement> _measurements;
        private int _tolerance;

        public FrameAverages(int limit, int tolerance)
        {
            _measurements = new FrameQueue<Measurement>(limit);
            _tolerance = tolerance;
        }

        /// <summary>
        /// Adds 1 value to the measurements queue
        /// </summary>
        /// <param name="number">value to add</param>
        public void Add(int number)
        {
            var measurement = new Measurement { Width = number };

            _measurements.Enqueue(measurement);
        }

        /// <summary>
        /// Adds an array of values to the measurements queue
        /// </summary>
        /// <param name="widths">Array of values to add</param>
        public void Add(int[] widths)
        {
            // The Select is lazy; the Measurement objects are only created as the foreach enqueues
            // them.
            var numbers = widths.Select(width =>
                                                       new Measurement
                                                           {
                                                               Width = width
                                                           });
            foreach (var number in numbers)
            {
                _measurements.Enqueue(number);
            }
        }
        
        /// <summary>
        /// Sets each measurement's delta from the most frequent width in the queue
        /// </summary>
        public void Recalculate()
        {
            // group the measurements by width
            var groupedMeasurements =
                _measurements.GroupBy(m => m.Width)
                             // order by count, required to get the most "popular" measurements
                             .OrderByDescending(g => g.Count());

            // get the most popular measurement
            var firstGrouping = groupedMeasurements.First();
            int frequentNumber = firstGrouping.Key;

            // set everyone's delta from this measurement using the first "most popular one"
            foreach (var measurement in _measurements)
            {
                measurement.Delta = measurement.Width - frequentNumber;
            }
        }

        /// <summary>
        /// Gets all the measurements whose delta lies within the tolerance
        /// </summary>
        public IEnumerable<Measurement> GetValuesWithinModalRange()
        {
            // The comparison is strict: with tolerance 3, deltas of -2 through 2 count and 3 does
            // not.
            return _measurements.Where(m => Math.Abs(m.Delta) < _tolerance);
        }

        /// <summary>
        /// Rounds the average to whole numbers
        /// </summary>
        /// <returns>Average value of current potential values within average range</returns>
        public double AverageWithinRange()
        {
            IEnumerable<Measurement> averageValues = GetValuesWithinModalRange();
            double average = averageValues.Average(m => m.Width);
            // round to the nearest whole number, midpoints away from zero
            double roundedValue = Math.Round(average, 0, MidpointRounding.AwayFromZero);
            return roundedValue;
        }

        /// <summary>
        /// number of items in the queue
        /// </summary>
        public int Count()
        {
            return _measurements.Count;
        }
    }

    /// <summary>
    /// Enhanced measurements class to take advantage of a custom queue
    /// </summary>
    public class Measurement
    {
        /// <summary>
        /// width captured from the leap motion device
        /// </summary>
        public int Width { get; set; }
        /// <summary>
        /// delta - Set after recalculating from most popular value
        /// Delta is the difference between that (width) and that averages number (most popular number)
        /// value in the set
        /// </summary>
        public int Delta { get; set; }
    }

    /// <summary>
    /// Custom queue to avoid having to dequeue when limit is reached
    /// </summary>
    /// <typeparam name="T">Type of object</typeparam>
    public class FrameQueue<T> : Queue<T>
    {
        private readonly int _limit = -1;
        public FrameQueue(int limit) : base(limit)
        {
            _limit = limit;
        }

        /// <summary>
        /// Enqueue object and dequeue front most if necessary.
        /// </summary>
        /// <param name="item">item to add</param>
        public new void Enqueue(T item)
        {
            // Drops the oldest item first so the count never goes above the limit.
            if (Count >= _limit)
            {
                Dequeue();
            }
            base.Enqueue(item);
        }
    }
}
