// Stand-in for the SharpGL renderer, which is not served here: the constants and calls that
// MouseDisplay and Shapes use, each call doing nothing, so the program runs without drawing the
// 3D view of the tool.
namespace SharpGL
{
    public class OpenGL
    {
        public const uint GL_TRIANGLES = 0x0004;
        public const uint GL_SRC_ALPHA = 0x0302;
        public const uint GL_ONE_MINUS_SRC_ALPHA = 0x0303;
        public const uint GL_FRONT = 0x0404;
        public const uint GL_FRONT_AND_BACK = 0x0408;
        public const uint GL_DEPTH_TEST = 0x0B71;
        public const uint GL_LIGHT_MODEL_AMBIENT = 0x0B53;
        public const uint GL_COLOR_MATERIAL = 0x0B57;
        public const uint GL_BLEND = 0x0BE2;
        public const uint GL_AMBIENT = 0x1200;
        public const uint GL_DIFFUSE = 0x1201;
        public const uint GL_MODELVIEW = 0x1700;
        public const uint GL_PROJECTION = 0x1701;
        public const uint GL_SMOOTH = 0x1D01;
        public const uint GL_LIGHT0 = 0x4000;
        public const uint GL_VERTEX_ARRAY = 0x8074;
        public const uint GL_DEPTH_BUFFER_BIT = 0x00000100;
        public const uint GL_COLOR_BUFFER_BIT = 0x00004000;

        /// <summary>
        /// Every call has an empty body here: no matrix, light, blend or buffer state is kept and
        /// DrawArrays draws nothing, whereas SharpGL passes each call on to OpenGL.
        /// </summary>
        public void MatrixMode(uint mode) { }
        public void Material(uint face, uint parameterName, float[] parameters) { }
        public void Light(uint light, uint parameterName, float[] parameters) { }
        public void LightModel(uint parameterName, float[] parameters) { }
        public void ClearColor(float red, float green, float blue, float alpha) { }
        public void Enable(uint capability) { }
        public void BlendFunc(uint sourceFactor, uint destinationFactor) { }
        public void EnableClientState(uint array) { }
        public void ShadeModel(uint mode) { }
        public void LoadIdentity() { }
        public void Perspective(double fovy, double aspect, double zNear, double zFar) { }
        public void LookAt(double eyex, double eyey, double eyez, double centerx, double centery, double centerz, double upx, double upy, double upz) { }
        public void Clear(uint mask) { }
        public void PushMatrix() { }
        public void PopMatrix() { }
        public void Rotate(double angle, double x, double y, double z) { }
        public void Translate(double x, double y, double z) { }
        public void MultMatrix(double[] matrix) { }
        public void ColorMaterial(uint face, uint mode) { }
        public void Color(double[] color) { }
        public void VertexPointer(int size, int stride, double[] pointer) { }
        public void DrawArrays(uint mode, int first, int count) { }
    }
}
