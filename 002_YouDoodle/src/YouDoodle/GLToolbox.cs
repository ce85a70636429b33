/*
 * Thin wrappers over GLES20 that compile shaders, link them into a program, log GL errors and set
 * texture parameters. They must run on a thread with a current GL ES 2 context. Failures are
 * written to Logger and reported as handle 0 rather than thrown, so callers check for 0.
 */
using Android.Opengl;

using DigitalRubyShared;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// OpenGL ES 2 helpers for textures and shaders
    /// </summary>
    public static class GLToolbox
    {
        /// <summary>
        /// Returns the shader handle, or 0 if creation or compilation fails; the compile log is
        /// written before the failed shader is deleted.
        /// </summary>
        public static int LoadShader(int shaderType, string source)
        {
            int shader = GLES20.GlCreateShader(shaderType);
            if (shader != 0)
            {
                GLES20.GlShaderSource(shader, source);
                GLES20.GlCompileShader(shader);
                int[] compiled = new int[1];
                GLES20.GlGetShaderiv(shader, GLES20.GlCompileStatus, compiled, 0);
                if (compiled[0] == 0)
                {
                    Logger.WriteLine("Could not compile shader {0}: {1}", shaderType, GLES20.GlGetShaderInfoLog(shader));
                    GLES20.GlDeleteShader(shader);
                    shader = 0;
                }
            }
            return shader;
        }

        /// <summary>
        /// Returns a linked program or 0 on failure; TextureRenderer.RenderTexture treats 0 as
        /// nothing to draw.
        /// </summary>
        public static int CreateProgram(string vertexSource, string fragmentSource)
        {
            int vertexShader = LoadShader(GLES20.GlVertexShader, vertexSource);
            int pixelShader = LoadShader(GLES20.GlFragmentShader, fragmentSource);
            int program = GLES20.GlCreateProgram();
            if (program != 0)
            {
                GLES20.GlAttachShader(program, vertexShader);
                CheckGlError("glAttachShader");
                GLES20.GlAttachShader(program, pixelShader);
                CheckGlError("glAttachShader");
                GLES20.GlLinkProgram(program);
                int[] linkStatus = new int[1];
                GLES20.GlGetProgramiv(program, GLES20.GlLinkStatus, linkStatus, 0);
                if (linkStatus[0] == 0)
                {
                    Logger.WriteLine("Could not link program: {0}", GLES20.GlGetProgramInfoLog(program));
                    GLES20.GlDeleteProgram(program);
                    program = 0;
                }
            }
            // Shaders are deleted on every path; a shader still attached to a program is only
            // flagged and freed once the program is deleted.
            GLES20.GlDeleteShader(vertexShader);
            GLES20.GlDeleteShader(pixelShader);
            return program;
        }

        /// <summary>
        /// Reads one error flag, which clears it, and logs it without throwing.
        /// </summary>
        public static void CheckGlError(string op)
        {
            int error = GLES20.GlGetError();
            if (error != GLES20.GlNoError)
            {
                Logger.WriteLine("GL error {0} after {1}", error, op);
            }
        }

        /// <summary>
        /// Linear filtering and clamp to edge for the bound 2D texture
        /// </summary>
        public static void InitTexParams()
        {
            // Acts on the texture currently bound to GL_TEXTURE_2D, so bind first; linear
            // filtering without mipmaps plus clamp to edge also lets non-power-of-two textures
            // sample in ES 2.
            GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureMagFilter, GLES20.GlLinear);
            GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureMinFilter, GLES20.GlLinear);
            GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureWrapS, GLES20.GlClampToEdge);
            GLES20.GlTexParameteri(GLES20.GlTexture2d, GLES20.GlTextureWrapT, GLES20.GlClampToEdge);
        }
    }
}
