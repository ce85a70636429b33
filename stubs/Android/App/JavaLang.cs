// Stands in for Java.Lang (Object, Class, Runnable, exceptions), Java.Lang.Reflect.Field and Java.Util.Locale as Xamarin.Android binds them.
using System;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public Object() { }
        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
        private bool disposed;
        public IntPtr Handle => disposed ? IntPtr.Zero : (IntPtr)1; // a live Java peer until disposed
        public Class Class => new Class(GetType());
        public void Dispose() { Dispose(true); disposed = true; GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { }
    }

    public sealed class Class : Object
    {
        public Class(Type type) { Type = type; }
        public Type Type { get; }
        public string Name => Type.FullName;
        public static Class FromType(Type type) => new Class(type);
        /// <summary>
        /// This gives a Field for any name, whereas Java throws NoSuchFieldException when the class
        /// declares no field of that name.
        /// </summary>
        public Reflect.Field GetDeclaredField(string name) => new Reflect.Field(name) { DeclaringType = Type };
    }

    public interface IRunnable { void Run(); }

    public interface ICharSequence
    {
        char CharAt(int index);
        int Length();
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string value;
        public String(string value) { this.value = value ?? string.Empty; }
        public char CharAt(int index) => value[index];
        public int Length() => value.Length;
        public override string ToString() => value;
    }

    public class Runnable : Object, IRunnable
    {
        private readonly Action action;
        public Runnable(Action action) { this.action = action; }
        public virtual void Run() => action?.Invoke();
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception inner) : base(message, inner) { }
    }
    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
    }
    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }
    public class IllegalArgumentException : RuntimeException
    {
        public IllegalArgumentException(string message) : base(message) { }
    }
}

namespace Java.Lang.Reflect
{
    // A field the app sets by reflection (a font override); the stand-in keeps the value, and Typeface's DEFAULT takes it.
    public class Field : Java.Lang.Object
    {
        public Field(string name) { Name = name; }
        public string Name { get; }
        public bool Accessible { get; set; }
        public object Value { get; private set; }
        internal Type DeclaringType { get; set; }
        public void Set(Java.Lang.Object obj, Java.Lang.Object value) { Value = value; if (DeclaringType == typeof(Android.Graphics.Typeface) && Name == "DEFAULT") { Android.Graphics.Typeface.SetDefault((Android.Graphics.Typeface)value); } }
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public static Locale Default { get; } = new Locale();
        public string Language => System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
    }
}
