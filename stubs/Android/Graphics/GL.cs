// Plain stand-ins for OpenGL ES and EGL (Android.Opengl.GLES20/GLES30/GLUtils, Android.Graphics.SurfaceTexture, Javax.Microedition.Khronos.Egl): calls succeed, draw nothing.
using System;

namespace Android.Graphics
{
    /// <summary>Plain: the surface a TextureView hands out.</summary>
    public class SurfaceTexture : Java.Lang.Object
    {
        public SurfaceTexture(bool singleBufferMode) { }
    }
}

namespace Android.Opengl
{
    public class GLES20 : Java.Lang.Object
    {
        public const int GlNoError = 0;
        public const int GlTrue = 1;
        public const int GlTriangleStrip = 0x0005;
        public const int GlTexture2d = 0x0DE1;
        public const int GlBlend = 0x0BE2;
        public const int GlUnsignedByte = 0x1401;
        public const int GlFloat = 0x1406;
        public const int GlRgba = 0x1908;
        public const int GlLinear = 0x2601;
        public const int GlTextureMagFilter = 0x2800;
        public const int GlTextureMinFilter = 0x2801;
        public const int GlTextureWrapS = 0x2802;
        public const int GlTextureWrapT = 0x2803;
        public const int GlColorBufferBit = 0x4000;
        public const int GlTexture0 = 0x84C0;
        public const int GlClampToEdge = 0x812F;
        public const int GlFragmentShader = 0x8B30;
        public const int GlVertexShader = 0x8B31;
        public const int GlCompileStatus = 0x8B81;
        public const int GlLinkStatus = 0x8B82;
        public const int GlFramebuffer = 0x8D40;

        private static int nextName = 0;
        private static int NextName() { return System.Threading.Interlocked.Increment(ref nextName); }

        /// <summary>
        /// This always reports no error, where OpenGL ES returns and clears any pending error code.
        /// </summary>
        public static int GlGetError() { return GlNoError; }
        public static void GlClearColor(float red, float green, float blue, float alpha) { }
        public static void GlClear(int mask) { }
        public static void GlViewport(int x, int y, int width, int height) { }
        public static void GlDisable(int cap) { }

        /// <summary>
        /// The names come from one counter shared with shaders and programs, so the first name
        /// handed out is 1 and a texture and a shader get different numbers; OpenGL ES numbers each
        /// kind of object on its own.
        /// </summary>
        public static void GlGenTextures(int n, int[] textures, int offset) { for (int i = 0; i < n; i++) textures[offset + i] = NextName(); }
        public static void GlDeleteTextures(int n, int[] textures, int offset) { }
        public static void GlBindTexture(int target, int texture) { }
        public static void GlActiveTexture(int texture) { }
        public static void GlTexParameteri(int target, int pname, int param) { }
        public static void GlPixelStorei(int pname, int param) { }
        public static void GlTexSubImage2D(int target, int level, int xoffset, int yoffset, int width, int height, int format, int type, Java.Nio.Buffer pixels) { }
        public static void GlBindFramebuffer(int target, int framebuffer) { }

        // shaders and programs compile and link (status GlTrue) and do nothing
        public static int GlCreateShader(int type) { return NextName(); }
        public static void GlShaderSource(int shader, string source) { }
        public static void GlCompileShader(int shader) { }
        /// <summary>
        /// This writes GlTrue whatever pname asks for, so a query such as the info log length also
        /// reads 1, where OpenGL ES returns the value of that parameter.
        /// </summary>
        public static void GlGetShaderiv(int shader, int pname, int[] parameters, int offset) { parameters[offset] = GlTrue; }
        public static string GlGetShaderInfoLog(int shader) { return string.Empty; }
        public static void GlDeleteShader(int shader) { }
        public static int GlCreateProgram() { return NextName(); }
        public static void GlAttachShader(int program, int shader) { }
        public static void GlLinkProgram(int program) { }
        public static void GlGetProgramiv(int program, int pname, int[] parameters, int offset) { parameters[offset] = GlTrue; }
        public static string GlGetProgramInfoLog(int program) { return string.Empty; }
        public static void GlDeleteProgram(int program) { }
        public static void GlUseProgram(int program) { }
        /// <summary>
        /// This returns 0, a valid location, for every name, where OpenGL ES returns -1 for a name
        /// that is not an active uniform.
        /// </summary>
        public static int GlGetUniformLocation(int program, string name) { return 0; }
        public static int GlGetAttribLocation(int program, string name) { return 0; }
        public static void GlUniform1i(int location, int x) { }
        public static void GlVertexAttribPointer(int indx, int size, int type, bool normalized, int stride, Java.Nio.Buffer ptr) { }
        public static void GlEnableVertexAttribArray(int index) { }
        public static void GlDrawArrays(int mode, int first, int count) { }
    }

    public class GLES30 : GLES20
    {
        public const int GlUnpackRowLength = 0x0CF2;
        public const int GlUnpackSkipRows = 0x0CF3;
        public const int GlUnpackSkipPixels = 0x0CF4;
    }

    public class GLUtils : Java.Lang.Object
    {
        /// <summary>
        /// This uploads nothing, where the Android method copies the bitmap's pixels into the bound
        /// texture.
        /// </summary>
        public static void TexImage2D(int target, int level, Android.Graphics.Bitmap bitmap, int border) { }
    }
}

namespace Javax.Microedition.Khronos.Egl
{
    public class EGLDisplay : Java.Lang.Object { }
    public class EGLConfig : Java.Lang.Object { }
    public class EGLSurface : Java.Lang.Object { }

    public class EGLContext : Java.Lang.Object
    {
        private static readonly IEGL egl = new PlainEgl();
        /// <summary>The EGL entry points (a plain stand-in).</summary>
        public static IEGL EGL { get { return egl; } }
    }

    public interface IEGL { }

    public interface IEGL10 : IEGL
    {
        bool EglChooseConfig(EGLDisplay display, int[] attribList, EGLConfig[] configs, int configSize, int[] numConfig);
        EGLContext EglCreateContext(EGLDisplay display, EGLConfig config, EGLContext shareContext, int[] attribList);
        EGLSurface EglCreateWindowSurface(EGLDisplay display, EGLConfig config, Java.Lang.Object nativeWindow, int[] attribList);
        bool EglDestroyContext(EGLDisplay display, EGLContext context);
        bool EglDestroySurface(EGLDisplay display, EGLSurface surface);
        EGLDisplay EglGetDisplay(Java.Lang.Object nativeDisplay);
        bool EglInitialize(EGLDisplay display, int[] majorMinor);
        bool EglMakeCurrent(EGLDisplay display, EGLSurface draw, EGLSurface read, EGLContext context);
        bool EglSwapBuffers(EGLDisplay display, EGLSurface surface);
        bool EglTerminate(EGLDisplay display);
    }

    public abstract class EGL10 : Java.Lang.Object
    {
        public const int EglAlphaSize = 0x3021;
        public const int EglBlueSize = 0x3022;
        public const int EglGreenSize = 0x3023;
        public const int EglRedSize = 0x3024;
        public const int EglDepthSize = 0x3025;
        public const int EglStencilSize = 0x3026;
        public const int EglSamples = 0x3031;
        public const int EglNone = 0x3038;
        public const int EglRenderableType = 0x3040;

        public static readonly Java.Lang.Object EglDefaultDisplay = new Java.Lang.Object();
        public static readonly EGLContext EglNoContext = new EGLContext();
        public static readonly EGLDisplay EglNoDisplay = new EGLDisplay();
        public static readonly EGLSurface EglNoSurface = new EGLSurface();
    }

    /// <summary>Plain EGL: a display, one config, contexts and surfaces that are just objects.</summary>
    internal sealed class PlainEgl : Java.Lang.Object, IEGL10
    {
        private readonly EGLDisplay display = new EGLDisplay();
        private readonly EGLConfig config = new EGLConfig();

        public bool EglChooseConfig(EGLDisplay d, int[] attribList, EGLConfig[] configs, int configSize, int[] numConfig)
        {
            // OpenGL ES 2 only: a request for ES 3 (EGL_OPENGL_ES3_BIT) finds no config, so callers take their ES 2 path
            bool es3 = false;
            for (int i = 0; attribList != null && i + 1 < attribList.Length; i += 2) if (attribList[i] == EGL10.EglRenderableType && (attribList[i + 1] & 0x40) != 0) es3 = true;
            if (numConfig != null && numConfig.Length > 0) numConfig[0] = es3 ? 0 : 1;
            if (!es3 && configs != null && configs.Length > 0 && configSize > 0) configs[0] = config;
            return true;
        }
        public EGLContext EglCreateContext(EGLDisplay d, EGLConfig c, EGLContext share, int[] attribList) { return new EGLContext(); }
        public EGLSurface EglCreateWindowSurface(EGLDisplay d, EGLConfig c, Java.Lang.Object nativeWindow, int[] attribList) { return new EGLSurface(); }
        public bool EglDestroyContext(EGLDisplay d, EGLContext context) { return true; }
        public bool EglDestroySurface(EGLDisplay d, EGLSurface surface) { return true; }
        public EGLDisplay EglGetDisplay(Java.Lang.Object nativeDisplay) { return display; }
        public bool EglInitialize(EGLDisplay d, int[] majorMinor)
        {
            // This always reports EGL 1.4 and returns true, where a device reports its own EGL
            // version.
            if (majorMinor != null && majorMinor.Length >= 2) { majorMinor[0] = 1; majorMinor[1] = 4; }
            return true;
        }
        public bool EglMakeCurrent(EGLDisplay d, EGLSurface draw, EGLSurface read, EGLContext context) { return true; }
        public bool EglSwapBuffers(EGLDisplay d, EGLSurface surface) { return true; }
        public bool EglTerminate(EGLDisplay d) { return true; }
    }
}
