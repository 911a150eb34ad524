/*
 * Holds the settings for one plot: an int prefix, a list of pens, an axis flag, a configured Y
 * range and a list of int samples. updateCurrentY widens the configured range to cover the samples
 * and caches the result behind minY and maxY. It must be called again after values changes,
 * because the properties only return the cached fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace DevelopCommBrake
{
    public class Graph
    {
        public int prefix;
        public List<Pen> penList;

        int m_minY;
        int m_maxY;

        public bool showAxis;

        int current_MinY;
        public int minY { get { return current_MinY; } }
        int current_MaxY;
        public int maxY { get { return current_MaxY; } }

        public List<int> values = new List<int>();

        public Graph(int prefix, int minY, int maxY, bool showAxis, List<Pen> penList)
        {
            this.prefix = prefix;
            m_minY = minY;
            m_maxY = maxY;
            this.showAxis = showAxis;
            this.penList = penList;
            updateCurrentY();
        }

        /// <summary>
        /// Each bound is taken from the configured limit alone when values is empty, otherwise it
        /// is widened. For example, a range of 0..100 with values {-5, 50} gives minY -5 and maxY
        /// 100.
        /// </summary>
        public void updateCurrentY()
        {
            if (values.Count > 0)
                current_MinY = Math.Min(m_minY, values.Min());
            else
                current_MinY = m_minY;

            if (values.Count > 0)
                current_MaxY = Math.Max(m_maxY, values.Max());
            else
                current_MaxY = m_maxY;
        }
    }
}
