/*
 * Builds a triangle list for the open side of a cylinder that runs along one axis between the end
 * positions h and hs. The default cylinder has radius 0.9, runs from -8 to 3 in 30 segments, and
 * gets a translucent blue color, a 2-unit offset and a 225-degree turn about y for Shape.Draw.
 */
using System;
using System.Collections.Generic;

namespace IQLogger.UserInterface.Shapes
{
    public class Cylinder : Shape
    {
        public Cylinder() : this(30, 0.9, 3.0, -8.0, new int[] { 1, 0, 2 })
        {
        }

        public Cylinder(int nn, double r, double h, double hs, int[] o)
        {
            Color = new double[] { 0.0, 0.32f, 0.57f, 0.6 };
            Offset = new double[] { 0, 2.0, 0 };
            Rotate = new double[] { 225, 0, 1.0, 0 };

            Vertices.AddRange(GenerateVertices(nn, r, h, hs, o));
        }

        private IEnumerable<double> GenerateVertices(int nn, double r, double h, double hs, int[] o)
        {
            var v = new List<double>();
            // This is the angle step per segment; with nn 30 it is 12 degrees.
            var t = 2 * Math.PI / nn;

            var y0 = r * Math.Cos(0);
            var z0 = r * Math.Sin(0);

            // Each pass adds two triangles, 18 doubles, spanning the angles t0 to t1. The loop
            // runs nn + 1 times, so the default gives 31 passes and 558 doubles.
            for (var i = 0; i <= nn; i++)
            {
                var t1 = (i + 1) * t;

                var y1 = r * Math.Cos(t1);
                var z1 = r * Math.Sin(t1);

                var p1 = new double[] { h, y1, z1 };
                var ps = new double[] { hs, y0, z0 };


                var pn1 = new double[3];
                var pns = new double[3];

                // With o {1, 0, 2}, the indexed reads above and these indexed writes both put the
                // axial value second, so the cylinder's axis runs along y.
                pn1[o[0]] = h;
                pn1[o[1]] = y0;
                pn1[o[2]] = z0;

                pns[o[0]] = hs;
                pns[o[1]] = y1;
                pns[o[2]] = z1;

                v.AddRange(new[] { p1[o[0]], p1[o[1]], p1[o[2]] });
                v.AddRange(new[] { ps[o[0]], ps[o[1]], ps[o[2]] });
                v.AddRange(pns);

                v.AddRange(new[] { ps[o[0]], ps[o[1]], ps[o[2]] });
                v.AddRange(new[] { p1[o[0]], p1[o[1]], p1[o[2]] });
                v.AddRange(pn1);

                // The end angle carries forward as the next segment's start.
                y0 = y1;
                z0 = z1;
            }

            return v;
        }
    }
}
