/*
 * Renders a 3D view with SharpGL: a fixed cylinder and a plane whose rotation follows the
 * orientation reported for a Mouse. OpenGLInitialized sets lighting, blending and depth testing
 * once. Resized rebuilds the projection and camera, and OpenGLDraw redraws both shapes on each
 * frame. OnOrientationQuaternion writes the latest rotation into the plane's matrix, and the next
 * draw reads it; that array is the only state the two paths share. The plane is drawn only while
 * Mouse.ExposedConnect is true.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using IQLogger.Extensions;
using IQLogger.Hardware;
using IQLogger.UserInterface.Shapes;
using SharpGL;
using SharpGL.SceneGraph;

namespace IQLogger.UserInterface
{
    public partial class MouseDisplay : UserControl
    {
        /// <summary>
        /// Index order matters: OnOrientationQuaternion writes into shapes[1], the Plane, so the
        /// cylinder never rotates.
        /// </summary>
        private readonly List<Shape> shapes = new List<Shape> { new Cylinder(), new Plane() };
        public OpenGL gl { get; private set; }

        public MouseDisplay()
        {
            this.InitializeComponent();
        }

        public void OnOrientationQuaternion(Mouse mouse, Quaternion orientationQuaternion)
        {
            // Without an initial orientation there is nothing to rotate from, so the plane keeps
            // its last matrix.
            if ((mouse == null) || !mouse.InitialOrientationQuaternion.HasValue)
                return;

            double[] transformation = orientationQuaternion.GetTransformation(mouse.InitialOrientationQuaternion.Value);
            // The nine values go row by row into the upper-left 3x3 block of the 4x4 matrix, at
            // indices 0–2, 4–6 and 8–10. Indices 3, 7, 11 and 12–15 keep their identity values, so
            // no translation is added.
            Array.Copy(transformation, 0, shapes[1].Matrix, 0, 3);
            Array.Copy(transformation, 3, shapes[1].Matrix, 4, 3);
            Array.Copy(transformation, 6, shapes[1].Matrix, 8, 3);
        }

        private void OpenGLControl_OpenGLInitialized(object sender, OpenGLEventArgs args)
        {
            if (args?.OpenGL == null)
                return;

            OpenGL gl = args.OpenGL;

            gl.MatrixMode(OpenGL.GL_PROJECTION);
            // Only the ambient material is set here; the diffuse color comes from each shape's
            // gl.Color through GL_COLOR_MATERIAL.
            gl.Material(OpenGL.GL_FRONT, OpenGL.GL_AMBIENT, new float[] { .2f, .2f, .2f, 1f });
            gl.Light(OpenGL.GL_LIGHT0, OpenGL.GL_DIFFUSE, new float[] { 1f, 1f, 1f, 1f });
            gl.LightModel(OpenGL.GL_LIGHT_MODEL_AMBIENT, new float[] { .2f, .2f, .2f, 1f });
            gl.ClearColor(1f, 1f, 1f, 1f);
            gl.Enable(OpenGL.GL_LIGHT0);
            gl.Enable(OpenGL.GL_COLOR_MATERIAL);
            gl.Enable(OpenGL.GL_DEPTH_TEST);
            gl.EnableClientState(OpenGL.GL_VERTEX_ARRAY);
            // Blending by source alpha lets each shape's 0.6-alpha color show the other shape
            // through it.
            gl.Enable(OpenGL.GL_BLEND);
            gl.BlendFunc(OpenGL.GL_SRC_ALPHA, OpenGL.GL_ONE_MINUS_SRC_ALPHA);
            gl.ShadeModel(OpenGL.GL_SMOOTH);
        }

        private void OpenGLControl_Resized(object sender, OpenGLEventArgs args)
        {
            if (args?.OpenGL == null)
                return;

            OpenGL gl = args.OpenGL;

            gl.MatrixMode(OpenGL.GL_PROJECTION);
            gl.LoadIdentity();
            // Perspective and LookAt both go onto the projection matrix. The camera therefore
            // stays at (-6, 6, -6), facing the origin with y up, while each draw brackets its own
            // rotations with push and pop.
            gl.Perspective(60, OpenGlControl.ActualWidth / OpenGlControl.ActualHeight, 0.01, 100.0);
            gl.LookAt(-6, 6, -6, 0, 0, 0, 0, 1, 0);
            // Drawing works on the model-view stack.
            gl.MatrixMode(OpenGL.GL_MODELVIEW);
        }

        private void OpenGLControl_OpenGLDraw(object sender, OpenGLEventArgs args)
        {
            if (args?.OpenGL == null)
                return;

            OpenGL gl = args.OpenGL;
            gl.Clear(OpenGL.GL_COLOR_BUFFER_BIT | OpenGL.GL_DEPTH_BUFFER_BIT);
            // Push and pop keep the two fixed rotations from piling up frame after frame.
            gl.PushMatrix();
            // These turn the shapes' frame by 270 degrees about x, then 90 degrees about z.
            gl.Rotate(270, 1, 0, 0);
            gl.Rotate(90, 0, 0, 1);

            foreach (var shape in shapes)
            {
                // Matching by type name means only a class named exactly Plane is toggled, and the
                // cylinder is always drawn. Visibility is reapplied on every frame, so a change in
                // ExposedConnect shows on the next draw.
                if (!Mouse.ExposedConnect)
                {
                    if (shape.GetType().Name == "Plane")
                        shape.IsHidden = true;
                }
                else if (Mouse.ExposedConnect && shape.GetType().Name == "Plane")
                    shape.IsHidden = false;
                shape.Draw(gl);
            }
            gl.PopMatrix();
        }
    }
}
