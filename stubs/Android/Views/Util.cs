// Stands in for Android.Util: IAttributeSet, DisplayMetrics (the pretend screen of AndroidStub.Screen), ComplexUnitType, LruCache.
using System;
using System.Collections.Generic;

namespace Android.Util
{
    /// <summary>The attributes of a layout element (AndroidStub.XmlAttributeSet reads them).</summary>
    public interface IAttributeSet
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
    }

    public enum DisplayMetricsDensity { Low = 120, Medium = 160, High = 240, Xhigh = 320, Xxhigh = 480, Xxxhigh = 640 }

    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; } = AndroidStub.Screen.Width;
        public int HeightPixels { get; set; } = AndroidStub.Screen.Height;
        public float Density { get; set; } = AndroidStub.Screen.Density;
        /// <summary>
        /// Equals Density here, ignoring the user's font scale; on Android it is Density times the
        /// font scale setting.
        /// </summary>
        public float ScaledDensity { get; set; } = AndroidStub.Screen.Density;
        public DisplayMetricsDensity DensityDpi { get; set; } = (DisplayMetricsDensity)(int)(AndroidStub.Screen.Density * 160);
        public float Xdpi { get; set; } = AndroidStub.Screen.Density * 160;
        public float Ydpi { get; set; } = AndroidStub.Screen.Density * 160;
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    /// <summary>A cache of at most MaxSize units (SizeOf each entry) that drops the least recently used entries; keys are compared as .NET objects.</summary>
    public class LruCache : Java.Lang.Object
    {
        private readonly LinkedList<(object key, Java.Lang.Object value)> order = new LinkedList<(object, Java.Lang.Object)>();
        private readonly Dictionary<object, LinkedListNode<(object key, Java.Lang.Object value)>> map = new Dictionary<object, LinkedListNode<(object, Java.Lang.Object)>>();

        public LruCache(int maxSize) { MaxSize = maxSize; }
        public int MaxSize { get; }
        public int Size { get; private set; }

        public Java.Lang.Object Get(object key)
        {
            lock (map)
            {
                // A null key gives null here, unlike Android's LruCache.get, which throws
                // NullPointerException.
                if (key == null || !map.TryGetValue(key, out var node)) return null;
                order.Remove(node); order.AddFirst(node);
                return node.Value.value;
            }
        }

        public Java.Lang.Object Put(object key, Java.Lang.Object value)
        {
            lock (map)
            {
                Java.Lang.Object previous = null;
                if (map.Remove(key, out var old)) { previous = old.Value.value; order.Remove(old); Size -= SizeOf(key as Java.Lang.Object, previous); }
                map[key] = order.AddFirst((key, value));
                Size += SizeOf(key as Java.Lang.Object, value);
                // The newest entry stays here even when it alone exceeds MaxSize; Android's
                // trimToSize evicts it too.
                while (Size > MaxSize && order.Count > 1)
                {
                    var last = order.Last.Value;
                    order.RemoveLast(); map.Remove(last.key);
                    Size -= SizeOf(last.key as Java.Lang.Object, last.value);
                }
                return previous;
            }
        }

        protected virtual int SizeOf(Java.Lang.Object key, Java.Lang.Object value) => 1;
    }
}

namespace AndroidStub
{
    /// <summary>Part of the Android stand-in (not Android API): the size and density of the pretend screen.</summary>
    public static class Screen
    {
        public static int Width { get; } = 1080;
        public static int Height { get; } = 1920;
        public static float Density { get; } = 3f;
    }
}
