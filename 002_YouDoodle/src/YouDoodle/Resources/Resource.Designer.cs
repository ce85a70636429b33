#pragma warning disable 1591

namespace com.digitalruby.youdoodle {
	
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
		}
		
		public class Animation {
			
			// aapt resource value: 0x7f040000
			public const int fade_in = 2130968576;
			
			// aapt resource value: 0x7f040001
			public const int fade_out = 2130968577;
			
			// aapt resource value: 0x7f040002
			public const int slide_down = 2130968578;
			
			// aapt resource value: 0x7f040003
			public const int slide_up = 2130968579;
			
			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation() {
			}
		}
		
		public class Array {
			
			// aapt resource value: 0x7f0a0000
			public const int ScreenRecorderResolutions = 2131361792;
			
			static Array() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Array() {
			}
		}
		
		public class Attribute {
			
			// aapt resource value: 0x7f010009
			public const int Caption = 2130771977;
			
			// aapt resource value: 0x7f01000b
			public const int IsInteger = 2130771979;
			
			// aapt resource value: 0x7f01000a
			public const int ShowCircle = 2130771978;
			
			// aapt resource value: 0x7f01000d
			public const int Source = 2130771981;
			
			// aapt resource value: 0x7f01000c
			public const int Text = 2130771980;
			
			// aapt resource value: 0x7f010006
			public const int adSize = 2130771974;
			
			// aapt resource value: 0x7f010007
			public const int adSizes = 2130771975;
			
			// aapt resource value: 0x7f010008
			public const int adUnitId = 2130771976;
			
			// aapt resource value: 0x7f010012
			public const int attr_image = 2130771986;
			
			// aapt resource value: 0x7f010011
			public const int attr_text = 2130771985;
			
			// aapt resource value: 0x7f010003
			public const int buttonSize = 2130771971;
			
			// aapt resource value: 0x7f01000e
			public const int caption = 2130771982;
			
			// aapt resource value: 0x7f010002
			public const int circleCrop = 2130771970;
			
			// aapt resource value: 0x7f010004
			public const int colorScheme = 2130771972;
			
			// aapt resource value: 0x7f010001
			public const int imageAspectRatio = 2130771969;
			
			// aapt resource value: 0x7f010000
			public const int imageAspectRatioAdjust = 2130771968;
			
			// aapt resource value: 0x7f010010
			public const int integerValue = 2130771984;
			
			// aapt resource value: 0x7f010005
			public const int scopeUris = 2130771973;
			
			// aapt resource value: 0x7f01000f
			public const int showCircle = 2130771983;
			
			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public class Color {
			
			// aapt resource value: 0x7f080008
			public const int common_action_bar_splitter = 2131230728;
			
			// aapt resource value: 0x7f080014
			public const int common_google_signin_btn_text_dark = 2131230740;
			
			// aapt resource value: 0x7f080009
			public const int common_google_signin_btn_text_dark_default = 2131230729;
			
			// aapt resource value: 0x7f08000b
			public const int common_google_signin_btn_text_dark_disabled = 2131230731;
			
			// aapt resource value: 0x7f08000c
			public const int common_google_signin_btn_text_dark_focused = 2131230732;
			
			// aapt resource value: 0x7f08000a
			public const int common_google_signin_btn_text_dark_pressed = 2131230730;
			
			// aapt resource value: 0x7f080015
			public const int common_google_signin_btn_text_light = 2131230741;
			
			// aapt resource value: 0x7f08000d
			public const int common_google_signin_btn_text_light_default = 2131230733;
			
			// aapt resource value: 0x7f08000f
			public const int common_google_signin_btn_text_light_disabled = 2131230735;
			
			// aapt resource value: 0x7f080010
			public const int common_google_signin_btn_text_light_focused = 2131230736;
			
			// aapt resource value: 0x7f08000e
			public const int common_google_signin_btn_text_light_pressed = 2131230734;
			
			// aapt resource value: 0x7f080016
			public const int common_plus_signin_btn_text_dark = 2131230742;
			
			// aapt resource value: 0x7f080000
			public const int common_plus_signin_btn_text_dark_default = 2131230720;
			
			// aapt resource value: 0x7f080002
			public const int common_plus_signin_btn_text_dark_disabled = 2131230722;
			
			// aapt resource value: 0x7f080003
			public const int common_plus_signin_btn_text_dark_focused = 2131230723;
			
			// aapt resource value: 0x7f080001
			public const int common_plus_signin_btn_text_dark_pressed = 2131230721;
			
			// aapt resource value: 0x7f080017
			public const int common_plus_signin_btn_text_light = 2131230743;
			
			// aapt resource value: 0x7f080004
			public const int common_plus_signin_btn_text_light_default = 2131230724;
			
			// aapt resource value: 0x7f080006
			public const int common_plus_signin_btn_text_light_disabled = 2131230726;
			
			// aapt resource value: 0x7f080007
			public const int common_plus_signin_btn_text_light_focused = 2131230727;
			
			// aapt resource value: 0x7f080005
			public const int common_plus_signin_btn_text_light_pressed = 2131230725;
			
			// aapt resource value: 0x7f080013
			public const int label_color = 2131230739;
			
			// aapt resource value: 0x7f080011
			public const int modal_background = 2131230737;
			
			// aapt resource value: 0x7f080012
			public const int navigation_bar_background = 2131230738;
			
			// aapt resource value: 0x7f080018
			public const int white = 2131230744;
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int action_bar_drawable = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int app_icon = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int background_transparency = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int background_transparency_small = 2130837507;
			
			// aapt resource value: 0x7f0200e7
			public const int Border = 2130837735;
			
			// aapt resource value: 0x7f020004
			public const int border = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int border_bottom = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int border_left = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int border_thin = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int border_top = 2130837512;
			
			// aapt resource value: 0x7f0200ed
			public const int bottombarbutton = 2130837741;
			
			// aapt resource value: 0x7f0200ee
			public const int bottombarselected = 2130837742;
			
			// aapt resource value: 0x7f0200ef
			public const int cancel = 2130837743;
			
			// aapt resource value: 0x7f020009
			public const int common_full_open_on_phone = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int common_google_signin_btn_icon_dark = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int common_google_signin_btn_icon_dark_disabled = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int common_google_signin_btn_icon_dark_focused = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int common_google_signin_btn_icon_dark_normal = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int common_google_signin_btn_icon_dark_pressed = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int common_google_signin_btn_icon_light = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int common_google_signin_btn_icon_light_disabled = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int common_google_signin_btn_icon_light_focused = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int common_google_signin_btn_icon_light_normal = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int common_google_signin_btn_icon_light_pressed = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int common_google_signin_btn_text_dark = 2130837524;
			
			// aapt resource value: 0x7f020015
			public const int common_google_signin_btn_text_dark_disabled = 2130837525;
			
			// aapt resource value: 0x7f020016
			public const int common_google_signin_btn_text_dark_focused = 2130837526;
			
			// aapt resource value: 0x7f020017
			public const int common_google_signin_btn_text_dark_normal = 2130837527;
			
			// aapt resource value: 0x7f020018
			public const int common_google_signin_btn_text_dark_pressed = 2130837528;
			
			// aapt resource value: 0x7f020019
			public const int common_google_signin_btn_text_light = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public const int common_google_signin_btn_text_light_disabled = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public const int common_google_signin_btn_text_light_focused = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public const int common_google_signin_btn_text_light_normal = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public const int common_google_signin_btn_text_light_pressed = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public const int common_ic_googleplayservices = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public const int common_plus_signin_btn_icon_dark = 2130837535;
			
			// aapt resource value: 0x7f020020
			public const int common_plus_signin_btn_icon_dark_disabled = 2130837536;
			
			// aapt resource value: 0x7f020021
			public const int common_plus_signin_btn_icon_dark_focused = 2130837537;
			
			// aapt resource value: 0x7f020022
			public const int common_plus_signin_btn_icon_dark_normal = 2130837538;
			
			// aapt resource value: 0x7f020023
			public const int common_plus_signin_btn_icon_dark_pressed = 2130837539;
			
			// aapt resource value: 0x7f020024
			public const int common_plus_signin_btn_icon_light = 2130837540;
			
			// aapt resource value: 0x7f020025
			public const int common_plus_signin_btn_icon_light_disabled = 2130837541;
			
			// aapt resource value: 0x7f020026
			public const int common_plus_signin_btn_icon_light_focused = 2130837542;
			
			// aapt resource value: 0x7f020027
			public const int common_plus_signin_btn_icon_light_normal = 2130837543;
			
			// aapt resource value: 0x7f020028
			public const int common_plus_signin_btn_icon_light_pressed = 2130837544;
			
			// aapt resource value: 0x7f020029
			public const int common_plus_signin_btn_text_dark = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public const int common_plus_signin_btn_text_dark_disabled = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public const int common_plus_signin_btn_text_dark_focused = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public const int common_plus_signin_btn_text_dark_normal = 2130837548;
			
			// aapt resource value: 0x7f02002d
			public const int common_plus_signin_btn_text_dark_pressed = 2130837549;
			
			// aapt resource value: 0x7f02002e
			public const int common_plus_signin_btn_text_light = 2130837550;
			
			// aapt resource value: 0x7f02002f
			public const int common_plus_signin_btn_text_light_disabled = 2130837551;
			
			// aapt resource value: 0x7f020030
			public const int common_plus_signin_btn_text_light_focused = 2130837552;
			
			// aapt resource value: 0x7f020031
			public const int common_plus_signin_btn_text_light_normal = 2130837553;
			
			// aapt resource value: 0x7f020032
			public const int common_plus_signin_btn_text_light_pressed = 2130837554;
			
			// aapt resource value: 0x7f0200e8
			public const int DarkTransparentGrid = 2130837736;
			
			// aapt resource value: 0x7f020033
			public const int drcolorpicker_add_to_favorites = 2130837555;
			
			// aapt resource value: 0x7f020034
			public const int drcolorpicker_brightnessguide = 2130837556;
			
			// aapt resource value: 0x7f020035
			public const int drcolorpicker_checkerboard = 2130837557;
			
			// aapt resource value: 0x7f020036
			public const int drcolorpicker_color_bar = 2130837558;
			
			// aapt resource value: 0x7f020037
			public const int drcolorpicker_colormap = 2130837559;
			
			// aapt resource value: 0x7f020038
			public const int drcolorpicker_favorites_light = 2130837560;
			
			// aapt resource value: 0x7f020039
			public const int drcolorpicker_hue_v3_light = 2130837561;
			
			// aapt resource value: 0x7f02003a
			public const int drcolorpicker_import_light = 2130837562;
			
			// aapt resource value: 0x7f02003b
			public const int drcolorpicker_wheel_light = 2130837563;
			
			// aapt resource value: 0x7f0200f0
			public const int erasepalette = 2130837744;
			
			// aapt resource value: 0x7f02003c
			public const int Icon = 2130837564;
			
			// aapt resource value: 0x7f0200f1
			public const int icon = 2130837745;
			
			// aapt resource value: 0x7f02003d
			public const int icon_video_camera = 2130837565;
			
			// aapt resource value: 0x7f0200e9
			public const int MoreView = 2130837737;
			
			// aapt resource value: 0x7f0200ea
			public const int ResizeRotateDoodleIcon = 2130837738;
			
			// aapt resource value: 0x7f0200eb
			public const int ScaleDoodleIcon = 2130837739;
			
			// aapt resource value: 0x7f0200f2
			public const int spinner = 2130837746;
			
			// aapt resource value: 0x7f02003e
			public const int text_button = 2130837566;
			
			// aapt resource value: 0x7f02003f
			public const int theme_light_air_brush = 2130837567;
			
			// aapt resource value: 0x7f020040
			public const int theme_light_air_brush_small = 2130837568;
			
			// aapt resource value: 0x7f020041
			public const int theme_light_aspect_ratio = 2130837569;
			
			// aapt resource value: 0x7f020042
			public const int theme_light_background = 2130837570;
			
			// aapt resource value: 0x7f020043
			public const int theme_light_blender = 2130837571;
			
			// aapt resource value: 0x7f020044
			public const int theme_light_blur = 2130837572;
			
			// aapt resource value: 0x7f020045
			public const int theme_light_blur_small = 2130837573;
			
			// aapt resource value: 0x7f020046
			public const int theme_light_brush = 2130837574;
			
			// aapt resource value: 0x7f020047
			public const int theme_light_brush_small = 2130837575;
			
			// aapt resource value: 0x7f020048
			public const int theme_light_bucket = 2130837576;
			
			// aapt resource value: 0x7f020049
			public const int theme_light_bucket_small = 2130837577;
			
			// aapt resource value: 0x7f02004a
			public const int theme_light_calligraphy_pen = 2130837578;
			
			// aapt resource value: 0x7f02004b
			public const int theme_light_calligraphy_pen_small = 2130837579;
			
			// aapt resource value: 0x7f02004c
			public const int theme_light_camera = 2130837580;
			
			// aapt resource value: 0x7f02004d
			public const int theme_light_cancel_hud = 2130837581;
			
			// aapt resource value: 0x7f02004e
			public const int theme_light_center_justify = 2130837582;
			
			// aapt resource value: 0x7f02004f
			public const int theme_light_chalk = 2130837583;
			
			// aapt resource value: 0x7f020050
			public const int theme_light_chalk_small = 2130837584;
			
			// aapt resource value: 0x7f020051
			public const int theme_light_change_background = 2130837585;
			
			// aapt resource value: 0x7f020052
			public const int theme_light_circle_cc_justify = 2130837586;
			
			// aapt resource value: 0x7f020053
			public const int theme_light_circle_justify = 2130837587;
			
			// aapt resource value: 0x7f020054
			public const int theme_light_clear = 2130837588;
			
			// aapt resource value: 0x7f020055
			public const int theme_light_clone_stamp = 2130837589;
			
			// aapt resource value: 0x7f020056
			public const int theme_light_clone_stamp_small = 2130837590;
			
			// aapt resource value: 0x7f020057
			public const int theme_light_colorwheel = 2130837591;
			
			// aapt resource value: 0x7f020058
			public const int theme_light_crop = 2130837592;
			
			// aapt resource value: 0x7f020059
			public const int theme_light_crop_big = 2130837593;
			
			// aapt resource value: 0x7f02005a
			public const int theme_light_draw_with_peers = 2130837594;
			
			// aapt resource value: 0x7f02005b
			public const int theme_light_dropper = 2130837595;
			
			// aapt resource value: 0x7f02005c
			public const int theme_light_dropper_small = 2130837596;
			
			// aapt resource value: 0x7f02005d
			public const int theme_light_effects = 2130837597;
			
			// aapt resource value: 0x7f02005e
			public const int theme_light_eraser = 2130837598;
			
			// aapt resource value: 0x7f02005f
			public const int theme_light_eraser_small = 2130837599;
			
			// aapt resource value: 0x7f020060
			public const int theme_light_export = 2130837600;
			
			// aapt resource value: 0x7f020061
			public const int theme_light_filter_amatorka = 2130837601;
			
			// aapt resource value: 0x7f020062
			public const int theme_light_filter_autoenhance = 2130837602;
			
			// aapt resource value: 0x7f020063
			public const int theme_light_filter_bandw = 2130837603;
			
			// aapt resource value: 0x7f020064
			public const int theme_light_filter_blur = 2130837604;
			
			// aapt resource value: 0x7f020065
			public const int theme_light_filter_brightness = 2130837605;
			
			// aapt resource value: 0x7f020066
			public const int theme_light_filter_bulge = 2130837606;
			
			// aapt resource value: 0x7f020067
			public const int theme_light_filter_color = 2130837607;
			
			// aapt resource value: 0x7f020068
			public const int theme_light_filter_contrast = 2130837608;
			
			// aapt resource value: 0x7f020069
			public const int theme_light_filter_edges = 2130837609;
			
			// aapt resource value: 0x7f02006a
			public const int theme_light_filter_elegance = 2130837610;
			
			// aapt resource value: 0x7f02006b
			public const int theme_light_filter_emboss = 2130837611;
			
			// aapt resource value: 0x7f02006c
			public const int theme_light_filter_etikate = 2130837612;
			
			// aapt resource value: 0x7f02006d
			public const int theme_light_filter_exposure = 2130837613;
			
			// aapt resource value: 0x7f02006e
			public const int theme_light_filter_gamma = 2130837614;
			
			// aapt resource value: 0x7f02006f
			public const int theme_light_filter_gray = 2130837615;
			
			// aapt resource value: 0x7f020070
			public const int theme_light_filter_hue = 2130837616;
			
			// aapt resource value: 0x7f020071
			public const int theme_light_filter_invert = 2130837617;
			
			// aapt resource value: 0x7f020072
			public const int theme_light_filter_oil = 2130837618;
			
			// aapt resource value: 0x7f020073
			public const int theme_light_filter_opacity = 2130837619;
			
			// aapt resource value: 0x7f020074
			public const int theme_light_filter_pixels = 2130837620;
			
			// aapt resource value: 0x7f020075
			public const int theme_light_filter_polkadot = 2130837621;
			
			// aapt resource value: 0x7f020076
			public const int theme_light_filter_posterize = 2130837622;
			
			// aapt resource value: 0x7f020077
			public const int theme_light_filter_rgb = 2130837623;
			
			// aapt resource value: 0x7f020078
			public const int theme_light_filter_saturation = 2130837624;
			
			// aapt resource value: 0x7f020079
			public const int theme_light_filter_sepia = 2130837625;
			
			// aapt resource value: 0x7f02007a
			public const int theme_light_filter_sharpen = 2130837626;
			
			// aapt resource value: 0x7f02007b
			public const int theme_light_filter_sketch = 2130837627;
			
			// aapt resource value: 0x7f02007c
			public const int theme_light_filter_sphere = 2130837628;
			
			// aapt resource value: 0x7f02007d
			public const int theme_light_filter_stretch = 2130837629;
			
			// aapt resource value: 0x7f02007e
			public const int theme_light_filter_swirl = 2130837630;
			
			// aapt resource value: 0x7f02007f
			public const int theme_light_filter_tint = 2130837631;
			
			// aapt resource value: 0x7f020080
			public const int theme_light_filter_toon = 2130837632;
			
			// aapt resource value: 0x7f020081
			public const int theme_light_filter_vignette = 2130837633;
			
			// aapt resource value: 0x7f020082
			public const int theme_light_flip_horizontal = 2130837634;
			
			// aapt resource value: 0x7f020083
			public const int theme_light_flip_vertical = 2130837635;
			
			// aapt resource value: 0x7f020084
			public const int theme_light_frame = 2130837636;
			
			// aapt resource value: 0x7f020085
			public const int theme_light_full_justify = 2130837637;
			
			// aapt resource value: 0x7f020086
			public const int theme_light_gradient = 2130837638;
			
			// aapt resource value: 0x7f020087
			public const int theme_light_grid = 2130837639;
			
			// aapt resource value: 0x7f020088
			public const int theme_light_icon_big_smile = 2130837640;
			
			// aapt resource value: 0x7f020089
			public const int theme_light_icon_dropbox = 2130837641;
			
			// aapt resource value: 0x7f02008a
			public const int theme_light_icon_facebook = 2130837642;
			
			// aapt resource value: 0x7f02008b
			public const int theme_light_icon_faq = 2130837643;
			
			// aapt resource value: 0x7f02008c
			public const int theme_light_icon_flickr = 2130837644;
			
			// aapt resource value: 0x7f02008d
			public const int theme_light_icon_gif = 2130837645;
			
			// aapt resource value: 0x7f02008e
			public const int theme_light_icon_gift = 2130837646;
			
			// aapt resource value: 0x7f02008f
			public const int theme_light_icon_info = 2130837647;
			
			// aapt resource value: 0x7f020090
			public const int theme_light_icon_mail = 2130837648;
			
			// aapt resource value: 0x7f020091
			public const int theme_light_icon_music = 2130837649;
			
			// aapt resource value: 0x7f020092
			public const int theme_light_icon_new = 2130837650;
			
			// aapt resource value: 0x7f020093
			public const int theme_light_icon_settings = 2130837651;
			
			// aapt resource value: 0x7f020094
			public const int theme_light_icon_share = 2130837652;
			
			// aapt resource value: 0x7f020095
			public const int theme_light_icon_tumblr = 2130837653;
			
			// aapt resource value: 0x7f020096
			public const int theme_light_icon_twitter = 2130837654;
			
			// aapt resource value: 0x7f020097
			public const int theme_light_insert_foreground = 2130837655;
			
			// aapt resource value: 0x7f020098
			public const int theme_light_landscape = 2130837656;
			
			// aapt resource value: 0x7f020099
			public const int theme_light_layers = 2130837657;
			
			// aapt resource value: 0x7f02009a
			public const int theme_light_left_justify = 2130837658;
			
			// aapt resource value: 0x7f02009b
			public const int theme_light_legend = 2130837659;
			
			// aapt resource value: 0x7f02009c
			public const int theme_light_mask_foreground = 2130837660;
			
			// aapt resource value: 0x7f02009d
			public const int theme_light_merge_background = 2130837661;
			
			// aapt resource value: 0x7f02009e
			public const int theme_light_merge_foreground = 2130837662;
			
			// aapt resource value: 0x7f02009f
			public const int theme_light_microphone = 2130837663;
			
			// aapt resource value: 0x7f0200a0
			public const int theme_light_microphone_off = 2130837664;
			
			// aapt resource value: 0x7f0200a1
			public const int theme_light_more_icon = 2130837665;
			
			// aapt resource value: 0x7f0200a2
			public const int theme_light_new_background = 2130837666;
			
			// aapt resource value: 0x7f0200a3
			public const int theme_light_new_foreground = 2130837667;
			
			// aapt resource value: 0x7f0200a4
			public const int theme_light_pause = 2130837668;
			
			// aapt resource value: 0x7f0200a5
			public const int theme_light_play = 2130837669;
			
			// aapt resource value: 0x7f0200a6
			public const int theme_light_recolor = 2130837670;
			
			// aapt resource value: 0x7f0200a7
			public const int theme_light_recolor_small = 2130837671;
			
			// aapt resource value: 0x7f0200a8
			public const int theme_light_record = 2130837672;
			
			// aapt resource value: 0x7f0200a9
			public const int theme_light_redo = 2130837673;
			
			// aapt resource value: 0x7f0200aa
			public const int theme_light_resize = 2130837674;
			
			// aapt resource value: 0x7f0200ab
			public const int theme_light_resize_gesture = 2130837675;
			
			// aapt resource value: 0x7f0200ac
			public const int theme_light_right_justify = 2130837676;
			
			// aapt resource value: 0x7f0200ad
			public const int theme_light_rotate = 2130837677;
			
			// aapt resource value: 0x7f0200ae
			public const int theme_light_rotate_gesture = 2130837678;
			
			// aapt resource value: 0x7f0200af
			public const int theme_light_scissors = 2130837679;
			
			// aapt resource value: 0x7f0200b0
			public const int theme_light_scissors_small = 2130837680;
			
			// aapt resource value: 0x7f0200b1
			public const int theme_light_settings = 2130837681;
			
			// aapt resource value: 0x7f0200b2
			public const int theme_light_shape_arrow = 2130837682;
			
			// aapt resource value: 0x7f0200b3
			public const int theme_light_shape_brush = 2130837683;
			
			// aapt resource value: 0x7f0200b4
			public const int theme_light_shape_brush_small = 2130837684;
			
			// aapt resource value: 0x7f0200b5
			public const int theme_light_shape_circle = 2130837685;
			
			// aapt resource value: 0x7f0200b6
			public const int theme_light_shape_line = 2130837686;
			
			// aapt resource value: 0x7f0200b7
			public const int theme_light_shape_polygon = 2130837687;
			
			// aapt resource value: 0x7f0200b8
			public const int theme_light_shape_square = 2130837688;
			
			// aapt resource value: 0x7f0200b9
			public const int theme_light_shape_triangle = 2130837689;
			
			// aapt resource value: 0x7f0200ba
			public const int theme_light_shapes = 2130837690;
			
			// aapt resource value: 0x7f0200bb
			public const int theme_light_share_airdrop = 2130837691;
			
			// aapt resource value: 0x7f0200bc
			public const int theme_light_share_camera_roll = 2130837692;
			
			// aapt resource value: 0x7f0200bd
			public const int theme_light_share_copy = 2130837693;
			
			// aapt resource value: 0x7f0200be
			public const int theme_light_share_dropbox = 2130837694;
			
			// aapt resource value: 0x7f0200bf
			public const int theme_light_share_email = 2130837695;
			
			// aapt resource value: 0x7f0200c0
			public const int theme_light_share_facebook = 2130837696;
			
			// aapt resource value: 0x7f0200c1
			public const int theme_light_share_flickr = 2130837697;
			
			// aapt resource value: 0x7f0200c2
			public const int theme_light_share_instagram = 2130837698;
			
			// aapt resource value: 0x7f0200c3
			public const int theme_light_share_print = 2130837699;
			
			// aapt resource value: 0x7f0200c4
			public const int theme_light_share_sina_weibo = 2130837700;
			
			// aapt resource value: 0x7f0200c5
			public const int theme_light_share_sketchbook = 2130837701;
			
			// aapt resource value: 0x7f0200c6
			public const int theme_light_share_tencent_weibo = 2130837702;
			
			// aapt resource value: 0x7f0200c7
			public const int theme_light_share_text_message = 2130837703;
			
			// aapt resource value: 0x7f0200c8
			public const int theme_light_share_tumblr = 2130837704;
			
			// aapt resource value: 0x7f0200c9
			public const int theme_light_share_twitter = 2130837705;
			
			// aapt resource value: 0x7f0200ca
			public const int theme_light_sketchbook = 2130837706;
			
			// aapt resource value: 0x7f0200cb
			public const int theme_light_slider_button = 2130837707;
			
			// aapt resource value: 0x7f0200cc
			public const int theme_light_slider_empty = 2130837708;
			
			// aapt resource value: 0x7f0200cd
			public const int theme_light_slider_full = 2130837709;
			
			// aapt resource value: 0x7f0200ce
			public const int theme_light_smudge = 2130837710;
			
			// aapt resource value: 0x7f0200cf
			public const int theme_light_smudge_small = 2130837711;
			
			// aapt resource value: 0x7f0200d0
			public const int theme_light_soft = 2130837712;
			
			// aapt resource value: 0x7f0200d1
			public const int theme_light_soft_small = 2130837713;
			
			// aapt resource value: 0x7f0200d2
			public const int theme_light_source_backgrounds = 2130837714;
			
			// aapt resource value: 0x7f0200d3
			public const int theme_light_source_bing = 2130837715;
			
			// aapt resource value: 0x7f0200d4
			public const int theme_light_source_blank = 2130837716;
			
			// aapt resource value: 0x7f0200d5
			public const int theme_light_source_camera = 2130837717;
			
			// aapt resource value: 0x7f0200d6
			public const int theme_light_source_google = 2130837718;
			
			// aapt resource value: 0x7f0200d7
			public const int theme_light_source_paste = 2130837719;
			
			// aapt resource value: 0x7f0200d8
			public const int theme_light_source_transparent = 2130837720;
			
			// aapt resource value: 0x7f0200d9
			public const int theme_light_spray = 2130837721;
			
			// aapt resource value: 0x7f0200da
			public const int theme_light_spray_small = 2130837722;
			
			// aapt resource value: 0x7f0200db
			public const int theme_light_stamp = 2130837723;
			
			// aapt resource value: 0x7f0200dc
			public const int theme_light_text = 2130837724;
			
			// aapt resource value: 0x7f0200dd
			public const int theme_light_toggle_panel = 2130837725;
			
			// aapt resource value: 0x7f0200de
			public const int theme_light_toolbox = 2130837726;
			
			// aapt resource value: 0x7f0200df
			public const int theme_light_transparent = 2130837727;
			
			// aapt resource value: 0x7f0200e0
			public const int theme_light_tutorials = 2130837728;
			
			// aapt resource value: 0x7f0200e1
			public const int theme_light_undo = 2130837729;
			
			// aapt resource value: 0x7f0200e2
			public const int theme_light_x_icon = 2130837730;
			
			// aapt resource value: 0x7f0200ec
			public const int ThumbnailFocused = 2130837740;
			
			// aapt resource value: 0x7f0200f3
			public const int tool_blend = 2130837747;
			
			// aapt resource value: 0x7f0200f4
			public const int tool_brush = 2130837748;
			
			// aapt resource value: 0x7f0200f5
			public const int tool_circle = 2130837749;
			
			// aapt resource value: 0x7f0200f6
			public const int tool_eraser = 2130837750;
			
			// aapt resource value: 0x7f0200f7
			public const int tool_eyedropper = 2130837751;
			
			// aapt resource value: 0x7f0200f8
			public const int tool_floodfill = 2130837752;
			
			// aapt resource value: 0x7f0200f9
			public const int tool_line = 2130837753;
			
			// aapt resource value: 0x7f0200fa
			public const int tool_rectangle = 2130837754;
			
			// aapt resource value: 0x7f0200fb
			public const int tool_ruler = 2130837755;
			
			// aapt resource value: 0x7f0200fc
			public const int tool_selection = 2130837756;
			
			// aapt resource value: 0x7f0200fd
			public const int tool_shape_brush = 2130837757;
			
			// aapt resource value: 0x7f0200fe
			public const int tool_smudge = 2130837758;
			
			// aapt resource value: 0x7f0200ff
			public const int tool_text = 2130837759;
			
			// aapt resource value: 0x7f020100
			public const int tool_triangle = 2130837760;
			
			// aapt resource value: 0x7f0200e3
			public const int toolbar_button = 2130837731;
			
			// aapt resource value: 0x7f0200e4
			public const int toolbar_button_selected = 2130837732;
			
			// aapt resource value: 0x7f0200e5
			public const int transparency = 2130837733;
			
			// aapt resource value: 0x7f0200e6
			public const int transparency_small = 2130837734;
			
			// aapt resource value: 0x7f020101
			public const int transparent = 2130837761;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public class Id {
			
			// aapt resource value: 0x7f0c00d9
			public const int ActionBarTitle = 2131493081;
			
			// aapt resource value: 0x7f0c00da
			public const int AdContainer = 2131493082;
			
			// aapt resource value: 0x7f0c00db
			public const int AirBrush = 2131493083;
			
			// aapt resource value: 0x7f0c00dc
			public const int AirBrushColorPicker = 2131493084;
			
			// aapt resource value: 0x7f0c00dd
			public const int AirBrushOpacitySlider = 2131493085;
			
			// aapt resource value: 0x7f0c00de
			public const int AirBrushSoftnessSlider = 2131493086;
			
			// aapt resource value: 0x7f0c00df
			public const int AirBrushWidthSlider = 2131493087;
			
			// aapt resource value: 0x7f0c00e0
			public const int BackgroundButton = 2131493088;
			
			// aapt resource value: 0x7f0c00e1
			public const int BackgroundFillColorPicker = 2131493089;
			
			// aapt resource value: 0x7f0c00e2
			public const int BackgroundOpacitySlider = 2131493090;
			
			// aapt resource value: 0x7f0c00e3
			public const int BackgroundView = 2131493091;
			
			// aapt resource value: 0x7f0c00e4
			public const int Blur = 2131493092;
			
			// aapt resource value: 0x7f0c00e5
			public const int BorderColorPicker = 2131493093;
			
			// aapt resource value: 0x7f0c00e6
			public const int BorderCornerRadiusSlider = 2131493094;
			
			// aapt resource value: 0x7f0c00e7
			public const int BorderWidthSlider = 2131493095;
			
			// aapt resource value: 0x7f0c00e8
			public const int BottomBar = 2131493096;
			
			// aapt resource value: 0x7f0c00e9
			public const int BrushButton = 2131493097;
			
			// aapt resource value: 0x7f0c00ea
			public const int ButtonAlignLeftAfter = 2131493098;
			
			// aapt resource value: 0x7f0c00eb
			public const int ButtonAlignLeftBefore = 2131493099;
			
			// aapt resource value: 0x7f0c00ec
			public const int ButtonAlignLeftCenter = 2131493100;
			
			// aapt resource value: 0x7f0c00ed
			public const int ButtonAlignRightAfter = 2131493101;
			
			// aapt resource value: 0x7f0c00ee
			public const int ButtonAlignRightBefore = 2131493102;
			
			// aapt resource value: 0x7f0c00ef
			public const int ButtonAlignRightCenter = 2131493103;
			
			// aapt resource value: 0x7f0c00f0
			public const int CalligraphyPen = 2131493104;
			
			// aapt resource value: 0x7f0c00f1
			public const int CalligraphyPenFillColor = 2131493105;
			
			// aapt resource value: 0x7f0c00f2
			public const int CalligraphyPenWidth = 2131493106;
			
			// aapt resource value: 0x7f0c00f3
			public const int CancelButton = 2131493107;
			
			// aapt resource value: 0x7f0c00f4
			public const int Chalk = 2131493108;
			
			// aapt resource value: 0x7f0c00f5
			public const int ChalkColorPicker = 2131493109;
			
			// aapt resource value: 0x7f0c00f6
			public const int ChalkDensitySlider = 2131493110;
			
			// aapt resource value: 0x7f0c00f7
			public const int ChalkOpacitySlider = 2131493111;
			
			// aapt resource value: 0x7f0c00f8
			public const int ChalkWidthSlider = 2131493112;
			
			// aapt resource value: 0x7f0c00f9
			public const int CloneStamp = 2131493113;
			
			// aapt resource value: 0x7f0c00fa
			public const int CloneStampOpacitySlider = 2131493114;
			
			// aapt resource value: 0x7f0c00fb
			public const int CloneStampSoftnessSlider = 2131493115;
			
			// aapt resource value: 0x7f0c00fc
			public const int CloneStampWidthSlider = 2131493116;
			
			// aapt resource value: 0x7f0c00fd
			public const int ColorPickerCancelButton = 2131493117;
			
			// aapt resource value: 0x7f0c00fe
			public const int ColorPickerGridView = 2131493118;
			
			// aapt resource value: 0x7f0c00ff
			public const int ColorPickerHueColorGuide = 2131493119;
			
			// aapt resource value: 0x7f0c0100
			public const int ColorPickerHueCrossHairs = 2131493120;
			
			// aapt resource value: 0x7f0c0101
			public const int ColorPickerHueSlider = 2131493121;
			
			// aapt resource value: 0x7f0c0102
			public const int ColorPickerHueViewGrid = 2131493122;
			
			// aapt resource value: 0x7f0c0103
			public const int ColorPickerWheelViewBrightnessCrossHair = 2131493123;
			
			// aapt resource value: 0x7f0c0104
			public const int ColorPickerWheelViewBrightnessImage = 2131493124;
			
			// aapt resource value: 0x7f0c0105
			public const int ColorPickerWheelViewBubbleView = 2131493125;
			
			// aapt resource value: 0x7f0c0106
			public const int ColorPickerWheelViewHueImage = 2131493126;
			
			// aapt resource value: 0x7f0c0107
			public const int ColorPickerWheelViewPreview = 2131493127;
			
			// aapt resource value: 0x7f0c0108
			public const int ColorPickerWheelViewRGBEditText = 2131493128;
			
			// aapt resource value: 0x7f0c0109
			public const int ColorPickerWheelViewSaturationCrossHair = 2131493129;
			
			// aapt resource value: 0x7f0c010a
			public const int ColorPickerWheelViewSaturationImage = 2131493130;
			
			// aapt resource value: 0x7f0c010b
			public const int ContentView = 2131493131;
			
			// aapt resource value: 0x7f0c010c
			public const int CropAspectRatioButton = 2131493132;
			
			// aapt resource value: 0x7f0c010d
			public const int CropContainer = 2131493133;
			
			// aapt resource value: 0x7f0c010e
			public const int CropFlipHorizontalButton = 2131493134;
			
			// aapt resource value: 0x7f0c010f
			public const int CropFlipVerticalButton = 2131493135;
			
			// aapt resource value: 0x7f0c0110
			public const int CropImageView = 2131493136;
			
			// aapt resource value: 0x7f0c0111
			public const int CropOverlayView = 2131493137;
			
			// aapt resource value: 0x7f0c0112
			public const int CropRotateButton = 2131493138;
			
			// aapt resource value: 0x7f0c0113
			public const int CurrentToolName = 2131493139;
			
			// aapt resource value: 0x7f0c0114
			public const int DonateButton = 2131493140;
			
			// aapt resource value: 0x7f0c0115
			public const int DoodleOptionsRotateXSlider = 2131493141;
			
			// aapt resource value: 0x7f0c0116
			public const int DoodleOptionsRotateYSlider = 2131493142;
			
			// aapt resource value: 0x7f0c0117
			public const int DoodleOptionsRotateZSlider = 2131493143;
			
			// aapt resource value: 0x7f0c0118
			public const int Eraser = 2131493144;
			
			// aapt resource value: 0x7f0c0119
			public const int Eyedropper = 2131493145;
			
			// aapt resource value: 0x7f0c011a
			public const int Fill = 2131493146;
			
			// aapt resource value: 0x7f0c011b
			public const int FillColor = 2131493147;
			
			// aapt resource value: 0x7f0c011c
			public const int FontName = 2131493148;
			
			// aapt resource value: 0x7f0c011d
			public const int GlowColorPicker = 2131493149;
			
			// aapt resource value: 0x7f0c011e
			public const int GlowWidthSlider = 2131493150;
			
			// aapt resource value: 0x7f0c011f
			public const int GlowXOffsetSlider = 2131493151;
			
			// aapt resource value: 0x7f0c0120
			public const int GlowYOffsetSlider = 2131493152;
			
			// aapt resource value: 0x7f0c0121
			public const int InnerToolContent = 2131493153;
			
			// aapt resource value: 0x7f0c0122
			public const int LayersButton = 2131493154;
			
			// aapt resource value: 0x7f0c0123
			public const int MenuBlankCanvasNormal = 2131493155;
			
			// aapt resource value: 0x7f0c0124
			public const int MenuBlankCanvasTransparent = 2131493156;
			
			// aapt resource value: 0x7f0c0125
			public const int MenuHelp = 2131493157;
			
			// aapt resource value: 0x7f0c0126
			public const int MenuImportImageBackground = 2131493158;
			
			// aapt resource value: 0x7f0c0127
			public const int MenuImportImageNormal = 2131493159;
			
			// aapt resource value: 0x7f0c0128
			public const int MenuRemoveAds = 2131493160;
			
			// aapt resource value: 0x7f0c0129
			public const int MenuSave = 2131493161;
			
			// aapt resource value: 0x7f0c012a
			public const int MenuShare = 2131493162;
			
			// aapt resource value: 0x7f0c012b
			public const int NavigationBar = 2131493163;
			
			// aapt resource value: 0x7f0c012c
			public const int NavigationBarSelectAddButton = 2131493164;
			
			// aapt resource value: 0x7f0c012d
			public const int NavigationBarSelectCancelButton = 2131493165;
			
			// aapt resource value: 0x7f0c012e
			public const int NavigationBarSelectDoneButton = 2131493166;
			
			// aapt resource value: 0x7f0c012f
			public const int NavigationBarSelectImageButton = 2131493167;
			
			// aapt resource value: 0x7f0c0130
			public const int OpacitySlider = 2131493168;
			
			// aapt resource value: 0x7f0c0131
			public const int PackageImageCategoriesView = 2131493169;
			
			// aapt resource value: 0x7f0c0132
			public const int PackageImageCategoryImageView = 2131493170;
			
			// aapt resource value: 0x7f0c0133
			public const int PackageImageCategoryLabel = 2131493171;
			
			// aapt resource value: 0x7f0c0134
			public const int PackageImagesForCategoryGridView = 2131493172;
			
			// aapt resource value: 0x7f0c0135
			public const int Pencil = 2131493173;
			
			// aapt resource value: 0x7f0c0136
			public const int ProjectContainerLayout = 2131493174;
			
			// aapt resource value: 0x7f0c0137
			public const int Recolor = 2131493175;
			
			// aapt resource value: 0x7f0c0138
			public const int RedoButton = 2131493176;
			
			// aapt resource value: 0x7f0c0139
			public const int Scissors = 2131493177;
			
			// aapt resource value: 0x7f0c013a
			public const int ScrollView = 2131493178;
			
			// aapt resource value: 0x7f0c013b
			public const int ScrollViewContainer = 2131493179;
			
			// aapt resource value: 0x7f0c013c
			public const int ShapeBrushColorPicker = 2131493180;
			
			// aapt resource value: 0x7f0c013d
			public const int ShapeBrushMaskPicker = 2131493181;
			
			// aapt resource value: 0x7f0c013e
			public const int ShapeBrushOpacitySlider = 2131493182;
			
			// aapt resource value: 0x7f0c013f
			public const int ShapeBrushSpacingSlider = 2131493183;
			
			// aapt resource value: 0x7f0c0140
			public const int ShapeBrushWidthSlider = 2131493184;
			
			// aapt resource value: 0x7f0c0141
			public const int ShapePencil = 2131493185;
			
			// aapt resource value: 0x7f0c0142
			public const int Smudge = 2131493186;
			
			// aapt resource value: 0x7f0c0143
			public const int SmudgeToolSoftnessSlider = 2131493187;
			
			// aapt resource value: 0x7f0c0144
			public const int SmudgeToolWidthSlider = 2131493188;
			
			// aapt resource value: 0x7f0c0145
			public const int SprayPaint = 2131493189;
			
			// aapt resource value: 0x7f0c0146
			public const int SprayPaintColorPicker = 2131493190;
			
			// aapt resource value: 0x7f0c0147
			public const int SprayPaintDensitySlider = 2131493191;
			
			// aapt resource value: 0x7f0c0148
			public const int SprayPaintOpacitySlider = 2131493192;
			
			// aapt resource value: 0x7f0c0149
			public const int SprayPaintWidthSlider = 2131493193;
			
			// aapt resource value: 0x7f0c014a
			public const int StyleButton = 2131493194;
			
			// aapt resource value: 0x7f0c014b
			public const int TextButton = 2131493195;
			
			// aapt resource value: 0x7f0c014c
			public const int TextEntry = 2131493196;
			
			// aapt resource value: 0x7f0c014d
			public const int TextFillColorPicker = 2131493197;
			
			// aapt resource value: 0x7f0c014e
			public const int TextOpacitySlider = 2131493198;
			
			// aapt resource value: 0x7f0c014f
			public const int TextOutlineColorPicker = 2131493199;
			
			// aapt resource value: 0x7f0c0150
			public const int TextOutlineSizeSlider = 2131493200;
			
			// aapt resource value: 0x7f0c0151
			public const int TextPreview = 2131493201;
			
			// aapt resource value: 0x7f0c0152
			public const int TextSizeSlider = 2131493202;
			
			// aapt resource value: 0x7f0c0153
			public const int TextSubView1 = 2131493203;
			
			// aapt resource value: 0x7f0c0154
			public const int TextView = 2131493204;
			
			// aapt resource value: 0x7f0c0155
			public const int Tools = 2131493205;
			
			// aapt resource value: 0x7f0c0156
			public const int ToolsButton = 2131493206;
			
			// aapt resource value: 0x7f0c0157
			public const int UndoButton = 2131493207;
			
			// aapt resource value: 0x7f0c0158
			public const int ViewFlipper = 2131493208;
			
			// aapt resource value: 0x7f0c0159
			public const int Width = 2131493209;
			
			// aapt resource value: 0x7f0c015a
			public const int WidthSlider = 2131493210;
			
			// aapt resource value: 0x7f0c00a0
			public const int addButton = 2131493024;
			
			// aapt resource value: 0x7f0c015b
			public const int addLayerView = 2131493211;
			
			// aapt resource value: 0x7f0c0000
			public const int adjust_height = 2131492864;
			
			// aapt resource value: 0x7f0c0001
			public const int adjust_width = 2131492865;
			
			// aapt resource value: 0x7f0c000a
			public const int airBrushColorPicker = 2131492874;
			
			// aapt resource value: 0x7f0c000d
			public const int airBrushOpacitySlider = 2131492877;
			
			// aapt resource value: 0x7f0c000c
			public const int airBrushSoftnessSlider = 2131492876;
			
			// aapt resource value: 0x7f0c000b
			public const int airBrushWidthSlider = 2131492875;
			
			// aapt resource value: 0x7f0c015c
			public const int applyFilterButton = 2131493212;
			
			// aapt resource value: 0x7f0c0006
			public const int auto = 2131492870;
			
			// aapt resource value: 0x7f0c006e
			public const int bannerAdContainer = 2131492974;
			
			// aapt resource value: 0x7f0c0011
			public const int blueHelpLabel = 2131492881;
			
			// aapt resource value: 0x7f0c0010
			public const int blurIntensitySlider = 2131492880;
			
			// aapt resource value: 0x7f0c000f
			public const int blurWidthSlider = 2131492879;
			
			// aapt resource value: 0x7f0c0016
			public const int brushOpacitySlider = 2131492886;
			
			// aapt resource value: 0x7f0c015d
			public const int buttonSwap = 2131493213;
			
			// aapt resource value: 0x7f0c005c
			public const int cancelButton = 2131492956;
			
			// aapt resource value: 0x7f0c0078
			public const int categoriesView = 2131492984;
			
			// aapt resource value: 0x7f0c001b
			public const int chalkDensitySlider = 2131492891;
			
			// aapt resource value: 0x7f0c0018
			public const int chalkFillColorPicker = 2131492888;
			
			// aapt resource value: 0x7f0c001a
			public const int chalkOpacitySlider = 2131492890;
			
			// aapt resource value: 0x7f0c0019
			public const int chalkWidthSlider = 2131492889;
			
			// aapt resource value: 0x7f0c015e
			public const int changeBackgroundView = 2131493214;
			
			// aapt resource value: 0x7f0c001f
			public const int cloneStampHelpLabel = 2131492895;
			
			// aapt resource value: 0x7f0c001e
			public const int cloneStampOpacitySlider = 2131492894;
			
			// aapt resource value: 0x7f0c001d
			public const int cloneStampSoftnessSlider = 2131492893;
			
			// aapt resource value: 0x7f0c001c
			public const int cloneStampWidthSlider = 2131492892;
			
			// aapt resource value: 0x7f0c015f
			public const int colorPicker = 2131493215;
			
			// aapt resource value: 0x7f0c0025
			public const int colorPickerAddToFavorites = 2131492901;
			
			// aapt resource value: 0x7f0c0160
			public const int colorPickerBorder = 2131493216;
			
			// aapt resource value: 0x7f0c0036
			public const int colorPickerBrightnessBar = 2131492918;
			
			// aapt resource value: 0x7f0c0037
			public const int colorPickerBrightnessCrossHair = 2131492919;
			
			// aapt resource value: 0x7f0c0035
			public const int colorPickerBubble = 2131492917;
			
			// aapt resource value: 0x7f0c0024
			public const int colorPickerCurrentColor = 2131492900;
			
			// aapt resource value: 0x7f0c0023
			public const int colorPickerCurrentColorLabel = 2131492899;
			
			// aapt resource value: 0x7f0c0028
			public const int colorPickerFavorites = 2131492904;
			
			// aapt resource value: 0x7f0c0014
			public const int colorPickerFill = 2131492884;
			
			// aapt resource value: 0x7f0c002a
			public const int colorPickerHue = 2131492906;
			
			// aapt resource value: 0x7f0c002d
			public const int colorPickerHueGrid = 2131492909;
			
			// aapt resource value: 0x7f0c0034
			public const int colorPickerHueRange = 2131492916;
			
			// aapt resource value: 0x7f0c002c
			public const int colorPickerImport = 2131492908;
			
			// aapt resource value: 0x7f0c0161
			public const int colorPickerMainAddFavorite = 2131493217;
			
			// aapt resource value: 0x7f0c0026
			public const int colorPickerMainColors = 2131492902;
			
			// aapt resource value: 0x7f0c0162
			public const int colorPickerMainCurrentColorView = 2131493218;
			
			// aapt resource value: 0x7f0c0163
			public const int colorPickerMainFavoritesButton = 2131493219;
			
			// aapt resource value: 0x7f0c0164
			public const int colorPickerMainHueButton = 2131493220;
			
			// aapt resource value: 0x7f0c0165
			public const int colorPickerMainImportButton = 2131493221;
			
			// aapt resource value: 0x7f0c0166
			public const int colorPickerMainLastButton = 2131493222;
			
			// aapt resource value: 0x7f0c0167
			public const int colorPickerMainStandardColors = 2131493223;
			
			// aapt resource value: 0x7f0c0022
			public const int colorPickerMainTopBar = 2131492898;
			
			// aapt resource value: 0x7f0c0168
			public const int colorPickerMainWheelButton = 2131493224;
			
			// aapt resource value: 0x7f0c0033
			public const int colorPickerRGBColorPreview = 2131492915;
			
			// aapt resource value: 0x7f0c0032
			public const int colorPickerRGBTextField = 2131492914;
			
			// aapt resource value: 0x7f0c0031
			public const int colorPickerRGBTextLabel = 2131492913;
			
			// aapt resource value: 0x7f0c0029
			public const int colorPickerRecent = 2131492905;
			
			// aapt resource value: 0x7f0c0038
			public const int colorPickerSaturationBar = 2131492920;
			
			// aapt resource value: 0x7f0c0039
			public const int colorPickerSaturationCrossHair = 2131492921;
			
			// aapt resource value: 0x7f0c002b
			public const int colorPickerWheel = 2131492907;
			
			// aapt resource value: 0x7f0c0009
			public const int contentViewAirBrushSettings = 2131492873;
			
			// aapt resource value: 0x7f0c000e
			public const int contentViewBlurSettings = 2131492878;
			
			// aapt resource value: 0x7f0c0012
			public const int contentViewBrushSettings = 2131492882;
			
			// aapt resource value: 0x7f0c0017
			public const int contentViewChalkSettings = 2131492887;
			
			// aapt resource value: 0x7f0c0054
			public const int contentViewEyeDropperSettings = 2131492948;
			
			// aapt resource value: 0x7f0c0043
			public const int contentViewInner = 2131492931;
			
			// aapt resource value: 0x7f0c0020
			public const int contentViewOuter = 2131492896;
			
			// aapt resource value: 0x7f0c007c
			public const int contentViewPaintBucketSettings = 2131492988;
			
			// aapt resource value: 0x7f0c007f
			public const int contentViewRecolorSettings = 2131492991;
			
			// aapt resource value: 0x7f0c0088
			public const int contentViewScissorsSettings = 2131493000;
			
			// aapt resource value: 0x7f0c008f
			public const int contentViewShapeBrushSettings = 2131493007;
			
			// aapt resource value: 0x7f0c0096
			public const int contentViewSmudgeSettings = 2131493014;
			
			// aapt resource value: 0x7f0c009b
			public const int contentViewSprayPaintSettings = 2131493019;
			
			// aapt resource value: 0x7f0c0169
			public const int createNewAnimationButton = 2131493225;
			
			// aapt resource value: 0x7f0c003e
			public const int cropAspectRatio = 2131492926;
			
			// aapt resource value: 0x7f0c016a
			public const int cropButton = 2131493226;
			
			// aapt resource value: 0x7f0c003a
			public const int cropContainer = 2131492922;
			
			// aapt resource value: 0x7f0c0040
			public const int cropFlipHorizontal = 2131492928;
			
			// aapt resource value: 0x7f0c0041
			public const int cropFlipVertical = 2131492929;
			
			// aapt resource value: 0x7f0c003b
			public const int cropImageView = 2131492923;
			
			// aapt resource value: 0x7f0c003c
			public const int cropOverlayView = 2131492924;
			
			// aapt resource value: 0x7f0c003f
			public const int cropRotate = 2131492927;
			
			// aapt resource value: 0x7f0c0007
			public const int dark = 2131492871;
			
			// aapt resource value: 0x7f0c004b
			public const int drawToolButtonAirBrush = 2131492939;
			
			// aapt resource value: 0x7f0c004f
			public const int drawToolButtonBlur = 2131492943;
			
			// aapt resource value: 0x7f0c0046
			public const int drawToolButtonBrush = 2131492934;
			
			// aapt resource value: 0x7f0c0049
			public const int drawToolButtonBucket = 2131492937;
			
			// aapt resource value: 0x7f0c004d
			public const int drawToolButtonCalligraphyPen = 2131492941;
			
			// aapt resource value: 0x7f0c0053
			public const int drawToolButtonChalk = 2131492947;
			
			// aapt resource value: 0x7f0c0050
			public const int drawToolButtonCloneStamp = 2131492944;
			
			// aapt resource value: 0x7f0c0048
			public const int drawToolButtonDropper = 2131492936;
			
			// aapt resource value: 0x7f0c0047
			public const int drawToolButtonEraser = 2131492935;
			
			// aapt resource value: 0x7f0c0051
			public const int drawToolButtonRecolor = 2131492945;
			
			// aapt resource value: 0x7f0c004a
			public const int drawToolButtonScissors = 2131492938;
			
			// aapt resource value: 0x7f0c004c
			public const int drawToolButtonShapeBrush = 2131492940;
			
			// aapt resource value: 0x7f0c004e
			public const int drawToolButtonSmudge = 2131492942;
			
			// aapt resource value: 0x7f0c0052
			public const int drawToolButtonSpray = 2131492946;
			
			// aapt resource value: 0x7f0c0045
			public const int drawToolList = 2131492933;
			
			// aapt resource value: 0x7f0c0044
			public const int drawToolScrollView = 2131492932;
			
			// aapt resource value: 0x7f0c0055
			public const int eyeDropperHelpLabel = 2131492949;
			
			// aapt resource value: 0x7f0c0013
			public const int fillColorLabel = 2131492883;
			
			// aapt resource value: 0x7f0c0057
			public const int filterParameters = 2131492951;
			
			// aapt resource value: 0x7f0c0058
			public const int filterPicker = 2131492952;
			
			// aapt resource value: 0x7f0c007b
			public const int gridView = 2131492987;
			
			// aapt resource value: 0x7f0c0083
			public const int heightTextBox = 2131492995;
			
			// aapt resource value: 0x7f0c0030
			public const int hueColorCrosshair = 2131492912;
			
			// aapt resource value: 0x7f0c002f
			public const int hueColorGuide = 2131492911;
			
			// aapt resource value: 0x7f0c002e
			public const int hueSlider = 2131492910;
			
			// aapt resource value: 0x7f0c0003
			public const int icon_only = 2131492867;
			
			// aapt resource value: 0x7f0c005d
			public const int imagePickButton = 2131492957;
			
			// aapt resource value: 0x7f0c0079
			public const int imageView = 2131492985;
			
			// aapt resource value: 0x7f0c016b
			public const int imageViewBg = 2131493227;
			
			// aapt resource value: 0x7f0c016c
			public const int imageViewFg = 2131493228;
			
			// aapt resource value: 0x7f0c016d
			public const int imageViewResult = 2131493229;
			
			// aapt resource value: 0x7f0c016e
			public const int insertStampButton = 2131493230;
			
			// aapt resource value: 0x7f0c016f
			public const int insertTextButton = 2131493231;
			
			// aapt resource value: 0x7f0c0063
			public const int layersOptionsChangeBackground = 2131492963;
			
			// aapt resource value: 0x7f0c005f
			public const int layersOptionsInsertForeground = 2131492959;
			
			// aapt resource value: 0x7f0c0064
			public const int layersOptionsLayers = 2131492964;
			
			// aapt resource value: 0x7f0c0062
			public const int layersOptionsMaskToForeground = 2131492962;
			
			// aapt resource value: 0x7f0c0061
			public const int layersOptionsMergeToBackground = 2131492961;
			
			// aapt resource value: 0x7f0c0060
			public const int layersOptionsMergeToForeground = 2131492960;
			
			// aapt resource value: 0x7f0c0067
			public const int layersPreviewBackground = 2131492967;
			
			// aapt resource value: 0x7f0c0068
			public const int layersPreviewBackgroundLabel = 2131492968;
			
			// aapt resource value: 0x7f0c0065
			public const int layersPreviewForeground = 2131492965;
			
			// aapt resource value: 0x7f0c0066
			public const int layersPreviewForegroundLabel = 2131492966;
			
			// aapt resource value: 0x7f0c0069
			public const int layersPreviewResult = 2131492969;
			
			// aapt resource value: 0x7f0c006a
			public const int layersPreviewResultLabel = 2131492970;
			
			// aapt resource value: 0x7f0c006b
			public const int layersPreviewSwap = 2131492971;
			
			// aapt resource value: 0x7f0c0170
			public const int layout_resize_dialog_height_box = 2131493232;
			
			// aapt resource value: 0x7f0c0171
			public const int layout_resize_dialog_height_slider = 2131493233;
			
			// aapt resource value: 0x7f0c0172
			public const int layout_resize_dialog_option_aspect = 2131493234;
			
			// aapt resource value: 0x7f0c0173
			public const int layout_resize_dialog_width_box = 2131493235;
			
			// aapt resource value: 0x7f0c0174
			public const int layout_resize_dialog_width_slider = 2131493236;
			
			// aapt resource value: 0x7f0c0008
			public const int light = 2131492872;
			
			// aapt resource value: 0x7f0c0175
			public const int linear = 2131493237;
			
			// aapt resource value: 0x7f0c0027
			public const int linearLayout1 = 2131492903;
			
			// aapt resource value: 0x7f0c003d
			public const int mainBottomBar = 2131492925;
			
			// aapt resource value: 0x7f0c006f
			public const int mainBottomBarContainer = 2131492975;
			
			// aapt resource value: 0x7f0c0072
			public const int mainButtonDrawTool = 2131492978;
			
			// aapt resource value: 0x7f0c0073
			public const int mainButtonLayers = 2131492979;
			
			// aapt resource value: 0x7f0c0071
			public const int mainButtonRedo = 2131492977;
			
			// aapt resource value: 0x7f0c0074
			public const int mainButtonToolbox = 2131492980;
			
			// aapt resource value: 0x7f0c0070
			public const int mainButtonUndo = 2131492976;
			
			// aapt resource value: 0x7f0c006c
			public const int mainContent = 2131492972;
			
			// aapt resource value: 0x7f0c0021
			public const int mainLayout = 2131492897;
			
			// aapt resource value: 0x7f0c006d
			public const int mainLayoutNavigationBar = 2131492973;
			
			// aapt resource value: 0x7f0c0059
			public const int mainLayoutScrollViewContainer = 2131492953;
			
			// aapt resource value: 0x7f0c005a
			public const int mainScrollView = 2131492954;
			
			// aapt resource value: 0x7f0c0176
			public const int maskUpView = 2131493238;
			
			// aapt resource value: 0x7f0c00cf
			public const int menu_blank_canvas = 2131493071;
			
			// aapt resource value: 0x7f0c00d2
			public const int menu_draw_on_top_of_photo = 2131493074;
			
			// aapt resource value: 0x7f0c00d1
			public const int menu_edit_photo = 2131493073;
			
			// aapt resource value: 0x7f0c00d3
			public const int menu_export = 2131493075;
			
			// aapt resource value: 0x7f0c00d8
			public const int menu_help = 2131493080;
			
			// aapt resource value: 0x7f0c00d6
			public const int menu_more = 2131493078;
			
			// aapt resource value: 0x7f0c00ce
			public const int menu_new = 2131493070;
			
			// aapt resource value: 0x7f0c00d7
			public const int menu_remove_ads = 2131493079;
			
			// aapt resource value: 0x7f0c00d4
			public const int menu_save = 2131493076;
			
			// aapt resource value: 0x7f0c00d5
			public const int menu_share = 2131493077;
			
			// aapt resource value: 0x7f0c00d0
			public const int menu_transparent_canvas = 2131493072;
			
			// aapt resource value: 0x7f0c0177
			public const int mergeDownView = 2131493239;
			
			// aapt resource value: 0x7f0c0178
			public const int mergeUpView = 2131493240;
			
			// aapt resource value: 0x7f0c0179
			public const int modalContentCancelButton = 2131493241;
			
			// aapt resource value: 0x7f0c017a
			public const int modalContentOkButton = 2131493242;
			
			// aapt resource value: 0x7f0c017b
			public const int modalContentPadding = 2131493243;
			
			// aapt resource value: 0x7f0c017c
			public const int modalContentTitle = 2131493244;
			
			// aapt resource value: 0x7f0c017d
			public const int modalContentView = 2131493245;
			
			// aapt resource value: 0x7f0c017e
			public const int navCancelButton = 2131493246;
			
			// aapt resource value: 0x7f0c017f
			public const int navSaveButton = 2131493247;
			
			// aapt resource value: 0x7f0c005b
			public const int navigationBar = 2131492955;
			
			// aapt resource value: 0x7f0c0002
			public const int none = 2131492866;
			
			// aapt resource value: 0x7f0c005e
			public const int okButton = 2131492958;
			
			// aapt resource value: 0x7f0c0056
			public const int openGLSurfaceView = 2131492950;
			
			// aapt resource value: 0x7f0c007d
			public const int paintBucketOpacitySlider = 2131492989;
			
			// aapt resource value: 0x7f0c0180
			public const int previewView = 2131493248;
			
			// aapt resource value: 0x7f0c0181
			public const int recordButton = 2131493249;
			
			// aapt resource value: 0x7f0c0182
			public const int resizeButton = 2131493250;
			
			// aapt resource value: 0x7f0c0082
			public const int resizeHeightSlider = 2131492994;
			
			// aapt resource value: 0x7f0c0084
			public const int resizeMaintainAspectRatioCheckbox = 2131492996;
			
			// aapt resource value: 0x7f0c0080
			public const int resizeWidthSlider = 2131492992;
			
			// aapt resource value: 0x7f0c0085
			public const int rotationXSlider = 2131492997;
			
			// aapt resource value: 0x7f0c0086
			public const int rotationYSlider = 2131492998;
			
			// aapt resource value: 0x7f0c0087
			public const int rotationZSlider = 2131492999;
			
			// aapt resource value: 0x7f0c0089
			public const int scissorsHelpLabel = 2131493001;
			
			// aapt resource value: 0x7f0c008b
			public const int screenRecorderCaptureRate = 2131493003;
			
			// aapt resource value: 0x7f0c008c
			public const int screenRecorderFrameRate = 2131493004;
			
			// aapt resource value: 0x7f0c008e
			public const int screenRecorderIncludeMicrophone = 2131493006;
			
			// aapt resource value: 0x7f0c008d
			public const int screenRecorderIncludeMicrophoneSection = 2131493005;
			
			// aapt resource value: 0x7f0c008a
			public const int screenRecorderResolution = 2131493002;
			
			// aapt resource value: 0x7f0c0077
			public const int secondRightButton = 2131492983;
			
			// aapt resource value: 0x7f0c0090
			public const int shapeBrushColorPicker = 2131493008;
			
			// aapt resource value: 0x7f0c0094
			public const int shapeBrushMaskPicker = 2131493012;
			
			// aapt resource value: 0x7f0c0092
			public const int shapeBrushOpacitySlider = 2131493010;
			
			// aapt resource value: 0x7f0c0093
			public const int shapeBrushSpacingSlider = 2131493011;
			
			// aapt resource value: 0x7f0c0091
			public const int shapeBrushWidthSlider = 2131493009;
			
			// aapt resource value: 0x7f0c0075
			public const int sidePanel = 2131492981;
			
			// aapt resource value: 0x7f0c0015
			public const int sizeSlider = 2131492885;
			
			// aapt resource value: 0x7f0c0183
			public const int sliderWithTextBlurIntensity = 2131493251;
			
			// aapt resource value: 0x7f0c0184
			public const int sliderWithTextOpacity = 2131493252;
			
			// aapt resource value: 0x7f0c0185
			public const int sliderWithTextPen = 2131493253;
			
			// aapt resource value: 0x7f0c0186
			public const int sliderWithTextTolerance = 2131493254;
			
			// aapt resource value: 0x7f0c0187
			public const int sliderWithTextWidth = 2131493255;
			
			// aapt resource value: 0x7f0c0099
			public const int smudgeHelpLabel = 2131493017;
			
			// aapt resource value: 0x7f0c0098
			public const int smudgeSoftnessSlider = 2131493016;
			
			// aapt resource value: 0x7f0c0097
			public const int smudgeWidthSlider = 2131493015;
			
			// aapt resource value: 0x7f0c009f
			public const int sprayPaintDensitySlider = 2131493023;
			
			// aapt resource value: 0x7f0c009c
			public const int sprayPaintFillColorPicker = 2131493020;
			
			// aapt resource value: 0x7f0c009e
			public const int sprayPaintOpacitySlider = 2131493022;
			
			// aapt resource value: 0x7f0c009d
			public const int sprayPaintWidthSlider = 2131493021;
			
			// aapt resource value: 0x7f0c0004
			public const int standard = 2131492868;
			
			// aapt resource value: 0x7f0c009a
			public const int textItem = 2131493018;
			
			// aapt resource value: 0x7f0c00c0
			public const int textOptionsAlignmentLabel = 2131493056;
			
			// aapt resource value: 0x7f0c00a7
			public const int textOptionsBackgroundButton = 2131493031;
			
			// aapt resource value: 0x7f0c00a9
			public const int textOptionsBackgroundColorLabel = 2131493033;
			
			// aapt resource value: 0x7f0c00aa
			public const int textOptionsBackgroundColorPicker = 2131493034;
			
			// aapt resource value: 0x7f0c00af
			public const int textOptionsBackgroundOpacitySlider = 2131493039;
			
			// aapt resource value: 0x7f0c00a8
			public const int textOptionsBackgroundView = 2131493032;
			
			// aapt resource value: 0x7f0c00ab
			public const int textOptionsBorderColorLabel = 2131493035;
			
			// aapt resource value: 0x7f0c00ac
			public const int textOptionsBorderColorPicker = 2131493036;
			
			// aapt resource value: 0x7f0c00ae
			public const int textOptionsBorderCornerRadiusSlider = 2131493038;
			
			// aapt resource value: 0x7f0c00ad
			public const int textOptionsBorderWidthSlider = 2131493037;
			
			// aapt resource value: 0x7f0c00a4
			public const int textOptionsBottomToolbar = 2131493028;
			
			// aapt resource value: 0x7f0c00c2
			public const int textOptionsCenterJustify = 2131493058;
			
			// aapt resource value: 0x7f0c00c6
			public const int textOptionsCircleCCJustify = 2131493062;
			
			// aapt resource value: 0x7f0c00c5
			public const int textOptionsCircleJustify = 2131493061;
			
			// aapt resource value: 0x7f0c00bb
			public const int textOptionsColorPickerFill = 2131493051;
			
			// aapt resource value: 0x7f0c00bd
			public const int textOptionsColorPickerOutline = 2131493053;
			
			// aapt resource value: 0x7f0c00a1
			public const int textOptionsEditText = 2131493025;
			
			// aapt resource value: 0x7f0c00a6
			public const int textOptionsEffectsButton = 2131493030;
			
			// aapt resource value: 0x7f0c00b0
			public const int textOptionsEffectsView = 2131493040;
			
			// aapt resource value: 0x7f0c00ba
			public const int textOptionsFillColorLabel = 2131493050;
			
			// aapt resource value: 0x7f0c00b7
			public const int textOptionsFillLabel = 2131493047;
			
			// aapt resource value: 0x7f0c00b8
			public const int textOptionsFontName = 2131493048;
			
			// aapt resource value: 0x7f0c00c4
			public const int textOptionsFullJustify = 2131493060;
			
			// aapt resource value: 0x7f0c00b1
			public const int textOptionsGlowColorLabel = 2131493041;
			
			// aapt resource value: 0x7f0c00b2
			public const int textOptionsGlowColorPicker = 2131493042;
			
			// aapt resource value: 0x7f0c00b3
			public const int textOptionsGlowWidthSlider = 2131493043;
			
			// aapt resource value: 0x7f0c00b4
			public const int textOptionsGlowXSlider = 2131493044;
			
			// aapt resource value: 0x7f0c00b5
			public const int textOptionsGlowYSlider = 2131493045;
			
			// aapt resource value: 0x7f0c00c1
			public const int textOptionsLeftJustify = 2131493057;
			
			// aapt resource value: 0x7f0c00bf
			public const int textOptionsOpacitySlider = 2131493055;
			
			// aapt resource value: 0x7f0c00bc
			public const int textOptionsOutlineColorLabel = 2131493052;
			
			// aapt resource value: 0x7f0c00be
			public const int textOptionsOutlineSizeSlider = 2131493054;
			
			// aapt resource value: 0x7f0c00c3
			public const int textOptionsRightJustify = 2131493059;
			
			// aapt resource value: 0x7f0c00b9
			public const int textOptionsSizeSlider = 2131493049;
			
			// aapt resource value: 0x7f0c00a5
			public const int textOptionsTextButton = 2131493029;
			
			// aapt resource value: 0x7f0c00a2
			public const int textOptionsTextPreview = 2131493026;
			
			// aapt resource value: 0x7f0c00b6
			public const int textOptionsTextView = 2131493046;
			
			// aapt resource value: 0x7f0c00a3
			public const int textOptionsViewFlipper = 2131493027;
			
			// aapt resource value: 0x7f0c007a
			public const int textView = 2131492986;
			
			// aapt resource value: 0x7f0c0076
			public const int titleLabel = 2131492982;
			
			// aapt resource value: 0x7f0c0095
			public const int toggleSidePanelButton = 2131493013;
			
			// aapt resource value: 0x7f0c007e
			public const int toleranceSlider = 2131492990;
			
			// aapt resource value: 0x7f0c00cc
			public const int toolsOptionsCrop = 2131493068;
			
			// aapt resource value: 0x7f0c00ca
			public const int toolsOptionsFilters = 2131493066;
			
			// aapt resource value: 0x7f0c00c7
			public const int toolsOptionsFrames = 2131493063;
			
			// aapt resource value: 0x7f0c00cb
			public const int toolsOptionsRecord = 2131493067;
			
			// aapt resource value: 0x7f0c00cd
			public const int toolsOptionsResize = 2131493069;
			
			// aapt resource value: 0x7f0c00c9
			public const int toolsOptionsStamps = 2131493065;
			
			// aapt resource value: 0x7f0c00c8
			public const int toolsOptionsText = 2131493064;
			
			// aapt resource value: 0x7f0c0042
			public const int verticalScrollView = 2131492930;
			
			// aapt resource value: 0x7f0c0005
			public const int wide = 2131492869;
			
			// aapt resource value: 0x7f0c0081
			public const int widthTextBox = 2131492993;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public class Integer {
			
			// aapt resource value: 0x7f070000
			public const int google_play_services_version = 2131165184;
			
			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
		
		public class Layout {
			
			// aapt resource value: 0x7f030000
			public const int AirBrushSettings = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int BlurSettings = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int BrushSettings = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int CalligraphyPenSettings = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int ChalkSettings = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int CloneStampSettings = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int ColorPicker = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int ColorPickerFavorites = 2130903047;
			
			// aapt resource value: 0x7f03002b
			public const int ColorPickerFavoritesView = 2130903083;
			
			// aapt resource value: 0x7f030008
			public const int ColorPickerHue = 2130903048;
			
			// aapt resource value: 0x7f03002c
			public const int ColorPickerHueView = 2130903084;
			
			// aapt resource value: 0x7f030009
			public const int ColorPickerRecent = 2130903049;
			
			// aapt resource value: 0x7f03002d
			public const int ColorPickerRecentView = 2130903085;
			
			// aapt resource value: 0x7f03000a
			public const int ColorPickerWheel = 2130903050;
			
			// aapt resource value: 0x7f03002e
			public const int ColorPickerWheelView = 2130903086;
			
			// aapt resource value: 0x7f03000b
			public const int Crop = 2130903051;
			
			// aapt resource value: 0x7f03002f
			public const int CropView = 2130903087;
			
			// aapt resource value: 0x7f030030
			public const int DoodleOptionsRotate = 2130903088;
			
			// aapt resource value: 0x7f030031
			public const int DoodleOptionsScale = 2130903089;
			
			// aapt resource value: 0x7f03000c
			public const int DrawSettings = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public const int EightArrows = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public const int EraserSettings = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public const int EyeDropperSettings = 2130903055;
			
			// aapt resource value: 0x7f030010
			public const int FilterActivity = 2130903056;
			
			// aapt resource value: 0x7f030032
			public const int FontNameListItem = 2130903090;
			
			// aapt resource value: 0x7f030011
			public const int FrameActivity = 2130903057;
			
			// aapt resource value: 0x7f030012
			public const int InsertImageController = 2130903058;
			
			// aapt resource value: 0x7f030013
			public const int LayerOptions = 2130903059;
			
			// aapt resource value: 0x7f030033
			public const int LayersOptionsView = 2130903091;
			
			// aapt resource value: 0x7f030014
			public const int LayersPreview = 2130903060;
			
			// aapt resource value: 0x7f030015
			public const int Main = 2130903061;
			
			// aapt resource value: 0x7f030034
			public const int MenuItem_Finish = 2130903092;
			
			// aapt resource value: 0x7f030035
			public const int NavbarSideLayout = 2130903093;
			
			// aapt resource value: 0x7f030016
			public const int NavigationBar = 2130903062;
			
			// aapt resource value: 0x7f030036
			public const int NavigationBarInsertImage = 2130903094;
			
			// aapt resource value: 0x7f030037
			public const int NavigationBarInsertText = 2130903095;
			
			// aapt resource value: 0x7f030038
			public const int PackageImageCategoriesContainerView = 2130903096;
			
			// aapt resource value: 0x7f030017
			public const int PackageImageCategoriesView = 2130903063;
			
			// aapt resource value: 0x7f030018
			public const int PackageImageCategoryView = 2130903064;
			
			// aapt resource value: 0x7f030039
			public const int PackageImageGridView = 2130903097;
			
			// aapt resource value: 0x7f030019
			public const int PackageImagesForCategoryView = 2130903065;
			
			// aapt resource value: 0x7f03001a
			public const int PaintBucketSettings = 2130903066;
			
			// aapt resource value: 0x7f03001b
			public const int RecolorSettings = 2130903067;
			
			// aapt resource value: 0x7f03001c
			public const int ResizeController = 2130903068;
			
			// aapt resource value: 0x7f03001d
			public const int RotationXYZ = 2130903069;
			
			// aapt resource value: 0x7f03001e
			public const int ScissorsSettings = 2130903070;
			
			// aapt resource value: 0x7f03001f
			public const int ScreenRecorderSettings = 2130903071;
			
			// aapt resource value: 0x7f030020
			public const int ShapeBrushSettings = 2130903072;
			
			// aapt resource value: 0x7f030021
			public const int SideViewController = 2130903073;
			
			// aapt resource value: 0x7f030022
			public const int SmudgeSettings = 2130903074;
			
			// aapt resource value: 0x7f030023
			public const int SpinnerItem = 2130903075;
			
			// aapt resource value: 0x7f030024
			public const int SprayPaintSettings = 2130903076;
			
			// aapt resource value: 0x7f030025
			public const int TextController = 2130903077;
			
			// aapt resource value: 0x7f030026
			public const int TextOptions = 2130903078;
			
			// aapt resource value: 0x7f030027
			public const int TextOptionsBackground = 2130903079;
			
			// aapt resource value: 0x7f030028
			public const int TextOptionsEffects = 2130903080;
			
			// aapt resource value: 0x7f030029
			public const int TextOptionsText = 2130903081;
			
			// aapt resource value: 0x7f03002a
			public const int ToolsOptions = 2130903082;
			
			// aapt resource value: 0x7f03003a
			public const int ToolsOptionsView = 2130903098;
			
			// aapt resource value: 0x7f03003b
			public const int airbrushsettingsview = 2130903099;
			
			// aapt resource value: 0x7f03003c
			public const int blursettingsview = 2130903100;
			
			// aapt resource value: 0x7f03003d
			public const int brushsettingsview = 2130903101;
			
			// aapt resource value: 0x7f03003e
			public const int calligraphypensettingsview = 2130903102;
			
			// aapt resource value: 0x7f03003f
			public const int chalksettingsview = 2130903103;
			
			// aapt resource value: 0x7f030040
			public const int clonestampsettingsview = 2130903104;
			
			// aapt resource value: 0x7f030041
			public const int colorpicker = 2130903105;
			
			// aapt resource value: 0x7f030042
			public const int drawsettingsview = 2130903106;
			
			// aapt resource value: 0x7f030043
			public const int erasersettingsview = 2130903107;
			
			// aapt resource value: 0x7f030044
			public const int eyedroppersettingsview = 2130903108;
			
			// aapt resource value: 0x7f030045
			public const int floodfillsettingsview = 2130903109;
			
			// aapt resource value: 0x7f030046
			public const int layout_resize_dialog = 2130903110;
			
			// aapt resource value: 0x7f030047
			public const int recoloractionsettingsview = 2130903111;
			
			// aapt resource value: 0x7f030048
			public const int scissorssettingsview = 2130903112;
			
			// aapt resource value: 0x7f030049
			public const int shapesettingsview = 2130903113;
			
			// aapt resource value: 0x7f03004a
			public const int smudgesettingsview = 2130903114;
			
			// aapt resource value: 0x7f03004b
			public const int sprayaerosettingsview = 2130903115;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public class Menu {
			
			// aapt resource value: 0x7f0b0000
			public const int MainMenu = 2131427328;
			
			static Menu() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu() {
			}
		}
		
		public class String {
			
			// aapt resource value: 0x7f060048
			public const int Align = 2131099720;
			
			// aapt resource value: 0x7f0600ba
			public const int ApplyToAll = 2131099834;
			
			// aapt resource value: 0x7f0600bb
			public const int BackTitle = 2131099835;
			
			// aapt resource value: 0x7f060043
			public const int Background = 2131099715;
			
			// aapt resource value: 0x7f06004b
			public const int Backgrounds = 2131099723;
			
			// aapt resource value: 0x7f06002a
			public const int Cancel = 2131099690;
			
			// aapt resource value: 0x7f0600bc
			public const int CancelTitle = 2131099836;
			
			// aapt resource value: 0x7f0600bd
			public const int ChooseAspectRatio = 2131099837;
			
			// aapt resource value: 0x7f060049
			public const int Color = 2131099721;
			
			// aapt resource value: 0x7f0600be
			public const int ColorPickerCancel = 2131099838;
			
			// aapt resource value: 0x7f0600bf
			public const int ColorPickerFavoriteColors = 2131099839;
			
			// aapt resource value: 0x7f0600c0
			public const int ColorPickerHueColors = 2131099840;
			
			// aapt resource value: 0x7f0600c1
			public const int ColorPickerInfoAddFavorite = 2131099841;
			
			// aapt resource value: 0x7f0600c2
			public const int ColorPickerRecentColors = 2131099842;
			
			// aapt resource value: 0x7f0600c3
			public const int ColorPickerRemoveFavorite = 2131099843;
			
			// aapt resource value: 0x7f060099
			public const int ColorPicker_Cancel = 2131099801;
			
			// aapt resource value: 0x7f060091
			public const int ColorPicker_ColorPicker = 2131099793;
			
			// aapt resource value: 0x7f060096
			public const int ColorPicker_ColorWheel = 2131099798;
			
			// aapt resource value: 0x7f060092
			public const int ColorPicker_CurrentColor = 2131099794;
			
			// aapt resource value: 0x7f060098
			public const int ColorPicker_Delete = 2131099800;
			
			// aapt resource value: 0x7f060093
			public const int ColorPicker_Favorites = 2131099795;
			
			// aapt resource value: 0x7f060095
			public const int ColorPicker_Hue = 2131099797;
			
			// aapt resource value: 0x7f060097
			public const int ColorPicker_MoveToFront = 2131099799;
			
			// aapt resource value: 0x7f060094
			public const int ColorPicker_Recent = 2131099796;
			
			// aapt resource value: 0x7f06009a
			public const int ColorPicker_SavedToFavorites = 2131099802;
			
			// aapt resource value: 0x7f06003c
			public const int Copy = 2131099708;
			
			// aapt resource value: 0x7f060039
			public const int Crop = 2131099705;
			
			// aapt resource value: 0x7f0600c4
			public const int CropProgressTitle = 2131099844;
			
			// aapt resource value: 0x7f0600c5
			public const int CropTitle = 2131099845;
			
			// aapt resource value: 0x7f0600c6
			public const int CustomSliderMinMaxRange = 2131099846;
			
			// aapt resource value: 0x7f06003b
			public const int Cut = 2131099707;
			
			// aapt resource value: 0x7f060037
			public const int Downloading = 2131099703;
			
			// aapt resource value: 0x7f0600c7
			public const int DrawText_Copy = 2131099847;
			
			// aapt resource value: 0x7f0600c8
			public const int DrawText_Debug = 2131099848;
			
			// aapt resource value: 0x7f0600c9
			public const int DrawText_Error = 2131099849;
			
			// aapt resource value: 0x7f0600ca
			public const int DrawText_ErrorFileNotFound = 2131099850;
			
			// aapt resource value: 0x7f0600cb
			public const int DrawText_ErrorInsufficientStorage = 2131099851;
			
			// aapt resource value: 0x7f0600cc
			public const int DrawText_ErrorMalformedJSON = 2131099852;
			
			// aapt resource value: 0x7f0600cd
			public const int DrawText_Paste = 2131099853;
			
			// aapt resource value: 0x7f0600ce
			public const int DrawText_SelectAll = 2131099854;
			
			// aapt resource value: 0x7f0600cf
			public const int DrawText_Settings = 2131099855;
			
			// aapt resource value: 0x7f060059
			public const int Edit = 2131099737;
			
			// aapt resource value: 0x7f0600d0
			public const int EditColor = 2131099856;
			
			// aapt resource value: 0x7f06005c
			public const int Email = 2131099740;
			
			// aapt resource value: 0x7f060056
			public const int Error = 2131099734;
			
			// aapt resource value: 0x7f0600aa
			public const int Error_UnableToLoadImage = 2131099818;
			
			// aapt resource value: 0x7f0600ab
			public const int Error_UnableToSavePhoto = 2131099819;
			
			// aapt resource value: 0x7f06005b
			public const int Export = 2131099739;
			
			// aapt resource value: 0x7f060031
			public const int Fill = 2131099697;
			
			// aapt resource value: 0x7f06009b
			public const int Filter_AutoFix = 2131099803;
			
			// aapt resource value: 0x7f06009c
			public const int Filter_BlackAndWhite = 2131099804;
			
			// aapt resource value: 0x7f06009d
			public const int Filter_Brightness = 2131099805;
			
			// aapt resource value: 0x7f06009e
			public const int Filter_Contrast = 2131099806;
			
			// aapt resource value: 0x7f06009f
			public const int Filter_FishEye = 2131099807;
			
			// aapt resource value: 0x7f0600a0
			public const int Filter_Grain = 2131099808;
			
			// aapt resource value: 0x7f0600a1
			public const int Filter_Grayscale = 2131099809;
			
			// aapt resource value: 0x7f0600a2
			public const int Filter_Negative = 2131099810;
			
			// aapt resource value: 0x7f0600a3
			public const int Filter_Posterize = 2131099811;
			
			// aapt resource value: 0x7f0600a4
			public const int Filter_Saturate = 2131099812;
			
			// aapt resource value: 0x7f0600a5
			public const int Filter_Sepia = 2131099813;
			
			// aapt resource value: 0x7f0600a6
			public const int Filter_Sharpen = 2131099814;
			
			// aapt resource value: 0x7f0600a7
			public const int Filter_Temperature = 2131099815;
			
			// aapt resource value: 0x7f0600a8
			public const int Filter_Tint = 2131099816;
			
			// aapt resource value: 0x7f0600a9
			public const int Filter_Vignette = 2131099817;
			
			// aapt resource value: 0x7f060054
			public const int Filters = 2131099732;
			
			// aapt resource value: 0x7f060046
			public const int Font = 2131099718;
			
			// aapt resource value: 0x7f060042
			public const int Foreground = 2131099714;
			
			// aapt resource value: 0x7f060050
			public const int Frames = 2131099728;
			
			// aapt resource value: 0x7f0600d1
			public const int FreeSpaceLow = 2131099857;
			
			// aapt resource value: 0x7f06004e
			public const int GoBack = 2131099726;
			
			// aapt resource value: 0x7f060030
			public const int Height = 2131099696;
			
			// aapt resource value: 0x7f060052
			public const int Help = 2131099730;
			
			// aapt resource value: 0x7f060026
			public const int Import = 2131099686;
			
			// aapt resource value: 0x7f060051
			public const int Important = 2131099729;
			
			// aapt resource value: 0x7f060034
			public const int Intensity = 2131099700;
			
			// aapt resource value: 0x7f06002e
			public const int JPG = 2131099694;
			
			// aapt resource value: 0x7f06005f
			public const int Label_AspectRatio = 2131099743;
			
			// aapt resource value: 0x7f060069
			public const int Label_BackgroundColor = 2131099753;
			
			// aapt resource value: 0x7f060073
			public const int Label_BlankCanvas = 2131099763;
			
			// aapt resource value: 0x7f06006a
			public const int Label_BorderColor = 2131099754;
			
			// aapt resource value: 0x7f06006b
			public const int Label_BorderWidth = 2131099755;
			
			// aapt resource value: 0x7f06007c
			public const int Label_CaptureRate = 2131099772;
			
			// aapt resource value: 0x7f060064
			public const int Label_ChangeBackground = 2131099748;
			
			// aapt resource value: 0x7f06007a
			public const int Label_ChooseSource = 2131099770;
			
			// aapt resource value: 0x7f060077
			public const int Label_CompressingImage = 2131099767;
			
			// aapt resource value: 0x7f06006c
			public const int Label_CornerRadius = 2131099756;
			
			// aapt resource value: 0x7f060076
			public const int Label_DrawOnTopOfAPhoto = 2131099766;
			
			// aapt resource value: 0x7f060075
			public const int Label_EditAPhoto = 2131099765;
			
			// aapt resource value: 0x7f060079
			public const int Label_EnterNumber = 2131099769;
			
			// aapt resource value: 0x7f060078
			public const int Label_EnterWidthAndHeight = 2131099768;
			
			// aapt resource value: 0x7f06007d
			public const int Label_FrameRate = 2131099773;
			
			// aapt resource value: 0x7f06006f
			public const int Label_HowItWorks = 2131099759;
			
			// aapt resource value: 0x7f06007e
			public const int Label_IncludeMicrophone = 2131099774;
			
			// aapt resource value: 0x7f060060
			public const int Label_InsertForeground = 2131099744;
			
			// aapt resource value: 0x7f06006e
			public const int Label_MaintainAspectRatio = 2131099758;
			
			// aapt resource value: 0x7f060063
			public const int Label_MaskToForeground = 2131099747;
			
			// aapt resource value: 0x7f060062
			public const int Label_MergeToBackground = 2131099746;
			
			// aapt resource value: 0x7f060061
			public const int Label_MergeToForeground = 2131099745;
			
			// aapt resource value: 0x7f06006d
			public const int Label_MoveToBack = 2131099757;
			
			// aapt resource value: 0x7f060066
			public const int Label_OutlineColor = 2131099750;
			
			// aapt resource value: 0x7f060067
			public const int Label_OutlineSize = 2131099751;
			
			// aapt resource value: 0x7f060081
			public const int Label_PhotoSaved = 2131099777;
			
			// aapt resource value: 0x7f060070
			public const int Label_RemoveAds = 2131099760;
			
			// aapt resource value: 0x7f060072
			public const int Label_SaveAsJPG_Or_PNG = 2131099762;
			
			// aapt resource value: 0x7f060071
			public const int Label_SavePhoto = 2131099761;
			
			// aapt resource value: 0x7f060080
			public const int Label_SaveVideo = 2131099776;
			
			// aapt resource value: 0x7f06007b
			public const int Label_ScreenRecorder = 2131099771;
			
			// aapt resource value: 0x7f060068
			public const int Label_ShadowColor = 2131099752;
			
			// aapt resource value: 0x7f060065
			public const int Label_SolidColor = 2131099749;
			
			// aapt resource value: 0x7f060074
			public const int Label_TransparentCanvas = 2131099764;
			
			// aapt resource value: 0x7f06007f
			public const int Label_VideoSaved = 2131099775;
			
			// aapt resource value: 0x7f060041
			public const int Layers = 2131099713;
			
			// aapt resource value: 0x7f060040
			public const int Loading = 2131099712;
			
			// aapt resource value: 0x7f0600d2
			public const int LoadingPackagesTitle = 2131099858;
			
			// aapt resource value: 0x7f0600d3
			public const int LoadingPath = 2131099859;
			
			// aapt resource value: 0x7f0600d4
			public const int Menu_Item_Layers = 2131099860;
			
			// aapt resource value: 0x7f060053
			public const int More = 2131099731;
			
			// aapt resource value: 0x7f0600d5
			public const int MoveUp = 2131099861;
			
			// aapt resource value: 0x7f060025
			public const int New = 2131099685;
			
			// aapt resource value: 0x7f06002c
			public const int No = 2131099692;
			
			// aapt resource value: 0x7f060029
			public const int OK = 2131099689;
			
			// aapt resource value: 0x7f060035
			public const int Opacity = 2131099701;
			
			// aapt resource value: 0x7f06004a
			public const int Outline = 2131099722;
			
			// aapt resource value: 0x7f06002d
			public const int PNG = 2131099693;
			
			// aapt resource value: 0x7f06003d
			public const int Paste = 2131099709;
			
			// aapt resource value: 0x7f0600d6
			public const int PhotoToolsRemoveDoodle = 2131099862;
			
			// aapt resource value: 0x7f060038
			public const int Processing = 2131099704;
			
			// aapt resource value: 0x7f060055
			public const int Record = 2131099733;
			
			// aapt resource value: 0x7f06003f
			public const int Reset = 2131099711;
			
			// aapt resource value: 0x7f06004f
			public const int Resize = 2131099727;
			
			// aapt resource value: 0x7f06005d
			public const int Resolution = 2131099741;
			
			// aapt resource value: 0x7f060044
			public const int Result = 2131099716;
			
			// aapt resource value: 0x7f060027
			public const int Save = 2131099687;
			
			// aapt resource value: 0x7f060028
			public const int Settings = 2131099688;
			
			// aapt resource value: 0x7f06005a
			public const int Share = 2131099738;
			
			// aapt resource value: 0x7f060032
			public const int Size = 2131099698;
			
			// aapt resource value: 0x7f060036
			public const int Softness = 2131099702;
			
			// aapt resource value: 0x7f06003a
			public const int Spacing = 2131099706;
			
			// aapt resource value: 0x7f06004c
			public const int Stamps = 2131099724;
			
			// aapt resource value: 0x7f060057
			public const int Start = 2131099735;
			
			// aapt resource value: 0x7f06005e
			public const int Support = 2131099742;
			
			// aapt resource value: 0x7f060045
			public const int Swap = 2131099717;
			
			// aapt resource value: 0x7f060047
			public const int Text = 2131099719;
			
			// aapt resource value: 0x7f0600b0
			public const int Text_BlurHelp = 2131099824;
			
			// aapt resource value: 0x7f0600b2
			public const int Text_CannotUndoProceed = 2131099826;
			
			// aapt resource value: 0x7f0600ad
			public const int Text_CloneStampHelp = 2131099821;
			
			// aapt resource value: 0x7f0600ae
			public const int Text_CloneStampReady = 2131099822;
			
			// aapt resource value: 0x7f0600ac
			public const int Text_CreatedWithBlank = 2131099820;
			
			// aapt resource value: 0x7f0600b4
			public const int Text_DrawToolsWorkOnTheForegroundOnly = 2131099828;
			
			// aapt resource value: 0x7f0600b3
			public const int Text_FramesHelp = 2131099827;
			
			// aapt resource value: 0x7f0600b9
			public const int Text_LowDiskSpace = 2131099833;
			
			// aapt resource value: 0x7f0600af
			public const int Text_ScissorsHelp = 2131099823;
			
			// aapt resource value: 0x7f0600b8
			public const int Text_ScreenRecordBug = 2131099832;
			
			// aapt resource value: 0x7f0600b5
			public const int Text_ScreenRecorderCaptureRateExplanation = 2131099829;
			
			// aapt resource value: 0x7f0600b6
			public const int Text_ScreenRecorderFrameRateExplanation = 2131099830;
			
			// aapt resource value: 0x7f0600b1
			public const int Text_SmudgeHelp = 2131099825;
			
			// aapt resource value: 0x7f0600b7
			public const int Text_TouchToOpen = 2131099831;
			
			// aapt resource value: 0x7f060033
			public const int Tolerance = 2131099699;
			
			// aapt resource value: 0x7f060087
			public const int ToolAirBrush = 2131099783;
			
			// aapt resource value: 0x7f06008b
			public const int ToolBlur = 2131099787;
			
			// aapt resource value: 0x7f060082
			public const int ToolBrush = 2131099778;
			
			// aapt resource value: 0x7f060089
			public const int ToolCalligraphyPen = 2131099785;
			
			// aapt resource value: 0x7f06008f
			public const int ToolChalk = 2131099791;
			
			// aapt resource value: 0x7f06008c
			public const int ToolCloneStamp = 2131099788;
			
			// aapt resource value: 0x7f060083
			public const int ToolEraser = 2131099779;
			
			// aapt resource value: 0x7f060084
			public const int ToolEyeDropper = 2131099780;
			
			// aapt resource value: 0x7f060090
			public const int ToolEyeDropperHelp = 2131099792;
			
			// aapt resource value: 0x7f060085
			public const int ToolPaintBucket = 2131099781;
			
			// aapt resource value: 0x7f06008d
			public const int ToolRecolor = 2131099789;
			
			// aapt resource value: 0x7f060086
			public const int ToolScissors = 2131099782;
			
			// aapt resource value: 0x7f060088
			public const int ToolShapeBrush = 2131099784;
			
			// aapt resource value: 0x7f06008a
			public const int ToolSmudge = 2131099786;
			
			// aapt resource value: 0x7f06008e
			public const int ToolSprayPaint = 2131099790;
			
			// aapt resource value: 0x7f06004d
			public const int Tools = 2131099725;
			
			// aapt resource value: 0x7f06003e
			public const int Undo = 2131099710;
			
			// aapt resource value: 0x7f060058
			public const int Video = 2131099736;
			
			// aapt resource value: 0x7f06002f
			public const int Width = 2131099695;
			
			// aapt resource value: 0x7f06002b
			public const int Yes = 2131099691;
			
			// aapt resource value: 0x7f060021
			public const int accept = 2131099681;
			
			// aapt resource value: 0x7f0600d7
			public const int airbrush = 2131099863;
			
			// aapt resource value: 0x7f060001
			public const int auth_google_play_services_client_facebook_display_name = 2131099649;
			
			// aapt resource value: 0x7f060000
			public const int auth_google_play_services_client_google_display_name = 2131099648;
			
			// aapt resource value: 0x7f0600d8
			public const int background = 2131099864;
			
			// aapt resource value: 0x7f0600d9
			public const int blur = 2131099865;
			
			// aapt resource value: 0x7f0600da
			public const int calligraphypen = 2131099866;
			
			// aapt resource value: 0x7f0600db
			public const int cancel = 2131099867;
			
			// aapt resource value: 0x7f0600dc
			public const int chalk = 2131099868;
			
			// aapt resource value: 0x7f0600dd
			public const int clonestamp = 2131099869;
			
			// aapt resource value: 0x7f0600de
			public const int colorPickerAddImportSuccess = 2131099870;
			
			// aapt resource value: 0x7f0600df
			public const int colorPickerCustomColors = 2131099871;
			
			// aapt resource value: 0x7f060018
			public const int common_google_play_services_api_unavailable_text = 2131099672;
			
			// aapt resource value: 0x7f06000a
			public const int common_google_play_services_enable_button = 2131099658;
			
			// aapt resource value: 0x7f060009
			public const int common_google_play_services_enable_text = 2131099657;
			
			// aapt resource value: 0x7f060008
			public const int common_google_play_services_enable_title = 2131099656;
			
			// aapt resource value: 0x7f060007
			public const int common_google_play_services_install_button = 2131099655;
			
			// aapt resource value: 0x7f060005
			public const int common_google_play_services_install_text_phone = 2131099653;
			
			// aapt resource value: 0x7f060006
			public const int common_google_play_services_install_text_tablet = 2131099654;
			
			// aapt resource value: 0x7f060004
			public const int common_google_play_services_install_title = 2131099652;
			
			// aapt resource value: 0x7f060013
			public const int common_google_play_services_invalid_account_text = 2131099667;
			
			// aapt resource value: 0x7f060012
			public const int common_google_play_services_invalid_account_title = 2131099666;
			
			// aapt resource value: 0x7f060011
			public const int common_google_play_services_network_error_text = 2131099665;
			
			// aapt resource value: 0x7f060010
			public const int common_google_play_services_network_error_title = 2131099664;
			
			// aapt resource value: 0x7f060003
			public const int common_google_play_services_notification_ticker = 2131099651;
			
			// aapt resource value: 0x7f06001c
			public const int common_google_play_services_restricted_profile_text = 2131099676;
			
			// aapt resource value: 0x7f06001b
			public const int common_google_play_services_restricted_profile_title = 2131099675;
			
			// aapt resource value: 0x7f06001a
			public const int common_google_play_services_sign_in_failed_text = 2131099674;
			
			// aapt resource value: 0x7f060019
			public const int common_google_play_services_sign_in_failed_title = 2131099673;
			
			// aapt resource value: 0x7f060002
			public const int common_google_play_services_unknown_issue = 2131099650;
			
			// aapt resource value: 0x7f060015
			public const int common_google_play_services_unsupported_text = 2131099669;
			
			// aapt resource value: 0x7f060014
			public const int common_google_play_services_unsupported_title = 2131099668;
			
			// aapt resource value: 0x7f060016
			public const int common_google_play_services_update_button = 2131099670;
			
			// aapt resource value: 0x7f06000c
			public const int common_google_play_services_update_text = 2131099660;
			
			// aapt resource value: 0x7f06000b
			public const int common_google_play_services_update_title = 2131099659;
			
			// aapt resource value: 0x7f06000f
			public const int common_google_play_services_updating_text = 2131099663;
			
			// aapt resource value: 0x7f06000e
			public const int common_google_play_services_updating_title = 2131099662;
			
			// aapt resource value: 0x7f06000d
			public const int common_google_play_services_wear_update_text = 2131099661;
			
			// aapt resource value: 0x7f060017
			public const int common_open_on_phone = 2131099671;
			
			// aapt resource value: 0x7f06001d
			public const int common_signin_button_text = 2131099677;
			
			// aapt resource value: 0x7f06001e
			public const int common_signin_button_text_long = 2131099678;
			
			// aapt resource value: 0x7f060024
			public const int create_calendar_message = 2131099684;
			
			// aapt resource value: 0x7f060023
			public const int create_calendar_title = 2131099683;
			
			// aapt resource value: 0x7f0600e0
			public const int creatingfile = 2131099872;
			
			// aapt resource value: 0x7f060022
			public const int decline = 2131099682;
			
			// aapt resource value: 0x7f0600e1
			public const int default_custom_text = 2131099873;
			
			// aapt resource value: 0x7f0600e2
			public const int delete = 2131099874;
			
			// aapt resource value: 0x7f0600e3
			public const int eraser = 2131099875;
			
			// aapt resource value: 0x7f0600e4
			public const int eyedropper = 2131099876;
			
			// aapt resource value: 0x7f0600e5
			public const int fill = 2131099877;
			
			// aapt resource value: 0x7f0600e6
			public const int foreground = 2131099878;
			
			// aapt resource value: 0x7f0600e7
			public const int importing = 2131099879;
			
			// aapt resource value: 0x7f0600e8
			public const int jpg = 2131099880;
			
			// aapt resource value: 0x7f0600e9
			public const int lasso = 2131099881;
			
			// aapt resource value: 0x7f0600ea
			public const int layers_alert_title = 2131099882;
			
			// aapt resource value: 0x7f0600eb
			public const int layout_resize_dialog_title = 2131099883;
			
			// aapt resource value: 0x7f0600ec
			public const int loading = 2131099884;
			
			// aapt resource value: 0x7f0600ed
			public const int ok = 2131099885;
			
			// aapt resource value: 0x7f0600ee
			public const int pencil = 2131099886;
			
			// aapt resource value: 0x7f0600ef
			public const int png = 2131099887;
			
			// aapt resource value: 0x7f0600f0
			public const int problem_getting_image = 2131099888;
			
			// aapt resource value: 0x7f0600f1
			public const int progress_generic_text = 2131099889;
			
			// aapt resource value: 0x7f0600f2
			public const int recolor = 2131099890;
			
			// aapt resource value: 0x7f0600f3
			public const int savefailed = 2131099891;
			
			// aapt resource value: 0x7f0600f4
			public const int savefile = 2131099892;
			
			// aapt resource value: 0x7f0600f5
			public const int savesucceeded = 2131099893;
			
			// aapt resource value: 0x7f0600f6
			public const int savesucceeded_title = 2131099894;
			
			// aapt resource value: 0x7f0600f7
			public const int select_photo = 2131099895;
			
			// aapt resource value: 0x7f0600f8
			public const int selectfiletype = 2131099896;
			
			// aapt resource value: 0x7f0600f9
			public const int shapebrush = 2131099897;
			
			// aapt resource value: 0x7f0600fa
			public const int share = 2131099898;
			
			// aapt resource value: 0x7f0600fb
			public const int sharedrawing = 2131099899;
			
			// aapt resource value: 0x7f0600fc
			public const int shareraw = 2131099900;
			
			// aapt resource value: 0x7f0600fd
			public const int smudge = 2131099901;
			
			// aapt resource value: 0x7f0600fe
			public const int spraypaint = 2131099902;
			
			// aapt resource value: 0x7f0600ff
			public const int stamp_title = 2131099903;
			
			// aapt resource value: 0x7f060020
			public const int store_picture_message = 2131099680;
			
			// aapt resource value: 0x7f06001f
			public const int store_picture_title = 2131099679;
			
			// aapt resource value: 0x7f060100
			public const int text_options_title = 2131099904;
			
			// aapt resource value: 0x7f060101
			public const int tools_alert_title = 2131099905;
			
			// aapt resource value: 0x7f060102
			public const int tools_options_filters = 2131099906;
			
			// aapt resource value: 0x7f060103
			public const int video = 2131099907;
			
			// aapt resource value: 0x7f060104
			public const int view = 2131099908;
			
			// aapt resource value: 0x7f060105
			public const int wait_saving = 2131099909;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public class Style {
			
			// aapt resource value: 0x7f090001
			public const int AppThemeBase = 2131296257;
			
			// aapt resource value: 0x7f090009
			public const int CaptionLabel = 2131296265;
			
			// aapt resource value: 0x7f090005
			public const int CustomActionBar = 2131296261;
			
			// aapt resource value: 0x7f090003
			public const int CustomDialog = 2131296259;
			
			// aapt resource value: 0x7f090002
			public const int CustomTheme = 2131296258;
			
			// aapt resource value: 0x7f090007
			public const int MyActionBar_MenuTextStyle = 2131296263;
			
			// aapt resource value: 0x7f090006
			public const int MyActionBar_TitleTextStyle = 2131296262;
			
			// aapt resource value: 0x7f09000c
			public const int MyTheme = 2131296268;
			
			// aapt resource value: 0x7f09000a
			public const int PopupAnimation = 2131296266;
			
			// aapt resource value: 0x7f09000b
			public const int SpinnerStyle = 2131296267;
			
			// aapt resource value: 0x7f090008
			public const int TextButton = 2131296264;
			
			// aapt resource value: 0x7f090000
			public const int Theme_IAPTheme = 2131296256;
			
			// aapt resource value: 0x7f09000d
			public const int Theme_Start = 2131296269;
			
			// aapt resource value: 0x7f090004
			public const int ToolbarButton = 2131296260;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		
		public class Xml {
			
			// aapt resource value: 0x7f050000
			public const int filepaths = 2131034112;
			
			// aapt resource value: 0x7f050001
			public const int filepathspro = 2131034113;
			
			static Xml() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Xml() {
			}
		}
		
		
		public class Styleable {
			
			public static int[] AdsAttrs = new int[] {
						2130771974,
						2130771975,
						2130771976};
			
			// aapt resource value: 0
			public const int AdsAttrs_adSize = 0;
			
			// aapt resource value: 1
			public const int AdsAttrs_adSizes = 1;
			
			// aapt resource value: 2
			public const int AdsAttrs_adUnitId = 2;
			
			public static int[] ImageButtonWithText = new int[] {
						2130771980,
						2130771981,
						2130771985,
						2130771986};
			
			// aapt resource value: 1
			public const int ImageButtonWithText_Source = 1;
			
			// aapt resource value: 0
			public const int ImageButtonWithText_Text = 0;
			
			// aapt resource value: 3
			public const int ImageButtonWithText_attr_image = 3;
			
			// aapt resource value: 2
			public const int ImageButtonWithText_attr_text = 2;
			
			public static int[] LoadingImageView = new int[] {
						2130771968,
						2130771969,
						2130771970};
			
			// aapt resource value: 2
			public const int LoadingImageView_circleCrop = 2;
			
			// aapt resource value: 1
			public const int LoadingImageView_imageAspectRatio = 1;
			
			// aapt resource value: 0
			public const int LoadingImageView_imageAspectRatioAdjust = 0;
			
			public static int[] SignInButton = new int[] {
						2130771971,
						2130771972,
						2130771973};
			
			// aapt resource value: 0
			public const int SignInButton_buttonSize = 0;
			
			// aapt resource value: 1
			public const int SignInButton_colorScheme = 1;
			
			// aapt resource value: 2
			public const int SignInButton_scopeUris = 2;
			
			public static int[] SliderWithText = new int[] {
						2130771977,
						2130771978,
						2130771979,
						2130771982,
						2130771983,
						2130771984};
			
			// aapt resource value: 0
			public const int SliderWithText_Caption = 0;
			
			// aapt resource value: 2
			public const int SliderWithText_IsInteger = 2;
			
			// aapt resource value: 1
			public const int SliderWithText_ShowCircle = 1;
			
			// aapt resource value: 3
			public const int SliderWithText_caption = 3;
			
			// aapt resource value: 5
			public const int SliderWithText_integerValue = 5;
			
			// aapt resource value: 4
			public const int SliderWithText_showCircle = 4;
			
			static Styleable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable() {
			}
		}
	}
}
#pragma warning restore 1591
