/*
 * Gives IntentController's request codes a second set of names. Each constant is the same
 * compile-time int as its IntentController source, so either name matches the same result.
 */
namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Activity request codes, routed by BaseActivity.OnActivityResult
    /// </summary>
    public static class Globals
    {
        public const int RequestCodeGallery = IntentController.CodeSelectPhotoForeground;
        public const int RequestCodeDraw = IntentController.CodeSelectPhotoBackground;
        public const int RequestCodeSave = IntentController.CodeSharePhoto;
        public const int RequestCodeImageEditor = IntentController.CodeSelectPhotoOther;
        public const int RequestCodeCrop = IntentController.CodeSelectPhotoColor;
        public const int RequestCodeTwitter = IntentController.CodeFrame;
        public const int RequestCodeFacebook = IntentController.CodeFilterForeground;
        public const int RequestCodeTumblr = IntentController.CodeFilterBackground;
        public const int RequestCodeText = IntentController.CodeRecordScreen;
    }
}
