// Stands in for Android.App.Dialog, AlertDialog (+Builder) and ProgressDialog: a shown dialog is recorded in AndroidStub.Host.Dialogs and printed with its options and buttons, which the host presses (`option N`, `button N`).
using System;
using System.Collections.Generic;
using System.Text;
using Android.Content;
using Android.Views;

namespace Android.App
{
    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        private Window window;

        public Dialog(Context context) { Context = context; }
        public Context Context { get; }
        public Window Window => window ??= new Window(Context, false);
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;
        public string Title { get; set; }

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;

        public void SetCancelable(bool flag) => Cancelable = flag;
        public virtual void SetTitle(string title) => Title = title;
        public virtual void SetTitle(int titleId) => Title = Context.Resources.GetString(titleId);
        public void SetContentView(View view) { HasContent = true; Window.SetContentView(view); }
        public void SetContentView(int layoutResID) { HasContent = true; Window.SetContentView(layoutResID); }
        private bool HasContent { get; set; }
        public View FindViewById(int id) => Window.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => Window.FindViewById(id) as T;

        public virtual void Show()
        {
            if (IsShowing) { return; }
            IsShowing = true;
            AndroidStub.Host.Dialogs.Add(this);
            if (HasContent)
            {
                AndroidStub.ViewRoot root = AndroidStub.ViewRoot.Attach(Window.DecorView);
                root.HeightSpec = -2;
            }
            AndroidStub.Host.Print(Describe());
        }

        public virtual void Dismiss()
        {
            if (!IsShowing) { return; }
            IsShowing = false;
            AndroidStub.Host.Dialogs.Remove(this);
            if (Window.PeekDecorView() != null) { AndroidStub.ViewRoot.Detach(Window.DecorView); }
            OnDismissed();
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Cancel()
        {
            if (!IsShowing) { return; }
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        protected virtual void OnDismissed() { }

        /// <summary>What the screen shows of the dialog: title, message, numbered options and buttons.</summary>
        public virtual string Describe() => "dialog: " + Title;
    }

    public class AlertDialog : Dialog
    {
        private sealed class Button { public string Text; public int Which; public EventHandler<DialogClickEventArgs> Handler; }

        private readonly List<Button> buttons = new List<Button>();
        private string[] items;
        private EventHandler<DialogClickEventArgs> itemsHandler;

        protected AlertDialog(Context context) : base(context) { }

        public string Message { get; private set; }
        public View View { get; private set; }
        public IReadOnlyList<string> Options => items ?? new string[0];

        public void SetMessage(string message) => Message = message;
        public void SetView(View view) { View = view; SetContentView(view); }

        private void SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
        {
            buttons.RemoveAll(b => b.Which == which);
            buttons.Add(new Button { Which = which, Text = text, Handler = handler });
            buttons.Sort((a, b) => b.Which.CompareTo(a.Which)); // positive, negative, neutral
        }

        /// <summary>Presses button n (1-based, in the printed order): the dialog closes and the button's handler runs.</summary>
        public bool PressButton(int n)
        {
            if (n < 1 || n > buttons.Count) { return false; }
            Button b = buttons[n - 1];
            Dismiss();
            b.Handler?.Invoke(this, new DialogClickEventArgs(b.Which));
            return true;
        }

        /// <summary>Chooses option n (1-based) of the item list: the dialog closes and the handler gets Which = n - 1.</summary>
        public bool ChooseOption(int n)
        {
            if (items == null || n < 1 || n > items.Length) { return false; }
            Dismiss();
            itemsHandler?.Invoke(this, new DialogClickEventArgs(n - 1));
            return true;
        }

        public override string Describe()
        {
            var sb = new StringBuilder("dialog: " + Title);
            if (!string.IsNullOrEmpty(Message)) { sb.Append("\n  ").Append(Message); }
            if (View != null) { sb.Append("\n  (a view; `views` shows it)"); }
            for (int i = 0; items != null && i < items.Length; i++) { sb.Append("\n  option ").Append(i + 1).Append(": ").Append(items[i]); }
            for (int i = 0; i < buttons.Count; i++) { sb.Append("\n  button ").Append(i + 1).Append(": ").Append(buttons[i].Text); }
            return sb.ToString();
        }

        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog dialog;

            public Builder(Context context) { dialog = new AlertDialog(context); }
            /// <summary>
            /// The theme resource id is dropped here, whereas Android builds the dialog with that
            /// theme.
            /// </summary>
            public Builder(Context context, int themeResId) : this(context) { }
            public Context Context => dialog.Context;

            private string Text(int resId) => dialog.Context.Resources.GetString(resId);
            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetTitle(int titleId) => SetTitle(Text(titleId));
            public Builder SetMessage(string message) { dialog.Message = message; return this; }
            public Builder SetMessage(int messageId) => SetMessage(Text(messageId));
            public Builder SetView(View view) { dialog.SetView(view); return this; }
            public Builder SetCancelable(bool cancelable) { dialog.SetCancelable(cancelable); return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { dialog.items = items; dialog.itemsHandler = handler; return this; }
            public Builder SetItems(int itemsId, EventHandler<DialogClickEventArgs> handler) => SetItems(dialog.Context.Resources.GetStringArray(itemsId), handler);
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(DialogButtonType.Positive, text, handler); return this; }
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(Text(textId), handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(DialogButtonType.Negative, text, handler); return this; }
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(Text(textId), handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { dialog.SetButton(DialogButtonType.Neutral, text, handler); return this; }
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNeutralButton(Text(textId), handler);
            /// <summary>
            /// Create returns the same dialog on every call, so later builder calls still change
            /// it, whereas Android builds a new AlertDialog on each Create.
            /// </summary>
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        /// <summary>
        /// This constructor makes the dialog not cancelable, whereas a ProgressDialog made by
        /// Android's constructor stays cancelable like any Dialog.
        /// </summary>
        public ProgressDialog(Context context) : base(context) { SetCancelable(false); }

        public bool Indeterminate { get; set; } = true;
        public int Progress { get; set; }
        public int Max { get; set; } = 100;

        public static ProgressDialog Show(Context context, string title, string message) => Show(context, title, message, true, false);
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate) => Show(context, title, message, indeterminate, false);
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate, bool cancelable)
        {
            var d = new ProgressDialog(context) { Title = title, Indeterminate = indeterminate };
            d.SetMessage(message);
            d.SetCancelable(cancelable);
            d.Show();
            return d;
        }

        public override string Describe() => "progress: " + Title + (string.IsNullOrEmpty(Message) ? string.Empty : " (" + Message + ")");
        protected override void OnDismissed() => AndroidStub.Host.Print("progress closed: " + Title);
    }
}
