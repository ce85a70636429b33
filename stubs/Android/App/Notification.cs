// Stands in for Android.App.Notification (+Builder), NotificationManager, PendingIntent and TaskStackBuilder: a posted notification is recorded in AndroidStub.Host.Notifications and printed with its actions; nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.Text;
using Android.Content;

namespace Android.App
{
    [Flags] public enum PendingIntentFlags { OneShot = 0x40000000, NoCreate = 0x20000000, CancelCurrent = 0x10000000, UpdateCurrent = 0x8000000, Immutable = 0x4000000 }

    public class PendingIntent : Java.Lang.Object
    {
        private PendingIntent(Intent intent, int requestCode) { Intent = intent; RequestCode = requestCode; }
        public Intent Intent { get; }
        public int RequestCode { get; }
        /// <summary>
        /// Flags are ignored and each call gives a new object, so UpdateCurrent, CancelCurrent and
        /// NoCreate have no effect here.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent, requestCode);
        public override string ToString() => Intent?.ToString();
    }

    public class TaskStackBuilder : Java.Lang.Object
    {
        private readonly List<Intent> intents = new List<Intent>();
        public static TaskStackBuilder Create(Context context) => new TaskStackBuilder();
        /// <summary>
        /// The parent stack is ignored, and the pending intent opens only the last intent added,
        /// not the whole stack as on Android.
        /// </summary>
        public TaskStackBuilder AddParentStack(Java.Lang.Class sourceActivityClass) => this;
        public TaskStackBuilder AddParentStack(Type sourceActivityClass) => this;
        public TaskStackBuilder AddNextIntent(Intent nextIntent) { intents.Add(nextIntent); return this; }
        public PendingIntent GetPendingIntent(int requestCode, PendingIntentFlags flags) =>
            PendingIntent.GetActivity(null, requestCode, intents.Count == 0 ? null : intents[intents.Count - 1], flags);
    }

    public class Notification : Java.Lang.Object
    {
        public const int PriorityHigh = 1;

        public sealed class Action : Java.Lang.Object
        {
            public Action(int icon, string title, PendingIntent intent) { Icon = icon; Title = title; Intent = intent; }
            public int Icon { get; }
            public string Title { get; }
            public PendingIntent Intent { get; }
        }

        public int Id { get; internal set; }
        public string ContentTitle { get; internal set; }
        public string ContentText { get; internal set; }
        public int SmallIcon { get; internal set; }
        public int Priority { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
        public List<Action> Actions { get; } = new List<Action>();

        public override string ToString()
        {
            var sb = new StringBuilder(ContentTitle).Append(": ").Append(ContentText);
            foreach (Action a in Actions) { sb.Append("\n  action: ").Append(a.Title).Append(" -> ").Append(a.Intent); }
            if (ContentIntent != null) { sb.Append("\n  on tap -> ").Append(ContentIntent); }
            return sb.ToString();
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Notification n = new Notification();
            public Builder(Context context) { }
            public Builder(Context context, string channelId) { }
            public Builder SetSmallIcon(int icon) { n.SmallIcon = icon; return this; }
            public Builder SetContentTitle(string title) { n.ContentTitle = title; return this; }
            public Builder SetContentText(string text) { n.ContentText = text; return this; }
            public Builder SetPriority(int priority) { n.Priority = priority; return this; }
            public Builder SetVibrate(long[] pattern) => this;
            public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
            public Builder AddAction(int icon, string title, PendingIntent intent) { n.Actions.Add(new Action(icon, title, intent)); return this; }
            /// <summary>
            /// Each Build returns the same Notification, so later builder calls change
            /// notifications already built or posted, unlike Android, which builds a new one each
            /// time.
            /// </summary>
            public Notification Build() => n;
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        public void Notify(int id, Notification notification)
        {
            notification.Id = id;
            AndroidStub.Host.Notifications.Add(notification);
            AndroidStub.Host.Print("notification: " + notification);
        }

        public void Cancel(int id)
        {
            AndroidStub.Host.Notifications.RemoveAll(n => n.Id == id);
            AndroidStub.Host.Print("notification removed");
        }
    }
}

namespace Android
{
    /// <summary>Android's own resources the app names (system icons and item layouts): ids only.</summary>
    public sealed class Resource
    {
        public sealed class Drawable
        {
            public const int IcDelete = 17301564;
            public const int IcMenuEdit = 17301566;
            public const int IcMenuGallery = 17301567;
            public const int IcMenuShare = 17301586;
        }

        public sealed class Layout
        {
            public const int SimpleSpinnerItem = 17367048;
        }
    }
}
