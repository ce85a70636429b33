/*
 * Holds the main activity's views and the current project view, and builds new projects.
 * CreateNewProject swaps in a fresh AndroidProjectView, forwards its changes to ProjectListener,
 * shows it in the scroll view and binds a new DrawToolController to it. The blank and import paths
 * call it and then add the first layers. Both paths work on the AppState passed as inputs, not on
 * this instance, and read the current project view's size, so a project view must already exist.
 */
using System.Linq;

using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// The main activity's views and the current project, shared by the controllers
    /// </summary>
    public class AppState
    {
        public Activity Activity { get; set; }
        public UIScrollView ScrollView { get; set; }
        public ViewGroup ScrollViewContainer { get; set; }
        public ViewGroup NavigationBar { get; set; }
        public View BottomBar { get; set; }
        public SidePanel SidePanel { get; set; }
        public ImageButton DrawToolButton { get; set; }
        public IProjectListener ProjectListener { get; set; }
        /// <summary>
        /// Set only by CreateNewProject, so it stays null until the first project is made.
        /// </summary>
        public AndroidProjectView ProjectView { get; private set; }
        public DrawToolController DrawToolController { get; private set; }

        /// <summary>
        /// Replace the project view with a new one without layers, the caller adds them
        /// </summary>
        /// <param name="width">Project width</param>
        /// <param name="height">Project height</param>
        /// <param name="resetUndoState">True to delete the undo state of the previous project</param>
        public void CreateNewProject(int width, int height, bool resetUndoState)
        {
            // With resetUndoState false, the old view is replaced without Cleanup and its undo
            // state is left in place.
            if (ProjectView != null && resetUndoState)
            {
                ProjectView.Cleanup();
            }
            AndroidProjectView projectView = new AndroidProjectView(Activity) { LayoutParameters = new ViewGroup.LayoutParams(width, height) };
            ProjectView = projectView;
            projectView.Setup(this);
            // The listener is read when the event fires, so one assigned later still gets it; with
            // none set, the call does nothing.
            projectView.ProjectDidChange += (p) => ProjectListener?.ProjectDidChange();
            ScrollView.ContentView = projectView;
            // A new controller is bound to each new project view, and the stored tool settings are
            // applied before listeners hear of the project.
            DrawToolController = new DrawToolController(DrawToolButton, projectView);
            DrawToolController.UpdateFromSettings();
            ProjectListener?.ProjectWasCreated();
        }

        public void ConfigureBlankProject(AppState inputs, bool transparent)
        {
            UIUtility.ShowNotUndoableConfirm(() =>
            {
                // Nothing happens unless the confirm is accepted. The size comes from the current
                // view's layout parameters, so a blank project keeps the size of the one it
                // replaces.
                int width = inputs.ProjectView.LayoutParameters.Width;
                int height = inputs.ProjectView.LayoutParameters.Height;
                inputs.CreateNewProject(width, height, true);
                inputs.ProjectView.AddColorLayer(null, (transparent ? Color.Transparent : Color.White), width, height);
                inputs.ProjectView.AddDrawLayer(null, width, height);
            }, null);
        }

        public void ImportForNewProject(AppState inputs, bool background)
        {
            ImportProperties properties = new ImportProperties
            {
                Activity = inputs.Activity,
                Code = (background ? IntentController.CodeSelectPhotoBackground : IntentController.CodeSelectPhotoForeground),
                SolidColorWidth = inputs.ProjectView.Width,
                SolidColorHeight = inputs.ProjectView.Height,
                ImportAction = (result) =>
                {
                    // Only the first imported bitmap is used. When there is none, the current
                    // project is left untouched. Otherwise the new project takes the bitmap's
                    // size.
                    Bitmap bitmap = result.Bitmaps.FirstOrDefault();
                    if (bitmap == null)
                    {
                        return;
                    }
                    inputs.CreateNewProject(bitmap.Width, bitmap.Height, true);
                    if (background)
                    {
                        // draw on top of the photo
                        inputs.ProjectView.AddImageLayer(null, bitmap);
                        inputs.ProjectView.AddDrawLayer(null, bitmap.Width, bitmap.Height);
                    }
                    else
                    {
                        // edit the photo
                        inputs.ProjectView.AddColorLayer(null, Color.White, bitmap.Width, bitmap.Height);
                        inputs.ProjectView.AddDrawLayer(null, bitmap);
                    }
                }
            };
            IntentController.Instance.ImportPhoto(properties);
        }
    }
}
