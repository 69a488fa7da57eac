// Stand-in for the "Graph and Chart" asset (ChartAndGraph): a graph that holds its points per category.
// Nothing is drawn; GraphData.Points(category) (stand-in only) lets a test read the points.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartAndGraph
{
    public class GraphChart : MonoBehaviour
    {
        private GraphData dataSource = new GraphData();

        public GraphData DataSource
        {
            get { return dataSource; }
        }
    }

    public class GraphData
    {
        private readonly Dictionary<string, List<KeyValuePair<DateTime, double>>> categories = new Dictionary<string, List<KeyValuePair<DateTime, double>>>();

        // A real chart holds back its redraw between these two; nothing is drawn here.
        public void StartBatch()
        {
        }

        public void EndBatch()
        {
        }

        public void ClearCategory(string category)
        {
            Points(category).Clear();
        }

        public void AddPointToCategory(string category, DateTime x, double y, double pointSize = -1)
        {
            Points(category).Add(new KeyValuePair<DateTime, double>(x, y));
        }

        // Stand-in only: the points of a category, in the order they were added.
        public List<KeyValuePair<DateTime, double>> Points(string category)
        {
            List<KeyValuePair<DateTime, double>> points;
            if (!categories.TryGetValue(category, out points))
            {
                points = new List<KeyValuePair<DateTime, double>>();
                categories[category] = points;
            }
            return points;
        }
    }
}
