/*
 * Draws a texture over the viewport with an ES 2 shader program. Init must run first on the GL
 * thread; it builds the program and buffers. UpdateTextureSize and UpdateViewSize store sizes and
 * rebuild the quad so the texture can keep its aspect ratio. RenderTexture draws into the default
 * framebuffer, and Dispose deletes the program.
 */
using System;

using Android.Opengl;

using Java.Nio;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Draws a 2D texture as a quad over the viewport (OpenGL ES 2)
    /// </summary>
    public class TextureRenderer : IDisposable
    {
        /// <summary>
        /// Positions are already in clip space, so they pass through unchanged.
        /// </summary>
        private const string vertexShader =
            "attribute vec4 a_position;\n" +
            "attribute vec2 a_texcoord;\n" +
            "varying vec2 v_texcoord;\n" +
            "void main() {\n" +
            "  gl_Position = a_position;\n" +
            "  v_texcoord = a_texcoord;\n" +
            "}\n";

        /// <summary>
        /// ES 2 fragment shaders have no default float precision, so the first line is required.
        /// </summary>
        private const string fragmentShader =
            "precision mediump float;\n" +
            "uniform sampler2D tex_sampler;\n" +
            "varying vec2 v_texcoord;\n" +
            "void main() {\n" +
            "  gl_FragColor = texture2D(tex_sampler, v_texcoord);\n" +
            "}\n";

        // bitmap rows are top-down, so the top of the quad samples t = 0
        private static readonly float[] texVertices = { 0.0f, 1.0f, 1.0f, 1.0f, 0.0f, 0.0f, 1.0f, 0.0f };

        private int program;
        private int texSamplerHandle;
        private int texCoordHandle;
        private int posCoordHandle;
        private FloatBuffer texVerticesBuffer;
        private FloatBuffer posVerticesBuffer;
        private int viewWidth;
        private int viewHeight;
        private int texWidth;
        private int texHeight;
        private bool maintainAspectRatio;

        /// <summary>
        /// GL reads vertex data from native memory, so the buffer is direct, native order, 4 bytes
        /// per float, and rewound to position 0.
        /// </summary>
        private static FloatBuffer CreateBuffer(float[] values)
        {
            FloatBuffer buffer = ByteBuffer.AllocateDirect(values.Length * 4).Order(ByteOrder.NativeOrder()).AsFloatBuffer();
            buffer.Put(values);
            buffer.Rewind();
            return buffer;
        }

        /// <summary>
        /// Example: a 1080x1920 view (0.5625) with a 1000x1000 texture (1.0) gives 0.5625, so y =
        /// 0.5625: full width, letterboxed height. A 1920x1080 view gives 1.78, so x = 0.5625. Any
        /// zero size or no aspect flag fills the viewport.
        /// </summary>
        private void ComputeOutputVertices()
        {
            float x = 1.0f, y = 1.0f;
            if (maintainAspectRatio && texWidth > 0 && texHeight > 0 && viewWidth > 0 && viewHeight > 0)
            {
                float relativeAspectRatio = ((float)viewWidth / viewHeight) / ((float)texWidth / texHeight);
                if (relativeAspectRatio > 1.0f)
                {
                    x = 1.0f / relativeAspectRatio;
                }
                else
                {
                    y = relativeAspectRatio;
                }
            }
            // Order is bottom-left, bottom-right, top-left, top-right, matching texVertices for
            // the triangle strip.
            posVerticesBuffer = CreateBuffer(new float[] { -x, -y, x, -y, -x, y, x, y });
        }

        /// <summary>
        /// Needs a current GL context; if linking fails, program is 0 and RenderTexture draws
        /// nothing.
        /// </summary>
        public void Init()
        {
            program = GLToolbox.CreateProgram(vertexShader, fragmentShader);
            texSamplerHandle = GLES20.GlGetUniformLocation(program, "tex_sampler");
            texCoordHandle = GLES20.GlGetAttribLocation(program, "a_texcoord");
            posCoordHandle = GLES20.GlGetAttribLocation(program, "a_position");
            texVerticesBuffer = CreateBuffer(texVertices);
            ComputeOutputVertices();
        }

        public void UpdateTextureSize(int texWidth, int texHeight)
        {
            this.texWidth = texWidth;
            this.texHeight = texHeight;
            ComputeOutputVertices();
        }

        public void UpdateViewSize(int viewWidth, int viewHeight, bool maintainAspectRatio)
        {
            this.viewWidth = viewWidth;
            this.viewHeight = viewHeight;
            this.maintainAspectRatio = maintainAspectRatio;
            ComputeOutputVertices();
        }

        public void RenderTexture(int textureId)
        {
            // Before Init, after Dispose or after a failed link, nothing is drawn.
            if (program == 0)
            {
                return;
            }

            // Binds the default framebuffer so the quad reaches the surface even if a caller left
            // a framebuffer object bound.
            GLES20.GlBindFramebuffer(GLES20.GlFramebuffer, 0);
            GLES20.GlUseProgram(program);
            GLToolbox.CheckGlError("glUseProgram");
            GLES20.GlViewport(0, 0, viewWidth, viewHeight);
            // With blending off, texture alpha is copied as is over the clear color.
            GLES20.GlDisable(GLES20.GlBlend);

            GLES20.GlVertexAttribPointer(texCoordHandle, 2, GLES20.GlFloat, false, 0, texVerticesBuffer);
            GLES20.GlEnableVertexAttribArray(texCoordHandle);
            GLES20.GlVertexAttribPointer(posCoordHandle, 2, GLES20.GlFloat, false, 0, posVerticesBuffer);
            GLES20.GlEnableVertexAttribArray(posCoordHandle);
            GLToolbox.CheckGlError("vertex attribute setup");

            GLES20.GlActiveTexture(GLES20.GlTexture0);
            GLES20.GlBindTexture(GLES20.GlTexture2d, textureId);
            // The sampler reads unit 0, the unit made active above.
            GLES20.GlUniform1i(texSamplerHandle, 0);

            // The screen is cleared to transparent black, so letterbox areas outside the quad stay
            // transparent.
            GLES20.GlClearColor(0.0f, 0.0f, 0.0f, 0.0f);
            GLES20.GlClear(GLES20.GlColorBufferBit);
            GLES20.GlDrawArrays(GLES20.GlTriangleStrip, 0, 4);
            GLToolbox.CheckGlError("glDrawArrays");
        }

        /// <summary>
        /// Setting program to 0 makes a second call do nothing.
        /// </summary>
        public void Dispose()
        {
            if (program != 0)
            {
                GLES20.GlDeleteProgram(program);
                program = 0;
            }
        }
    }
}
