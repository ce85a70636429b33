#if NETFX_CORE
using Microsoft.Graphics.Canvas;
using Microsoft.Graphics.Canvas.Brushes;
using Microsoft.Graphics.Canvas.Effects;
using Microsoft.Graphics.Canvas.Geometry;
using Microsoft.Graphics.Canvas.Text;
using Microsoft.Graphics.Canvas.UI;
using Microsoft.Graphics.Canvas.UI.Xaml;
using Windows.Storage;
#endif

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Texture manager callback to get a texture/image
    /// </summary>
    /// <param name="color">Color over texture</param>
    /// <param name="path">The full virtual or physical file path to a jpg or png</param>
    /// <returns>Loaded texture or null if none</returns>
    public delegate object TextureManagerImageDelegate(SelectedColor color, string path);

    /// <summary>
    /// Texture manager callback to get a texture/image
    /// </summary>
    /// <param name="color">Color over texture or null for none</param>
    /// <param name="rect">Source rectangle to load or null for whole image</param>
    /// <returns>Loaded texture or null if none</returns>
    public delegate object TextureManagerImageThumbnailDelegate(SelectedColor color, Rectangle rect);
};
