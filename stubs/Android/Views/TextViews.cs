// Stands in for Android.Widget TextView, EditText, Button, CompoundButton and CheckBox: text state and events, text measured and drawn with a Paint.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using AndroidStub;

namespace Android.Widget
{
    public class TextView : View
    {
        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        private string text = "";
        private readonly TextPaint paint = new TextPaint(PaintFlags.AntiAlias);

        public TextView(Context context) : base(context) { Init(); }
        public TextView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init();
            var a = attrs as XmlAttributeSet;
            if (a == null) return;
            string v;
            if ((v = a.Android("textSize")) != null) paint.TextSize = XmlAttributeSet.DimensionF(v) ?? paint.TextSize;
            if ((v = a.Android("textColor")) != null) paint.Color = a.ResolveColor(v) ?? paint.Color;
            if ((v = a.Android("gravity")) != null) Gravity = XmlAttributeSet.ParseGravity(v);
            if ((v = a.Android("hint")) != null) Hint = a.ResolveString(v);
            if (a.Android("singleLine") == "true" || a.Android("maxLines") == "1" || a.Android("lines") == "1") SingleLine = true;
            if ((v = a.Android("textStyle")) != null && v.Contains("bold")) paint.SetTypeface(Typeface.Create(Typeface.Default, TypefaceStyle.Bold));
            if ((v = a.Android("imeOptions")) != null && v.Contains("actionDone")) ImeOptions = ImeAction.Done;
            if ((v = a.Android("inputType")) != null) InputTypeName = v;
            if ((v = a.Android("textAlignment")) != null && v == "center") TextAlignment = TextAlignment.Center;
            if ((v = a.Android("text")) != null) text = a.ResolveString(v) ?? "";
        }
        public TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Init(); }

        private void Init()
        {
            paint.TextSize = 14f * Resources.DisplayMetrics.ScaledDensity;
            paint.Color = new Color(unchecked((int)0xDE000000));
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public virtual string Text
        {
            get => text;
            set { SetText(value); }
        }

        public void SetText(string value)
        {
            value = value ?? "";
            string old = text;
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(old, 0, old.Length, value.Length));
            text = value;
            OnTextChanged(value, 0, old.Length, value.Length);
            TextChanged?.Invoke(this, new TextChangedEventArgs(value, 0, old.Length, value.Length));
            if (old.Length != value.Length) RequestLayout();
            Invalidate();
        }

        public void SetText(int resid) => SetText(Resources.GetString(resid));
        public void Append(string more) => SetText(text + more);
        public int Length() => text.Length;
        protected virtual void OnTextChanged(string text, int start, int lengthBefore, int lengthAfter) { }

        public string Hint { get; set; }
        public void SetHint(int resid) => Hint = Resources.GetString(resid);
        public GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Left;
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;
        public bool SingleLine { get; private set; }
        public void SetSingleLine() => SetSingleLine(true);
        public void SetSingleLine(bool singleLine) { SingleLine = singleLine; RequestLayout(); }
        public int MaxLines { get; set; } = int.MaxValue;
        public void SetMaxLines(int maxLines) { MaxLines = maxLines; RequestLayout(); }
        public void SetLines(int lines) { MaxLines = lines; RequestLayout(); }
        public ImeAction ImeOptions { get; set; }
        internal string InputTypeName { get; set; }

        public TextPaint Paint => paint;
        public Typeface Typeface { get => paint.Typeface; set { paint.SetTypeface(value); RequestLayout(); Invalidate(); } }
        public void SetTypeface(Typeface tf) => Typeface = tf;
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = style == TypefaceStyle.Normal ? tf : Typeface.Create(tf, style);

        /// <summary>Text size in pixels; setting it takes scaled pixels (sp), as Android's setTextSize(float).</summary>
        public float TextSize { get => paint.TextSize; set => SetTextSize(ComplexUnitType.Sp, value); }
        public void SetTextSize(ComplexUnitType unit, float size)
        {
            paint.TextSize = TypedValue.ApplyDimension(unit, size, Resources.DisplayMetrics);
            RequestLayout(); Invalidate();
        }

        public Color CurrentTextColor => paint.Color;
        public void SetTextColor(Color color) { paint.Color = color; Invalidate(); }
        public void SetTextColor(int color) => SetTextColor(new Color(color));
        public void SetShadowLayer(float radius, float dx, float dy, Color color) => paint.SetShadowLayer(radius, dx, dy, color);
        public void SetHorizontallyScrolling(bool whether) { }
        public void SetMaxWidth(int maxPixels) { MaxWidth = maxPixels; RequestLayout(); }
        internal int MaxWidth { get; private set; } = int.MaxValue;

        /// <summary>Stand-in helper: the text's editor action (the keyboard's Done key): raises EditorAction.</summary>
        public bool OnEditorAction(ImeAction actionCode)
        {
            var args = new EditorActionEventArgs(false, actionCode, null);
            EditorAction?.Invoke(this, args);
            return args.Handled;
        }

        // ---- measure and draw ----
        private float LineHeight => paint.TextSize * 1.2f;

        private List<string> Lines(int width)
        {
            var lines = new List<string>();
            string shown = text.Length == 0 ? Hint ?? "" : text;
            foreach (string para in shown.Split('\n'))
            {
                if (SingleLine || width <= 0 || paint.MeasureText(para) <= width) { lines.Add(para); }
                else
                {
                    string line = "";
                    foreach (string word in para.Split(' '))
                    {
                        string next = line.Length == 0 ? word : line + " " + word;
                        if (line.Length > 0 && paint.MeasureText(next) > width) { lines.Add(line); line = word; }
                        else line = next;
                    }
                    lines.Add(line);
                }
                if (SingleLine) break;
            }
            if (lines.Count > MaxLines) lines.RemoveRange(MaxLines, lines.Count - MaxLines);
            return lines;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int hp = PaddingLeft + PaddingRight, vp = PaddingTop + PaddingBottom;
            MeasureSpecMode wm = MeasureSpec.GetMode(widthMeasureSpec);
            int limit = wm == MeasureSpecMode.Unspecified ? int.MaxValue : MeasureSpec.GetSize(widthMeasureSpec) - hp;
            limit = Math.Min(limit, MaxWidth);
            float wanted = 0;
            var lines = Lines(limit == int.MaxValue ? 0 : limit);
            foreach (string l in lines) wanted = Math.Max(wanted, paint.MeasureText(l));
            int w = Math.Max((int)Math.Ceiling(wanted) + hp, SuggestedMinimumWidth);
            int h = Math.Max((int)Math.Ceiling(Math.Max(1, lines.Count) * LineHeight) + vp, SuggestedMinimumHeight);
            SetMeasuredDimension(ResolveSize(w, widthMeasureSpec), ResolveSize(h, heightMeasureSpec));
        }

        protected override void OnDraw(Canvas canvas)
        {
            int inner = Width - PaddingLeft - PaddingRight;
            var lines = Lines(inner);
            float total = lines.Count * LineHeight;
            float y = PaddingTop;
            GravityFlags g = TextAlignment == TextAlignment.Center ? GravityFlags.Center : Gravity;
            if ((g & GravityFlags.Bottom) == GravityFlags.Bottom && (g & GravityFlags.FillVertical) != GravityFlags.FillVertical) y = Height - PaddingBottom - total;
            else if ((g & GravityFlags.CenterVertical) != 0 && (g & GravityFlags.Top) != GravityFlags.Top) y = PaddingTop + (Height - PaddingTop - PaddingBottom - total) / 2;
            bool hint = text.Length == 0;
            Color color = paint.Color;
            if (hint) paint.Color = new Color(unchecked((int)0x61000000));
            foreach (string line in lines)
            {
                float w = paint.MeasureText(line);
                float x = PaddingLeft;
                if ((g & GravityFlags.Right) == GravityFlags.Right && (g & GravityFlags.FillHorizontal) != GravityFlags.FillHorizontal) x = Width - PaddingRight - w;
                else if ((g & GravityFlags.CenterHorizontal) != 0 && (g & GravityFlags.Left) != GravityFlags.Left) x = PaddingLeft + (inner - w) / 2;
                canvas.DrawText(line, x, y + paint.TextSize, paint);
                y += LineHeight;
            }
            if (hint) paint.Color = color;
        }
    }

    /// <summary>Editable text: focusable; the host types into it with Text.</summary>
    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Init(); }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Init(); }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Init(); }
        public EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Init(); }

        private void Init() { Focusable = FocusableInTouchMode = true; Clickable = true; }

        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }

        public override string Text
        {
            get => base.Text;
            set { base.Text = value; SelectionStart = SelectionEnd = Math.Min(SelectionStart, base.Text.Length); }
        }

        public void SetSelection(int index) { SelectionStart = SelectionEnd = Math.Clamp(index, 0, base.Text.Length); }
        public void SetSelection(int start, int stop) { SelectionStart = Math.Clamp(start, 0, base.Text.Length); SelectionEnd = Math.Clamp(stop, 0, base.Text.Length); }
        public void SelectAll() { SelectionStart = 0; SelectionEnd = base.Text.Length; }
        public void ExtendSelection(int index) { SelectionEnd = Math.Clamp(index, 0, base.Text.Length); }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { Init(); }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { Init(); }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Init(); }
        public Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Init(); }

        private void Init()
        {
            Clickable = Focusable = true;
            if (Gravity == (GravityFlags.Top | GravityFlags.Left)) Gravity = GravityFlags.Center;
        }
    }

    public abstract class CompoundButton : Button
    {
        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }

        private bool isChecked;

        protected CompoundButton(Context context) : base(context) { }
        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { isChecked = (attrs as XmlAttributeSet)?.Android("checked") == "true"; }
        protected CompoundButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { isChecked = (attrs as XmlAttributeSet)?.Android("checked") == "true"; }
        protected CompoundButton(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public virtual bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                Invalidate();
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public virtual void Toggle() => Checked = !Checked;

        /// <summary>A click toggles, then the click listeners run (as Android).</summary>
        public override bool PerformClick()
        {
            Toggle();
            return base.PerformClick();
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public CheckBox(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
