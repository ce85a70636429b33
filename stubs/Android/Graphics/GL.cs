// Plain stand-ins for OpenGL ES and EGL (Android.Opengl.GLES20/GLES30/GLUtils, Android.Graphics.SurfaceTexture,
// Javax.Microedition.Khronos.Egl): every call succeeds and draws nothing.
using System;

namespace Android.Graphics
{
    /// <summary>Plain: a surface texture that a TextureView hands out; it holds its size and nothing else.</summary>
    public class SurfaceTexture : Java.Lang.Object
    {
        public SurfaceTexture(int texName) { }
        public SurfaceTexture(bool singleBufferMode) { }
        public void SetDefaultBufferSize(int width, int height) { }
        public void UpdateTexImage() { }
        public void Release() { }
    }
}

namespace Android.Opengl
{
    public class GLES20 : Java.Lang.Object
    {
        public const int GlTexture2d = 0x0DE1;
        public const int GlRgba = 0x1908;
        public const int GlUnsignedByte = 0x1401;
        public const int GlColorBufferBit = 0x4000;
        public const int GlUnpackAlignment = 0x0CF5;

        private static int nextTexture = 1;

        public static void GlClearColor(float red, float green, float blue, float alpha) { }
        public static void GlClear(int mask) { }
        public static void GlViewport(int x, int y, int width, int height) { }
        public static void GlBindTexture(int target, int texture) { }
        public static void GlGenTextures(int n, int[] textures, int offset)
        {
            for (int i = 0; i < n; i++) textures[offset + i] = System.Threading.Interlocked.Increment(ref nextTexture);
        }
        public static void GlDeleteTextures(int n, int[] textures, int offset) { }
        public static void GlPixelStorei(int pname, int param) { }
        public static void GlTexSubImage2D(int target, int level, int xoffset, int yoffset, int width, int height, int format, int type, Java.Nio.Buffer pixels) { }
        public static int GlGetError() { return 0; }
    }

    public class GLES30 : GLES20
    {
        public const int GlUnpackRowLength = 0x0CF2;
        public const int GlUnpackSkipRows = 0x0CF3;
        public const int GlUnpackSkipPixels = 0x0CF4;
    }

    public class GLUtils : Java.Lang.Object
    {
        public static void TexImage2D(int target, int level, Android.Graphics.Bitmap bitmap, int border) { }
        public static void TexSubImage2D(int target, int level, int xoffset, int yoffset, Android.Graphics.Bitmap bitmap) { }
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
        int EglGetError();
    }

    public abstract class EGL10 : Java.Lang.Object
    {
        public const int EglSuccess = 0x3000;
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
            if (numConfig != null && numConfig.Length > 0) numConfig[0] = 1;
            if (configs != null && configs.Length > 0 && configSize > 0) configs[0] = config;
            return true;
        }
        public EGLContext EglCreateContext(EGLDisplay d, EGLConfig c, EGLContext share, int[] attribList) { return new EGLContext(); }
        public EGLSurface EglCreateWindowSurface(EGLDisplay d, EGLConfig c, Java.Lang.Object nativeWindow, int[] attribList) { return new EGLSurface(); }
        public bool EglDestroyContext(EGLDisplay d, EGLContext context) { return true; }
        public bool EglDestroySurface(EGLDisplay d, EGLSurface surface) { return true; }
        public EGLDisplay EglGetDisplay(Java.Lang.Object nativeDisplay) { return display; }
        public bool EglInitialize(EGLDisplay d, int[] majorMinor)
        {
            if (majorMinor != null && majorMinor.Length >= 2) { majorMinor[0] = 1; majorMinor[1] = 4; }
            return true;
        }
        public bool EglMakeCurrent(EGLDisplay d, EGLSurface draw, EGLSurface read, EGLContext context) { return true; }
        public bool EglSwapBuffers(EGLDisplay d, EGLSurface surface) { return true; }
        public bool EglTerminate(EGLDisplay d) { return true; }
        public int EglGetError() { return EGL10.EglSuccess; }
    }
}
