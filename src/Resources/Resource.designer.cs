#pragma warning disable 1591

namespace com.tortavex {
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource {
		static Resource() {
			Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
		}
		
		public class Attribute {
			public const int adSize = 2130771968;
			public const int adSizes = 2130771969;
			public const int adUnitId = 2130771970;
			public const int font = 2130771978;
			public const int fontProviderAuthority = 2130771971;
			public const int fontProviderCerts = 2130771974;
			public const int fontProviderFetchStrategy = 2130771975;
			public const int fontProviderFetchTimeout = 2130771976;
			public const int fontProviderPackage = 2130771972;
			public const int fontProviderQuery = 2130771973;
			public const int fontStyle = 2130771977;
			public const int fontWeight = 2130771979;
			
			static Attribute() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute() {
			}
		}
		
		public class Boolean {
			public const int abc_action_bar_embed_tabs = 2131230720;
			
			static Boolean() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Boolean() {
			}
		}
		
		public class Color {
			public const int notification_action_color_filter = 2131165187;
			public const int notification_icon_bg_color = 2131165188;
			public const int notification_material_background_media_default_color = 2131165184;
			public const int primary_text_default_material_dark = 2131165185;
			public const int ripple_material_light = 2131165189;
			public const int secondary_text_default_material_dark = 2131165186;
			public const int secondary_text_default_material_light = 2131165190;
			
			static Color() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public class Dimension {
			public const int compat_button_inset_horizontal_material = 2131296260;
			public const int compat_button_inset_vertical_material = 2131296261;
			public const int compat_button_padding_horizontal_material = 2131296262;
			public const int compat_button_padding_vertical_material = 2131296263;
			public const int compat_control_corner_material = 2131296264;
			public const int notification_action_icon_size = 2131296265;
			public const int notification_action_text_size = 2131296266;
			public const int notification_big_circle_margin = 2131296267;
			public const int notification_content_margin_start = 2131296257;
			public const int notification_large_icon_height = 2131296268;
			public const int notification_large_icon_width = 2131296269;
			public const int notification_main_column_padding_top = 2131296258;
			public const int notification_media_narrow_margin = 2131296259;
			public const int notification_right_icon_size = 2131296270;
			public const int notification_right_side_padding_top = 2131296256;
			public const int notification_small_icon_background_padding = 2131296271;
			public const int notification_small_icon_size_as_large = 2131296272;
			public const int notification_subtext_size = 2131296273;
			public const int notification_top_pad = 2131296274;
			public const int notification_top_pad_large_text = 2131296275;
			
			static Dimension() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension() {
			}
		}
		
		public class Drawable {
			public const int background = 2130837504;
			public const int Icon = 2130837505;
			public const int notification_action_background = 2130837506;
			public const int notification_bg = 2130837507;
			public const int notification_bg_low = 2130837508;
			public const int notification_bg_low_normal = 2130837509;
			public const int notification_bg_low_pressed = 2130837510;
			public const int notification_bg_normal = 2130837511;
			public const int notification_bg_normal_pressed = 2130837512;
			public const int notification_icon_background = 2130837513;
			public const int notification_template_icon_bg = 2130837516;
			public const int notification_template_icon_low_bg = 2130837517;
			public const int notification_tile_bg = 2130837514;
			public const int notify_panel_notification_icon_bg = 2130837515;
			
			static Drawable() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public class Id {
			public const int action0 = 2131361810;
			public const int action_container = 2131361807;
			public const int action_divider = 2131361814;
			public const int action_image = 2131361808;
			public const int action_text = 2131361809;
			public const int actions = 2131361824;
			public const int adContainer = 2131361806;
			public const int adContainerTop = 2131361803;
			public const int async = 2131361798;
			public const int blocking = 2131361799;
			public const int cancel_action = 2131361811;
			public const int chronometer = 2131361819;
			public const int end_padder = 2131361826;
			public const int forever = 2131361800;
			public const int icon = 2131361821;
			public const int icon_group = 2131361825;
			public const int info = 2131361820;
			public const int italic = 2131361801;
			public const int line1 = 2131361792;
			public const int line3 = 2131361793;
			public const int media_actions = 2131361813;
			public const int normal = 2131361802;
			public const int notification_background = 2131361823;
			public const int notification_main_column = 2131361816;
			public const int notification_main_column_container = 2131361815;
			public const int ProgressBar = 2131361804;
			public const int right_icon = 2131361822;
			public const int right_side = 2131361817;
			public const int status_bar_latest_event_content = 2131361812;
			public const int tag_transition_group = 2131361794;
			public const int text = 2131361795;
			public const int text2 = 2131361796;
			public const int time = 2131361818;
			public const int title = 2131361797;
			public const int webviewCont = 2131361805;
			
			static Id() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public class Integer {
			public const int cancel_button_image_alpha = 2130968577;
			public const int google_play_services_version = 2130968576;
			public const int status_bar_notification_info_maxnum = 2130968578;
			
			static Integer() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
		
		public class Layout {
			public const int Main = 2130903040;
			public const int notification_action = 2130903041;
			public const int notification_action_tombstone = 2130903042;
			public const int notification_media_action = 2130903043;
			public const int notification_media_cancel_action = 2130903044;
			public const int notification_template_big_media = 2130903045;
			public const int notification_template_big_media_custom = 2130903046;
			public const int notification_template_big_media_narrow = 2130903047;
			public const int notification_template_big_media_narrow_custom = 2130903048;
			public const int notification_template_custom_big = 2130903049;
			public const int notification_template_icon_group = 2130903050;
			public const int notification_template_lines_media = 2130903051;
			public const int notification_template_media = 2130903052;
			public const int notification_template_media_custom = 2130903053;
			public const int notification_template_part_chronometer = 2130903054;
			public const int notification_template_part_time = 2130903055;
			
			static Layout() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public class String {
			public const int common_google_play_services_unknown_issue = 2131034112;
			public const int status_bar_notification_info_overflow = 2131034113;
			
			static String() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
		
		public class Style {
			public const int TextAppearance_Compat_Notification = 2131099654;
			public const int TextAppearance_Compat_Notification_Info = 2131099655;
			public const int TextAppearance_Compat_Notification_Info_Media = 2131099649;
			public const int TextAppearance_Compat_Notification_Line2 = 2131099660;
			public const int TextAppearance_Compat_Notification_Line2_Media = 2131099653;
			public const int TextAppearance_Compat_Notification_Media = 2131099650;
			public const int TextAppearance_Compat_Notification_Time = 2131099656;
			public const int TextAppearance_Compat_Notification_Time_Media = 2131099651;
			public const int TextAppearance_Compat_Notification_Title = 2131099657;
			public const int TextAppearance_Compat_Notification_Title_Media = 2131099652;
			public const int Theme_IAPTheme = 2131099648;
			public const int Widget_Compat_NotificationActionContainer = 2131099658;
			public const int Widget_Compat_NotificationActionText = 2131099659;
			
			static Style() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
		
		public class Styleable {
			public static int[] AdsAttrs = new int[] {
					2130771968,
					2130771969,
					2130771970};
			public const int AdsAttrs_adSize = 0;
			public const int AdsAttrs_adSizes = 1;
			public const int AdsAttrs_adUnitId = 2;
			public static int[] FontFamily = new int[] {
					2130771971,
					2130771972,
					2130771973,
					2130771974,
					2130771975,
					2130771976};
			public static int[] FontFamilyFont = new int[] {
					16844082,
					16844083,
					16844095,
					2130771977,
					2130771978,
					2130771979};
			public const int FontFamilyFont_android_font = 0;
			public const int FontFamilyFont_android_fontStyle = 2;
			public const int FontFamilyFont_android_fontWeight = 1;
			public const int FontFamilyFont_font = 4;
			public const int FontFamilyFont_fontStyle = 3;
			public const int FontFamilyFont_fontWeight = 5;
			public const int FontFamily_fontProviderAuthority = 0;
			public const int FontFamily_fontProviderCerts = 3;
			public const int FontFamily_fontProviderFetchStrategy = 4;
			public const int FontFamily_fontProviderFetchTimeout = 5;
			public const int FontFamily_fontProviderPackage = 1;
			public const int FontFamily_fontProviderQuery = 2;
			static Styleable() {
				Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable() {
			}
		}
	}
}
#pragma warning restore 1591
