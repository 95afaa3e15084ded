/*
 * Base for drawable shapes: a flat list of x, y, z vertices plus a color, offset, rotation and 4x4
 * matrix that Draw applies. Vertex arrays must already be enabled on the context, as MouseDisplay
 * does at initialization.
 */
using System.Collections.Generic;
using SharpGL;

namespace IQLogger.UserInterface.Shapes
{
    public class Shape
    {
        public Shape()
        {
            DrawMode = OpenGL.GL_TRIANGLES;
            IsHidden = false;
            Vertices = new List<double>();
            Color = new double[] { 1, 0.5, 1, 0.3 };
            Offset = new double[3];
            // The angle is zero here, so shapes that never set Rotate are not turned.
            Rotate = new double[4];
            // Column-major for MultMatrix, starting as identity.
            Matrix = new double[] { 1, 0, 0, 0,
                                        0, 1, 0, 0,
                                        0, 0, 1, 0,
                                        0, 0, 0, 1 };
        }

        public uint DrawMode { get; set; }

        public bool IsHidden { get; set; }

        public List<double> Vertices { get; set; }

        public double[] Color { get; set; }

        public double[] Offset { get; set; }

        public double[] Rotate { get; set; }

        public double[] Matrix { get; set; }

        public void Draw(OpenGL gl)
        {
            if (IsHidden)
                return;
            
            gl.PushMatrix();
            gl.ColorMaterial(OpenGL.GL_FRONT_AND_BACK, OpenGL.GL_DIFFUSE);
            gl.Color(Color);
            // Takes a fresh array from the list on each call, so vertex changes show on the next
            // draw.
            gl.VertexPointer(3, 0, Vertices.ToArray());
            // The matrices compose so that Matrix acts on the vertices first, then Rotate, then
            // Offset.
            gl.Translate(Offset[0], Offset[1], Offset[2]);
            gl.Rotate(Rotate[0], Rotate[1], Rotate[2], Rotate[3]);
            gl.MultMatrix(Matrix);
            // Count / 3 gives the number of vertices, since each vertex is three doubles.
            gl.DrawArrays(DrawMode, 0, Vertices.Count / 3);
            gl.PopMatrix();
        }
    }
}
