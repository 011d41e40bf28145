/*
 * Builds sample diagram data: nodes at random integer positions inside given bounds, and
 * connectors that chain a list of nodes in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EarthSeasonsSelector.DiagramDiagram
{
    public class DiagramNodesDataSource
    {
        public int NodeNum = 0;
        public int NumN = 0;
        public int Numofpoints = 6;
        public Random Random = new Random();

        public DiagramNode GetRandomNode(int xmin, int xmax, int ymin, int ymax, double xstep,double xstepvalue, double ystep, double ystepvalue)
        {
            // Random.Next excludes its upper bound, so xmin 0 and xmax 10 give 0 to 9; equal
            // bounds give xmin, and xmin above xmax throws ArgumentOutOfRangeException.
            var x1 = Random.Next(xmin, xmax);
            var y1 = Random.Next(ymin, ymax);

            // NodeNum is read but not advanced here, so nodes share one Name unless the caller
            // changes NodeNum between calls.
            return new DiagramNode
            {
                XStepNode = xstep,
                XStepValueNode = xstepvalue,
                YStepNode = ystep,
                YStepValueNode = ystepvalue,
                CanvasLeft = 30.0,
                CanvasBottom = 10.0,
                Name = "Node" + NodeNum,
                X = x1,
                Y = y1,
                IsNew = false,
                IsDragging = false,
                IsSelected = false,
                IsEnabled = true
            };
        }

        public IEnumerable<DiagramNode> GetRandomNodes(int xmin, int xmax, int ymin, int ymax, double xstep, double xstepvalue, double ystep, double ystepvalue)
        {
            // Range(5, Numofpoints) only sets the count, 6 by default, and its values go unused;
            // the sequence is lazy, so each enumeration builds new random nodes.
            return Enumerable.Range(5, Numofpoints).Select(x => GetRandomNode(xmin, xmax, ymin, ymax,  xstep,  xstepvalue, ystep, ystepvalue));
        }

        public DiagramConnector GetRandomConnector(IEnumerable<DiagramNode> nodes)
        {
            return new DiagramConnector();
        }

        public IEnumerable<DiagramConnector> GetRandomConnectors(List<DiagramNode> nodes)
        {
            List<DiagramConnector> row = new List<DiagramConnector>();

            // n nodes give n-1 connectors, linking nodes[i] to nodes[i+1]; fewer than two nodes
            // give an empty list, and the random name suffixes can repeat.
            for (var i = 0; i < nodes.Count() - 1; i++)
            {
                row.Add(new DiagramConnector
                {
                    Start = nodes[i],
                    End = nodes[i + 1],
                    Name = "Connector" + Random.Next(1,100),
                    NumC = i+1,
                    IsEnabled = true
                });             
            }
            return row;
        }
    }
}
