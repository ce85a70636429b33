/*
 * Shows a remote image as a thumbnail, with a spinner while it loads. Setting Url starts a load: a
 * cache hit is shown at once, and otherwise the file is downloaded, decoded on the UI thread and
 * then shown. Decoded bitmaps go into one in-memory LRU cache shared by every instance and keyed
 * by URL. A per-view token discards results for URLs that were replaced in the meantime, which
 * matters when grid cells are recycled.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
	public class ThumbnailImageView : RelativeLayout
	{
        // thumbnails are small and frequently loaded, cache them in memory
        class BitmapCache : Android.Util.LruCache
        {
            protected override int SizeOf(Java.Lang.Object key, Java.Lang.Object value)
            {
                // The cost is the bitmap's byte count, so the cache limit is measured in bytes,
                // not in entries.
                return (value as Android.Graphics.Bitmap).ByteCount;
            }

            public BitmapCache(int maxSize)
                : base(maxSize)
            {

            }
        }

        /// <summary>
        /// 16,777,216 bytes in total for all thumbnails combined.
        /// </summary>
        private static readonly BitmapCache bitmapCache = new BitmapCache(16777216);   // 16 megabytes

		private ImageView thumbnailView;
		private ImageView spinner;
		private string url;
		private int token;

		private void ShowBitmap(Bitmap b)
		{
			thumbnailView.SetImageBitmap (b);
			thumbnailView.Visibility = Android.Views.ViewStates.Visible;
			spinner.Visibility = Android.Views.ViewStates.Gone;
			RequestLayout ();
		}

		private void DownloadImage()
		{
			// The callbacks capture this value and compare it to the current token. For example,
			// Url is set to A (token 1) and then to B (token 2); A's download ends with 1 ≠ 2 and
			// is ignored.
			int currentToken = ++token;

			spinner.Visibility = Android.Views.ViewStates.Visible;
			thumbnailView.SetImageBitmap (null);
			thumbnailView.Visibility = Android.Views.ViewStates.Gone;
			RequestLayout ();

			// An empty or whitespace URL starts no download and leaves the spinner showing.
			if (string.IsNullOrWhiteSpace (url))
            {
				return;
			}
            string downloadUrl = url;
            Bitmap bitmap = bitmapCache.Get(url) as Bitmap;
            if (bitmap == null)
            {
                YouDoodleApi.DownloadImage(url, null, (req) =>
                {
                    try
                    {
                        // Checked in the download callback, before any UI work is queued.
                        if (req.Success && token == currentToken)
                        {
                            // give the spinner a chance to show
                            UIUtility.RunOnUIThreadWithDelay(1, async () =>
                            {
                                if (token == currentToken)
                                {
                                    var decodedBitmap = await BitmapFactory.DecodeFileAsync(req.FinalFile);
                                    // A zero handle means no usable native bitmap, so nothing is
                                    // shown or cached.
                                    if (decodedBitmap != null && decodedBitmap.Handle != IntPtr.Zero)
                                    {
                                        if (token == currentToken)
                                        {
                                            ShowBitmap(decodedBitmap);
                                        }
                                        // Cached even when the view has moved on, so a later
                                        // request for the same URL gets a cache hit.
                                        bitmapCache.Put(downloadUrl, decodedBitmap);
                                    }
                                }
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.WriteLine("Error decoding bitmap from stream: {0}", ex);
                    }
                });
            }
            else
            {
                ShowBitmap(bitmap);
            }
		}

		private void Initialize()
		{
			thumbnailView = new ImageView (Context);
			thumbnailView.SetScaleType (ImageView.ScaleType.FitCenter);
			// Both children fill the view. The spinner is added second, so it draws on top.
			thumbnailView.LayoutParameters = new Android.Views.ViewGroup.LayoutParams (Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.MatchParent);
			AddView (thumbnailView);
			thumbnailView.Visibility = Android.Views.ViewStates.Gone;

			spinner = new ImageView (Context);
			spinner.SetScaleType (ImageView.ScaleType.CenterInside);
			spinner.SetImageResource (Resource.Drawable.spinner);
			spinner.LayoutParameters = new Android.Views.ViewGroup.LayoutParams (Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.MatchParent);
			AddView (spinner);

            int padding = (int)UIUtility.PointsToPixels(6.0f);
            SetPadding(padding, padding, padding, padding);
		}

		public ThumbnailImageView(Context context)
			: base(context)
		{
			Initialize ();
		}

		public ThumbnailImageView(Context context, IAttributeSet attrs)
			: base (context, attrs)
		{
			Initialize ();
		}

		public ThumbnailImageView(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
			Initialize ();
		}

		public string Url
		{
			get { return url; }
			set
			{
				// Setting the same URL again starts no reload.
				if (value != url)
				{
					url = value;
					DownloadImage ();
				}
			}
		}
	}
}
