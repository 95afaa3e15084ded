// Stand-in for the SharpGL renderer, which is not served here: a WPF element that draws nothing
// but raises OpenGLInitialized once loaded, Resized when its size changes and OpenGLDraw on each
// render, so the handlers of its host run.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SharpGL.SceneGraph;

namespace SharpGL.WPF
{
    public class OpenGLControl : UserControl
    {
        private readonly OpenGL gl = new OpenGL();
        private bool initialized;

        public event OpenGLEventHandler OpenGLInitialized;
        public event OpenGLEventHandler Resized;
        public event OpenGLEventHandler OpenGLDraw;

        public OpenGLControl()
        {
            Loaded += (sender, e) =>
            {
                if (!initialized)
                {
                    initialized = true;
                    OpenGLInitialized?.Invoke(this, new OpenGLEventArgs(gl));
                }
                CompositionTarget.Rendering += OnRendering;
            };
            Unloaded += (sender, e) => CompositionTarget.Rendering -= OnRendering;
            SizeChanged += (sender, e) => Resized?.Invoke(this, new OpenGLEventArgs(gl));
        }

        private void OnRendering(object sender, EventArgs e)
        {
            OpenGLDraw?.Invoke(this, new OpenGLEventArgs(gl));
        }
    }
}
