// Stands in for Android.Util: IAttributeSet, DisplayMetrics, TypedValue, ComplexUnitType, LruCache, Log (the screen's size and density come from AndroidStub.Screen).
using System;
using System.Collections.Generic;

namespace Android.Util
{
    public interface IAttributeSet
    {
        int AttributeCount { get; }
        string GetAttributeName(int index);
        string GetAttributeValue(int index);
        string GetAttributeValue(string namespaceUri, string name);
        bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue);
        int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue);
        float GetAttributeFloatValue(string namespaceUri, string attribute, float defaultValue);
        int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue);
        string IdAttribute { get; }
        string PositionDescription { get; }
    }

    public enum DisplayMetricsDensity
    {
        Low = 120, Medium = 160, Default = 160, Tv = 213, High = 240, D260 = 260, D280 = 280, D300 = 300, Xhigh = 320,
        D340 = 340, D360 = 360, D400 = 400, D420 = 420, D440 = 440, Xxhigh = 480, D560 = 560, Xxxhigh = 640
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public DisplayMetrics() { SetToDefaults(); }
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
        public DisplayMetricsDensity DensityDpi { get; set; }
        public float ScaledDensity { get; set; }
        public float Xdpi { get; set; }
        public float Ydpi { get; set; }
        public void SetTo(DisplayMetrics o)
        {
            WidthPixels = o.WidthPixels; HeightPixels = o.HeightPixels; Density = o.Density; DensityDpi = o.DensityDpi;
            ScaledDensity = o.ScaledDensity; Xdpi = o.Xdpi; Ydpi = o.Ydpi;
        }
        public void SetToDefaults()
        {
            WidthPixels = AndroidStub.Screen.Width;
            HeightPixels = AndroidStub.Screen.Height;
            Density = AndroidStub.Screen.Density;
            ScaledDensity = Density;
            DensityDpi = (DisplayMetricsDensity)(int)Math.Round(Density * 160);
            Xdpi = Ydpi = Density * 160;
        }
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

    public class TypedValue : Java.Lang.Object
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip: return value * metrics.Density;
                case ComplexUnitType.Sp: return value * metrics.ScaledDensity;
                case ComplexUnitType.Pt: return value * metrics.Xdpi / 72f;
                case ComplexUnitType.In: return value * metrics.Xdpi;
                case ComplexUnitType.Mm: return value * metrics.Xdpi / 25.4f;
                default: return value;
            }
        }
    }

    /// <summary>A cache (keys compared as .NET objects, so strings and numbers work as keys) holding up to MaxSize (in SizeOf units), dropping the least recently used entries.</summary>
    public class LruCache : Java.Lang.Object
    {
        private readonly LinkedList<KeyValuePair<object, Java.Lang.Object>> order = new LinkedList<KeyValuePair<object, Java.Lang.Object>>();
        private readonly Dictionary<object, LinkedListNode<KeyValuePair<object, Java.Lang.Object>>> map = new Dictionary<object, LinkedListNode<KeyValuePair<object, Java.Lang.Object>>>();
        private readonly object gate = new object();

        public LruCache(int maxSize) { MaxSize = maxSize; }
        public int MaxSize { get; private set; }
        public int Size { get; private set; }

        public Java.Lang.Object Get(object key)
        {
            lock (gate)
            {
                if (key == null || !map.TryGetValue(key, out var node)) return null;
                order.Remove(node); order.AddFirst(node);
                return node.Value.Value;
            }
        }

        public Java.Lang.Object Put(object key, Java.Lang.Object value)
        {
            Java.Lang.Object previous = null;
            lock (gate)
            {
                if (map.TryGetValue(key, out var old))
                {
                    previous = old.Value.Value;
                    Size -= SafeSizeOf(old.Value.Key, previous);
                    order.Remove(old); map.Remove(key);
                }
                var node = order.AddFirst(new KeyValuePair<object, Java.Lang.Object>(key, value));
                map[key] = node;
                Size += SafeSizeOf(key, value);
            }
            TrimToSize(MaxSize);
            return previous;
        }

        public Java.Lang.Object Remove(object key)
        {
            lock (gate)
            {
                if (!map.TryGetValue(key, out var node)) return null;
                order.Remove(node); map.Remove(key);
                Size -= SafeSizeOf(key, node.Value.Value);
                return node.Value.Value;
            }
        }

        public void EvictAll() => TrimToSize(-1);

        public void TrimToSize(int maxSize)
        {
            while (true)
            {
                KeyValuePair<object, Java.Lang.Object> dropped;
                lock (gate)
                {
                    if (Size <= maxSize || order.Count == 0) break;
                    dropped = order.Last.Value;
                    order.RemoveLast(); map.Remove(dropped.Key);
                    Size -= SafeSizeOf(dropped.Key, dropped.Value);
                }
                EntryRemoved(true, dropped.Key as Java.Lang.Object, dropped.Value, null);
            }
        }

        private int SafeSizeOf(object key, Java.Lang.Object value) => Math.Max(0, SizeOf(key as Java.Lang.Object, value));
        protected virtual int SizeOf(Java.Lang.Object key, Java.Lang.Object value) => 1;
        protected virtual void EntryRemoved(bool evicted, Java.Lang.Object key, Java.Lang.Object oldValue, Java.Lang.Object newValue) { }
    }

    public static class Log
    {
        public static int Debug(string tag, string msg) { AndroidStub.Host.Print("D/" + tag + ": " + msg); return 0; }
        public static int Info(string tag, string msg) { AndroidStub.Host.Print("I/" + tag + ": " + msg); return 0; }
        public static int Warn(string tag, string msg) { AndroidStub.Host.Print("W/" + tag + ": " + msg); return 0; }
        public static int Error(string tag, string msg) { AndroidStub.Host.Print("E/" + tag + ": " + msg); return 0; }
    }
}

namespace AndroidStub
{
    /// <summary>Part of the Android stand-in (not Android API): the size and density of the pretend screen; the host may set them before starting.</summary>
    public static class Screen
    {
        public static int Width { get; set; } = 1080;
        public static int Height { get; set; } = 1920;
        public static float Density { get; set; } = 3f;
    }
}
