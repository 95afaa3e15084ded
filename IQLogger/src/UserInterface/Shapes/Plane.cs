/*
 * Builds a 6 by 4 rectangle in z = 0 from two triangles, offset 2 up, with a translucent red
 * color.
 */
namespace IQLogger.UserInterface.Shapes
{
    public class Plane : Shape
    {
        public Plane()
        {
            Color = new double[] { 0.87f, 0.04f, 0.18f, 0.6 };
            Offset = new double[] { 0, 2.0, 0 };

            Vertices.AddRange(
                                new double[] { 
                                                -3.0, -2.0, 0.0,
                                                 3.0, -2.0, 0.0,
                                                -3.0,  2.0, 0.0,

                                                 3.0, -2.0, 0.0,
                                                -3.0,  2.0, 0.0,
                                                 3.0,  2.0, 0.0
                                            }
                             );
            // Appends a thin cylinder of radius 0.1 from 0 to 5 along y, drawn in the same color
            // and transform. Only its vertices are used, so its own color, offset and rotation
            // have no effect.
            Vertices.AddRange(new Cylinder(30, 0.1, 0.0, 5.0, new int[] { 1, 0, 2 }).Vertices);
        }
    }
}
