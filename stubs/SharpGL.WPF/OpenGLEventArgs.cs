// Stand-in for the SharpGL renderer, which is not served here: the event arguments that hand
// the (do-nothing) OpenGL object to the handlers in MouseDisplay.
using System;

namespace SharpGL.SceneGraph
{
    public class OpenGLEventArgs : EventArgs
    {
        public OpenGLEventArgs(OpenGL gl)
        {
            OpenGL = gl;
        }

        public OpenGL OpenGL { get; }
    }

    public delegate void OpenGLEventHandler(object sender, OpenGLEventArgs args);
}
