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
        private bool singleLine;

        public TextView(Context context) : base(context) { Init(); }
        public TextView(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Init();
            if (!(attrs is XmlAttributeSet a)) return;
            string v;
            if ((v = a.Android("textSize")) != null) paint.TextSize = XmlAttributeSet.DimensionF(v) ?? paint.TextSize;
            if ((v = a.Android("textColor")) != null) paint.Color = a.ResolveColor(v) ?? paint.Color;
            if ((v = a.Android("gravity")) != null) Gravity = XmlAttributeSet.ParseGravity(v);
            if ((v = a.Android("textStyle")) != null && v.Contains("bold")) paint.SetTypeface(Typeface.Create(Typeface.Default, TypefaceStyle.Bold));
            singleLine = a.Android("singleLine") == "true" || a.Android("maxLines") == "1";
            text = a.ResolveString(a.Android("text")) ?? "";
        }

        private void Init()
        {
            paint.TextSize = 14f * Resources.DisplayMetrics.ScaledDensity;
            paint.Color = new Color(unchecked((int)0xDE000000));
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        /// <summary>
        /// Nothing here raises EditorAction, unlike Android, where it fires when the keyboard's
        /// action key (Done, Next, Go and such) is pressed.
        /// </summary>
        public event EventHandler<EditorActionEventArgs> EditorAction;

        /// <summary>Setting the text raises TextChanged, as Android's text watchers hear every setText.</summary>
        public virtual string Text
        {
            get => text;
            set
            {
                value ??= "";
                string old = text;
                text = value;
                TextChanged?.Invoke(this, new TextChangedEventArgs(value, 0, old.Length, value.Length));
                if (old.Length != value.Length) RequestLayout();
            }
        }

        public GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Left;
        public void SetSingleLine(bool singleLine) { this.singleLine = singleLine; RequestLayout(); }
        public Typeface Typeface { get => paint.Typeface; set { paint.SetTypeface(value); RequestLayout(); } }
        public float TextSize => paint.TextSize;
        public void SetTextSize(ComplexUnitType unit, float size)
        {
            DisplayMetrics m = Resources.DisplayMetrics;
            // Any other unit is taken as pixels here, while Android also converts points, inches
            // and millimetres.
            paint.TextSize = unit == ComplexUnitType.Dip ? size * m.Density : unit == ComplexUnitType.Sp ? size * m.ScaledDensity : size;
            RequestLayout();
        }
        public void SetTextColor(Color color) => paint.Color = color;

        // ---- measure and draw: lines broken at spaces within the width ----
        private float LineHeight => paint.TextSize * 1.2f;

        private List<string> Lines(int width)
        {
            var lines = new List<string>();
            foreach (string para in text.Split('\n'))
            {
                string line = "";
                foreach (string word in singleLine || width <= 0 ? new[] { para } : para.Split(' '))
                {
                    string next = line.Length == 0 ? word : line + " " + word;
                    if (line.Length > 0 && paint.MeasureText(next) > width) { lines.Add(line); line = word; } else line = next;
                }
                lines.Add(line);
                if (singleLine) break;
            }
            return lines;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int hp = PaddingLeft + PaddingRight;
            int limit = MeasureSpec.GetMode(widthMeasureSpec) == MeasureSpecMode.Unspecified ? 0 : MeasureSpec.GetSize(widthMeasureSpec) - hp;
            var lines = Lines(limit);
            float wanted = 0;
            foreach (string l in lines) wanted = Math.Max(wanted, paint.MeasureText(l));
            SetMeasuredDimension(ResolveSize((int)Math.Ceiling(wanted) + hp, widthMeasureSpec),
                ResolveSize((int)Math.Ceiling(lines.Count * LineHeight) + PaddingTop + PaddingBottom, heightMeasureSpec));
        }

        protected override void OnDraw(Canvas canvas)
        {
            var lines = Lines(Width - PaddingLeft - PaddingRight);
            GravityFlags g = TextAlignment == TextAlignment.Center ? GravityFlags.Center : Gravity;
            float y = FrameLayout.Place(g, true, PaddingTop, Height - PaddingBottom, (int)(lines.Count * LineHeight), 0, 0);
            foreach (string line in lines)
            {
                float x = FrameLayout.Place(g, false, PaddingLeft, Width - PaddingRight, (int)paint.MeasureText(line), 0, 0);
                canvas.DrawText(line, x, y + paint.TextSize, paint);
                y += LineHeight;
            }
        }
    }

    /// <summary>Editable text: takes the focus on touch; the host types into it through Text.</summary>
    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Init(); }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Init(); }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Init(); }

        private void Init() { Focusable = FocusableInTouchMode = Clickable = true; }

        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }

        public override string Text
        {
            get => base.Text;
            set { base.Text = value; SelectionStart = SelectionEnd = base.Text.Length; }
        }

        /// <summary>
        /// Clamps an index outside the text to its ends, unlike Android, which throws
        /// IndexOutOfBoundsException.
        /// </summary>
        public void SetSelection(int index) { SelectionStart = SelectionEnd = Math.Clamp(index, 0, base.Text.Length); }
        public void SelectAll() { SelectionStart = 0; SelectionEnd = base.Text.Length; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { Init(); }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { Init(); }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Init(); }

        private void Init()
        {
            Clickable = Focusable = true;
            if (Gravity == (GravityFlags.Top | GravityFlags.Left)) Gravity = GravityFlags.Center;
        }
    }

    public abstract class CompoundButton : Button
    {
        protected CompoundButton(Context context) : base(context) { }
        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { Checked = (attrs as XmlAttributeSet)?.Android("checked") == "true"; }

        public virtual bool Checked { get; set; }

        /// <summary>A click toggles, then the click listeners run (as Android).</summary>
        public override bool PerformClick()
        {
            Checked = !Checked;
            return base.PerformClick();
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
