/*
 * Hosts an EGL/OpenGL ES context on an Android TextureView and runs all GL work on one background
 * task started from the constructors. The TextureView surface callbacks only set the needsInit and
 * needsDestroy flags and signal an AutoResetEvent. The background loop wakes on that event, or
 * every 500 ms to check whether the view's Java handle is still alive, and DoRender carries out
 * any pending init or teardown before drawing. Init tries an ES 3 config and context, falls back
 * to ES 2, binds a window surface to the view's SurfaceTexture and raises Start. Each frame raises
 * Render between viewport setup and the buffer swap, and teardown raises End.
 */
using Android.Content;
using Android.Graphics;
using Android.Opengl;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Java.Lang;
using Javax.Microedition.Khronos.Egl;
using System;
using System.Threading;
using System.Threading.Tasks;

using DigitalRubyShared;

namespace com.digitalruby.youdoodle
{
    public class GLTextureView : TextureView, TextureView.ISurfaceTextureListener
    {
        /// <summary>
        /// Key/value pairs ending in EglNone, requesting 8 bits per RGBA channel and no depth,
        /// stencil or multisampling. ChooseConfig uses this list when ClientVersion is 3 and
        /// configAttributes2 when it falls back to 2.
        /// </summary>
        private static readonly int[] configAttributes3 = new int[]
        {
                EGL10.EglRenderableType, 64,
                EGL10.EglRedSize,   8,
                EGL10.EglGreenSize, 8,
                EGL10.EglBlueSize,  8,
                EGL10.EglAlphaSize, 8,
                EGL10.EglDepthSize, 0,
                EGL10.EglStencilSize, 0,
                EGL10.EglSamples, 0,
                EGL10.EglNone
        };
        private static readonly int[] configAttributes2 = new int[]
        {
                EGL10.EglRenderableType, 4,
                EGL10.EglRedSize,   8,
                EGL10.EglGreenSize, 8,
                EGL10.EglBlueSize,  8,
                EGL10.EglAlphaSize, 8,
                EGL10.EglDepthSize, 0,
                EGL10.EglStencilSize, 0,
                EGL10.EglSamples, 0,
                EGL10.EglNone
        };
        /// <summary>
        /// Context attribute pairs. CreateContext uses this list for a version 3 context and
        /// contextAttributes2 for the version 2 fallback.
        /// </summary>
        private static readonly int[] contextAttributes3 = new int[]
        {
                0x3098, 3,
                EGL10.EglNone
        };
        private static readonly int[] contextAttributes2 = new int[]
        {
                0x3098, 2,
                EGL10.EglNone
        };

        /// <summary>
        /// Each Set wakes the render loop once, and several Sets made before the loop waits
        /// collapse into a single render.
        /// </summary>
        private readonly AutoResetEvent renderEvent = new AutoResetEvent(false);

        /// <summary>
        /// Set by the surface callbacks and read and cleared by DoRender on the render task.
        /// </summary>
        private bool needsInit;
        private bool needsDestroy;
        private IEGL10 egl;
        private EGLDisplay eglDisplay;
        private EGLConfig eglConfig;
        private EGLContext eglContext;
        private EGLSurface eglSurface;

        /// <summary>
        /// ChooseConfig sets this to 3, or to 2 when no version 3 config matches. CreateContext
        /// also drops it to 2 if creating a version 3 context fails.
        /// </summary>
        public int ClientVersion;

        public event EventHandler Start;
        public event EventHandler Render;
        public event EventHandler End;

        public GLTextureView(Context context) : base(context)
        {
            Initialize();
        }

        public GLTextureView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public GLTextureView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            SetOpaque(false);
            SurfaceTextureListener = this;
            // The loop runs until the Java peer's Handle becomes zero. The 500 ms timeout lets it
            // notice this without a render request. FinishGL then runs on this same thread, so
            // every EGL call stays on the thread that made the context current.
            Task.Factory.StartNew(() =>
            {
                while (Handle != IntPtr.Zero)
                {
                    if (renderEvent.WaitOne(500))
                    {
                        DoRender();
                    }
                }
                FinishGL();
            });
        }

        private void InitGL()
        {
            // Tears down any earlier display and context, so a surface that becomes available
            // again starts from a fresh EGL state.
            FinishGL();

            egl = EGLContext.EGL.JavaCast<IEGL10>();
            eglDisplay = egl.EglGetDisplay(EGL10.EglDefaultDisplay);
            if (eglDisplay == EGL10.EglNoDisplay)
            {
                throw new ApplicationException("eglGetDisplay failed");
            }
            int[] version = new int[2];
            if (!egl.EglInitialize(eglDisplay, version))
            {
                throw new ApplicationException("eglInitialize failed");
            }
            eglConfig = ChooseConfig(egl, eglDisplay);
            if (eglConfig == null)
            {
                throw new ApplicationException("eglConfig not initialized");
            }
            eglContext = CreateContext(egl, eglDisplay, eglConfig);
            if (eglContext == EGL10.EglNoContext)
            {
                throw new ApplicationException("Invalid context");
            }
            if (!CreateSurface())
            {
                throw new ApplicationException("eglCreateWindowSurface failed");
            }
            if (!egl.EglMakeCurrent(eglDisplay, eglSurface, eglSurface, eglContext))
            {
                throw new RuntimeException("eglMakeCurrent failed");
            }
            // Start fires on the render thread with the context already current, so handlers can
            // create GL resources there.
            Start?.Invoke(this, EventArgs.Empty);
        }

        private void FinishGL()
        {
            // A null display means nothing is initialized or teardown has already run, so repeated
            // calls do nothing. End fires before the surface and context are destroyed, so
            // handlers can still release GL objects.
            if (eglDisplay == null)
            {
                return;
            }
            End?.Invoke(this, EventArgs.Empty);
            DestroySurface();
            egl.EglDestroyContext(eglDisplay, eglContext);
            eglContext = null;
            egl.EglTerminate(eglDisplay);
            eglDisplay = null;
        }

        private EGLContext CreateContext(IEGL10 egl, EGLDisplay eglDisplay, EGLConfig eglConfig)
        {
            // If ChooseConfig already fell back to version 2, the version 3 attempt is skipped.
            // Otherwise a version 3 failure retries with version 2.
            EGLContext eglContext = ClientVersion == 2 ? EGL10.EglNoContext : egl.EglCreateContext(eglDisplay, eglConfig, EGL10.EglNoContext, contextAttributes3);
            if (eglContext == EGL10.EglNoContext)
            {
                ClientVersion = 2;
                eglContext = egl.EglCreateContext(eglDisplay, eglConfig, EGL10.EglNoContext, contextAttributes2);
            }
            return eglContext;
        }

        private EGLConfig ChooseConfig(IEGL10 egl10, EGLDisplay display)
        {
            ClientVersion = 3;
            int[] num_config = new int[1];
            int[] attribs = configAttributes3;
            // A null config array with size 0 only queries how many configs match, writing the
            // count into num_config[0].
            egl10.EglChooseConfig(display, attribs, null, 0, num_config);

            int numConfigs = num_config[0];
            if (numConfigs == 0)
            {
                ClientVersion = 2;
                attribs = configAttributes2;
                egl10.EglChooseConfig(display, attribs, null, 0, num_config);
                numConfigs = num_config[0];
            }
            // If neither attribute list matches anything, the array is empty, configs[0] throws,
            // and the exception reaches DoRender's catch.
            EGLConfig[] configs = new EGLConfig[numConfigs];
            egl10.EglChooseConfig(display, attribs, configs, numConfigs, num_config);
            return configs[0];
        }

        private void DestroySurface()
        {
            // The context is unbound before the surface is destroyed, so the surface being
            // destroyed is not current.
            if (eglSurface != null && eglSurface != EGL10.EglNoSurface)
            {
                egl.EglMakeCurrent(eglDisplay, EGL10.EglNoSurface, EGL10.EglNoSurface, EGL10.EglNoContext);
                egl.EglDestroySurface(eglDisplay, eglSurface);
                eglSurface = null;
            }
        }

        private bool CreateSurface()
        {
            if (egl == null)
            {
                throw new ApplicationException("egl not initialized");
            }
            if (eglDisplay == null)
            {
                throw new ApplicationException("eglDisplay not initialized");
            }
            if (eglConfig == null)
            {
                throw new ApplicationException("eglConfig not initialized");
            }
            // Drops any existing surface before creating one on the view's current SurfaceTexture.
            DestroySurface();
            try
            {
                // Exceptions from surface creation are turned into false, so InitGL throws its own
                // message instead.
                eglSurface = egl.EglCreateWindowSurface(eglDisplay, eglConfig, SurfaceTexture, null);
            }
            catch
            {
                return false;
            }
            if (eglSurface == null || eglSurface == EGL10.EglNoSurface)
            {
                return false;
            }
            return egl.EglMakeCurrent(eglDisplay, eglSurface, eglSurface, eglContext);
        }

        public void RequestRender()
        {
            // May be called from any thread. It only signals the event, and the frame is drawn
            // later on the render task.
            renderEvent.Set();
        }

        private void DoRender()
        {
            try
            {
                // Init is checked before destroy. Each surface callback sets one flag and clears
                // the other, so only the most recent of available or destroyed takes effect.
                if (needsInit)
                {
                    needsInit = false;
                    InitGL();
                }
                if (needsDestroy)
                {
                    needsDestroy = false;
                    FinishGL();
                }
                // After FinishGL these fields are null, so render requests do nothing until a
                // surface becomes available again.
                if (eglContext != null && eglDisplay != null && eglSurface != null)
                {
                    GLES20.GlClearColor(0.0f, 0.0f, 0.0f, 1.0f);
                    GLES20.GlViewport(0, 0, Width, Height);
                    Render?.Invoke(this, EventArgs.Empty);
                    egl.EglSwapBuffers(eglDisplay, eglSurface);
                }
            }
            catch (System.Exception ex)
            {
                // Errors are logged and swallowed, so the render loop keeps running.
                Logger.WriteLine("Error rendering GLTextureView: {0}", ex);
            }
        }

        void TextureView.ISurfaceTextureListener.OnSurfaceTextureAvailable(Android.Graphics.SurfaceTexture surface, int width, int height)
        {
            needsInit = true;
            needsDestroy = false;
            renderEvent.Set();
        }

        bool TextureView.ISurfaceTextureListener.OnSurfaceTextureDestroyed(Android.Graphics.SurfaceTexture surface)
        {
            needsInit = false;
            needsDestroy = true;
            renderEvent.Set();
            // Returning true lets the TextureView release the SurfaceTexture itself once this
            // callback returns, while the EGL teardown happens later on the render task.
            return true;
        }

        /// <summary>
        /// Nothing is needed here, because DoRender sets the viewport from Width and Height on
        /// every frame.
        /// </summary>
        void TextureView.ISurfaceTextureListener.OnSurfaceTextureSizeChanged(Android.Graphics.SurfaceTexture surface, int width, int height)
        {
        }

        void TextureView.ISurfaceTextureListener.OnSurfaceTextureUpdated(Android.Graphics.SurfaceTexture surface)
        {
        }
    }
}
