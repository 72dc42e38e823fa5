/*
 * Tells the Android runtime how to turn Java class names in the bound library's 22 packages into
 * managed binding types. RegisterPackages gives the runtime the package paths together with one
 * converter per package. When the runtime needs a managed type for a Java class in one of those
 * packages, it calls the matching converter with the class name. Each converter builds its
 * package's "javaName:ManagedName" table in a static field the first time it runs, then passes it
 * to Lookup. Lookup resolves the managed name to a Type, or returns null.
 */
using System;
using Android.Runtime;

namespace Java.Interop
{
	/// <summary>
	/// Type registrations
	/// </summary>
	class __TypeRegistrations
	{
		/// <summary>
		/// Each of these 22 tables stays null until its converter first runs; after that it is
		/// built and reused for every later lookup in that package.
		/// </summary>
		private static string[] package_com_solnetra_mappings;
		private static string[] package_com_solnetra_badge_mappings;
		private static string[] package_com_solnetra_exception_mappings;
		private static string[] package_com_solnetra_function_mappings;
		private static string[] package_com_solnetra_inapp_mappings;
		private static string[] package_com_solnetra_inapp_event_mappings;
		private static string[] package_com_solnetra_inapp_view_mappings;
		private static string[] package_com_solnetra_inapp_view_inline_mappings;
		private static string[] package_com_solnetra_internal_event_mappings;
		private static string[] package_com_solnetra_internal_network_mappings;
		private static string[] package_com_solnetra_internal_platform_mappings;
		private static string[] package_com_solnetra_internal_platform_prefs_migration_mappings;
		private static string[] package_com_solnetra_internal_platform_utils_mappings;
		private static string[] package_com_solnetra_internal_preference_mappings;
		private static string[] package_com_solnetra_internal_registrar_mappings;
		private static string[] package_com_solnetra_internal_specific_mappings;
		private static string[] package_com_solnetra_internal_utils_mappings;
		private static string[] package_com_solnetra_notification_mappings;
		private static string[] package_com_solnetra_notification_event_mappings;
		private static string[] package_com_solnetra_notification_handlers_message_system_mappings;
		private static string[] package_com_solnetra_notification_handlers_message_user_mappings;
		private static string[] package_com_solnetra_tags_mappings;

		/// <summary>
		/// Classes in these packages are resolved through the converters below only after this has
		/// run.
		/// </summary>
		public static void RegisterPackages()
		{
			// The two arrays are paired by position: the i-th path is served by the i-th
			// converter. For example, a class under com/solnetra/badge goes to
			// lookup_com_solnetra_badge_package, second in both arrays. Adding or removing a
			// package means changing both arrays at the same index.
			TypeManager.RegisterPackages(new[] {
				"com/solnetra",
				"com/solnetra/badge",
				"com/solnetra/exception",
				"com/solnetra/function",
				"com/solnetra/inapp",
				"com/solnetra/inapp/event",
				"com/solnetra/inapp/view",
				"com/solnetra/inapp/view/inline",
				"com/solnetra/internal/event",
				"com/solnetra/internal/network",
				"com/solnetra/internal/platform",
				"com/solnetra/internal/platform/prefs/migration",
				"com/solnetra/internal/platform/utils",
				"com/solnetra/internal/preference",
				"com/solnetra/internal/registrar",
				"com/solnetra/internal/specific",
				"com/solnetra/internal/utils",
				"com/solnetra/notification",
				"com/solnetra/notification/event",
				"com/solnetra/notification/handlers/message/system",
				"com/solnetra/notification/handlers/message/user",
				"com/solnetra/tags"
			},
				new Converter<string, Type>[]
				{
					lookup_com_solnetra_package,
					lookup_com_solnetra_badge_package,
					lookup_com_solnetra_exception_package,
					lookup_com_solnetra_function_package,
					lookup_com_solnetra_inapp_package,
					lookup_com_solnetra_inapp_event_package,
					lookup_com_solnetra_inapp_view_package,
					lookup_com_solnetra_inapp_view_inline_package,
					lookup_com_solnetra_internal_event_package,
					lookup_com_solnetra_internal_network_package,
					lookup_com_solnetra_internal_platform_package,
					lookup_com_solnetra_internal_platform_prefs_migration_package,
					lookup_com_solnetra_internal_platform_utils_package,
					lookup_com_solnetra_internal_preference_package,
					lookup_com_solnetra_internal_registrar_package,
					lookup_com_solnetra_internal_specific_package,
					lookup_com_solnetra_internal_utils_package,
					lookup_com_solnetra_notification_package,
					lookup_com_solnetra_notification_event_package,
					lookup_com_solnetra_notification_handlers_message_system_package,
					lookup_com_solnetra_notification_handlers_message_user_package,
					lookup_com_solnetra_tags_package,
				});
		}

		/// <summary>
		/// Shared by every converter. It finds the entry for javaType in mappings and, if there is
		/// one, resolves the managed half of that entry by name.
		/// </summary>
		private static Type? Lookup(string[] mappings, string javaType)
		{
			var managedType = TypeManager.LookupTypeMapping(mappings, javaType);
			// A class with no entry in this package's table gives null, so this converter yields
			// no managed type for it.
			if (managedType is null)
				return null;

			// The name is not assembly-qualified, so Type.GetType searches only the assembly
			// holding this class and the core library. It returns null instead of throwing when
			// the type is absent, so every mapped type has to live in this assembly.
			return Type.GetType(managedType);
		}

		/// <summary>
		/// Each entry is a JNI class name and a managed type name joined by a colon. Nested Java
		/// classes are written with $ and their managed counterparts with /, as in
		/// BootReceiver$DeviceBootedEvent paired with BootReceiver/DeviceBootedEvent.
		/// </summary>
		private static Type? lookup_com_solnetra_package(string klass)
		{
			// The table is built only on the first lookup in this package and kept in the static
			// field, so later calls skip the allocation.
			if (package_com_solnetra_mappings is null)
				package_com_solnetra_mappings = new[] {
					"com/solnetra/BootReceiver:Solnetra.BootReceiver",
					"com/solnetra/BootReceiver$DeviceBootedEvent:Solnetra.BootReceiver/DeviceBootedEvent",
					"com/solnetra/DeepLinkActivity:Solnetra.DeepLinkActivity",
					"com/solnetra/FcmRegistrationService:Solnetra.FcmRegistrationService",
					"com/solnetra/GDPRManager:Solnetra.GDPRManager",
					"com/solnetra/HandleMessageWorker:Solnetra.HandleMessageWorker",
					"com/solnetra/NetworkReceiver:Solnetra.NetworkReceiver",
					"com/solnetra/NotificationOpenReceiver:Solnetra.NotificationOpenReceiver",
					"com/solnetra/PushFcmIntentService:Solnetra.PushFcmIntentService",
					"com/solnetra/Solnetra:Solnetra.PushNotificationsManager",
					"com/solnetra/SolnetraFcmHelper:Solnetra.SolnetraFcmHelper",
					"com/solnetra/SolnetraInitProvider:Solnetra.SolnetraInitProvider",
					"com/solnetra/SolnetraSharedDataProvider:Solnetra.SolnetraSharedDataProvider",
					"com/solnetra/SolnetraWorkManagerHelper:Solnetra.SolnetraWorkManagerHelper",
					"com/solnetra/SendCachedRequestWorker:Solnetra.SendCachedRequestWorker"
				};
			// One entry here pairs a Java class with a managed type whose simple name differs from
			// it. A managed name therefore cannot be derived from the Java name; only this table
			// links the two.
			return Lookup(package_com_solnetra_mappings, klass);
		}

		/// <summary>
		/// Covers the two badge bindings shown with DoNotGenerateAcw. Their JNI names must match
		/// the ones in their Register attributes for a lookup to succeed.
		/// </summary>
		private static Type? lookup_com_solnetra_badge_package(string klass)
		{
			if (package_com_solnetra_badge_mappings is null)
				package_com_solnetra_badge_mappings = new[] {
					"com/solnetra/badge/BadgePlugin:Solnetra.Badge.BadgePlugin",
					"com/solnetra/badge/SolnetraBadge:Solnetra.Badge.SolnetraBadge"
				};
			// For example, com/solnetra/badge/BadgePlugin resolves to the Type named
			// Solnetra.Badge.BadgePlugin. Any other class in this package gets null.
			return Lookup(package_com_solnetra_badge_mappings, klass);
		}

		/// <summary>
		/// Exception classes are listed one by one. A Java exception class in this package that has
		/// no entry is not mapped by this converter.
		/// </summary>
		private static Type? lookup_com_solnetra_exception_package(string klass)
		{
			if (package_com_solnetra_exception_mappings is null)
				package_com_solnetra_exception_mappings = new[] {
					"com/solnetra/exception/GetTagsException:Solnetra.Exception.GetTagsException",
					"com/solnetra/exception/MergeUserException:Solnetra.Exception.MergeUserException",
					"com/solnetra/exception/PostEventException:Solnetra.Exception.PostEventException",
					"com/solnetra/exception/SolnetraException:Solnetra.Exception.SolnetraException",
					"com/solnetra/exception/RegisterForPushNotificationsException:Solnetra.Exception.RegisterForPushNotificationsException",
					"com/solnetra/exception/UnregisterForPushNotificationException:Solnetra.Exception.UnregisterForPushNotificationException"
				};
			return Lookup(package_com_solnetra_exception_mappings, klass);
		}

		/// <summary>
		/// Single-entry table, still routed through Lookup, so every package follows the same path.
		/// </summary>
		private static Type? lookup_com_solnetra_function_package(string klass)
		{
			if (package_com_solnetra_function_mappings is null)
				package_com_solnetra_function_mappings = new[] { "com/solnetra/function/Result:Solnetra.Function.Result" };
			return Lookup(package_com_solnetra_function_mappings, klass);
		}

		/// <summary>
		/// Lists two classes; any other class name in this package makes Lookup return null.
		/// </summary>
		private static Type? lookup_com_solnetra_inapp_package(string klass)
		{
			if (package_com_solnetra_inapp_mappings is null)
				package_com_solnetra_inapp_mappings = new[] {
					"com/solnetra/inapp/InAppRetrieverWorker:Solnetra.InApp.InAppRetrieverWorker",
					"com/solnetra/inapp/SolnetraInApp:Solnetra.InApp.SolnetraInApp"
				};
			return Lookup(package_com_solnetra_inapp_mappings, klass);
		}

		private static Type? lookup_com_solnetra_inapp_event_package(string klass)
		{
			if (package_com_solnetra_inapp_event_mappings is null)
				package_com_solnetra_inapp_event_mappings = new[] { "com/solnetra/inapp/event/InAppsReadyEvent:Solnetra.InApp.Event.InAppsReadyEvent" };
			return Lookup(package_com_solnetra_inapp_event_mappings, klass);
		}

		/// <summary>
		/// Classes under the view/inline subpackage are not found here: their package has its own
		/// path and converter, registered separately below.
		/// </summary>
		private static Type? lookup_com_solnetra_inapp_view_package(string klass)
		{
			if (package_com_solnetra_inapp_view_mappings is null)
				package_com_solnetra_inapp_view_mappings = new[] {
					"com/solnetra/inapp/view/RemoteUrlActivity:Solnetra.InApp.View.RemoteUrlActivity",
					"com/solnetra/inapp/view/RichMediaWebActivity:Solnetra.InApp.View.RichMediaWebActivity",
					"com/solnetra/inapp/view/WebActivity:Solnetra.InApp.View.WebActivity"
				};
			return Lookup(package_com_solnetra_inapp_view_mappings, klass);
		}

		/// <summary>
		/// Served for the inline view package only, because RegisterPackages lists it as a separate
		/// path from its parent view package.
		/// </summary>
		private static Type? lookup_com_solnetra_inapp_view_inline_package(string klass)
		{
			if (package_com_solnetra_inapp_view_inline_mappings is null)
				package_com_solnetra_inapp_view_inline_mappings = new[] { "com/solnetra/inapp/view/inline/InlineInAppView:Solnetra.InApp.View.Inline.InlineInAppView" };
			return Lookup(package_com_solnetra_inapp_view_inline_mappings, klass);
		}

		/// <summary>
		/// Event-bus classes and event types share this one table, since they are in the same Java
		/// package.
		/// </summary>
		private static Type? lookup_com_solnetra_internal_event_package(string klass)
		{
			if (package_com_solnetra_internal_event_mappings is null)
				package_com_solnetra_internal_event_mappings = new[] {
					"com/solnetra/internal/event/AppIdChangedEvent:Solnetra.Internal.Event.AppIdChangedEvent",
					"com/solnetra/internal/event/DataEvent:Solnetra.Internal.Event.DataEvent",
					"com/solnetra/internal/event/Emitter:Solnetra.Internal.Event.Emitter",
					"com/solnetra/internal/event/EventBus:Solnetra.Internal.Event.EventBus",
					"com/solnetra/internal/event/InitHwidEvent:Solnetra.Internal.Event.InitHwidEvent",
					"com/solnetra/internal/event/PermissionEvent:Solnetra.Internal.Event.PermissionEvent",
					"com/solnetra/internal/event/Subscription:Solnetra.Internal.Event.Subscription"
				};
			return Lookup(package_com_solnetra_internal_event_mappings, klass);
		}

		/// <summary>
		/// Even the exception type in this package is mapped here, not by the exception package's
		/// converter, because its JNI path is under the network package.
		/// </summary>
		private static Type? lookup_com_solnetra_internal_network_package(string klass)
		{
			if (package_com_solnetra_internal_network_mappings is null)
				package_com_solnetra_internal_network_mappings = new[] {
					"com/solnetra/internal/network/NetworkException:Solnetra.Internal.Network.NetworkException",
					"com/solnetra/internal/network/NetworkModule:Solnetra.Internal.Network.NetworkModule",
					"com/solnetra/internal/network/PushRequest:Solnetra.Internal.Network.PushRequest"
				};
			return Lookup(package_com_solnetra_internal_network_mappings, klass);
		}

		private static Type? lookup_com_solnetra_internal_platform_package(string klass)
		{
			if (package_com_solnetra_internal_platform_mappings is null)
				package_com_solnetra_internal_platform_mappings = new[] { "com/solnetra/internal/platform/AndroidPlatformModule:Solnetra.Internal.Platform.AndroidPlatformModule" };
			return Lookup(package_com_solnetra_internal_platform_mappings, klass);
		}

		/// <summary>
		/// MigrationScheme is the element type of the collection that
		/// BadgePlugin.GetPrefsMigrationSchemes returns. Its nested AvailableType follows the $ and
		/// / convention.
		/// </summary>
		private static Type? lookup_com_solnetra_internal_platform_prefs_migration_package(string klass)
		{
			if (package_com_solnetra_internal_platform_prefs_migration_mappings is null)
				package_com_solnetra_internal_platform_prefs_migration_mappings = new[] {
					"com/solnetra/internal/platform/prefs/migration/MigrationScheme:Solnetra.Internal.Platform.Prefs.Migration.MigrationScheme",
					"com/solnetra/internal/platform/prefs/migration/MigrationScheme$AvailableType:Solnetra.Internal.Platform.Prefs.Migration.MigrationScheme/AvailableType"
				};
			return Lookup(package_com_solnetra_internal_platform_prefs_migration_mappings, klass);
		}

		private static Type? lookup_com_solnetra_internal_platform_utils_package(string klass)
		{
			if (package_com_solnetra_internal_platform_utils_mappings is null)
				package_com_solnetra_internal_platform_utils_mappings = new[] { "com/solnetra/internal/platform/utils/GeneralUtils:Solnetra.Internal.Platform.Utils.GeneralUtils" };
			return Lookup(package_com_solnetra_internal_platform_utils_mappings, klass);
		}

		/// <summary>
		/// Ten preference value types share this table. Adding a new one in the Java package needs
		/// an entry here before it can resolve.
		/// </summary>
		private static Type? lookup_com_solnetra_internal_preference_package(string klass)
		{
			if (package_com_solnetra_internal_preference_mappings is null)
				package_com_solnetra_internal_preference_mappings = new[] {
					"com/solnetra/internal/preference/PreferenceArrayListValue:Solnetra.Internal.Preference.PreferenceArrayListValue",
					"com/solnetra/internal/preference/PreferenceBooleanValue:Solnetra.Internal.Preference.PreferenceBooleanValue",
					"com/solnetra/internal/preference/PreferenceClassValue:Solnetra.Internal.Preference.PreferenceClassValue",
					"com/solnetra/internal/preference/PreferenceIntValue:Solnetra.Internal.Preference.PreferenceIntValue",
					"com/solnetra/internal/preference/PreferenceJsonObjectValue:Solnetra.Internal.Preference.PreferenceJsonObjectValue",
					"com/solnetra/internal/preference/PreferenceLongValue:Solnetra.Internal.Preference.PreferenceLongValue",
					"com/solnetra/internal/preference/PreferenceSoundTypeValue:Solnetra.Internal.Preference.PreferenceSoundTypeValue",
					"com/solnetra/internal/preference/PreferenceStringValue:Solnetra.Internal.Preference.PreferenceStringValue",
					"com/solnetra/internal/preference/PreferenceValueFactory:Solnetra.Internal.Preference.PreferenceValueFactory",
					"com/solnetra/internal/preference/PreferenceVibrateTypeValue:Solnetra.Internal.Preference.PreferenceVibrateTypeValue"
				};
			return Lookup(package_com_solnetra_internal_preference_mappings, klass);
		}

		private static Type? lookup_com_solnetra_internal_registrar_package(string klass)
		{
			if (package_com_solnetra_internal_registrar_mappings is null)
				package_com_solnetra_internal_registrar_mappings = new[] { "com/solnetra/internal/registrar/RegistrarWorker:Solnetra.Internal.Registrar.RegistrarWorker" };
			return Lookup(package_com_solnetra_internal_registrar_mappings, klass);
		}

		/// <summary>
		/// DeviceSpecificProvider$Builder is a nested Java class. Its managed name uses / for the
		/// nesting, the same convention as the other nested entries.
		/// </summary>
		private static Type? lookup_com_solnetra_internal_specific_package(string klass)
		{
			if (package_com_solnetra_internal_specific_mappings is null)
				package_com_solnetra_internal_specific_mappings = new[] {
					"com/solnetra/internal/specific/DeviceSpecificProvider:Solnetra.Internal.Specific.DeviceSpecificProvider",
					"com/solnetra/internal/specific/DeviceSpecificProvider$Builder:Solnetra.Internal.Specific.DeviceSpecificProvider/Builder",
					"com/solnetra/internal/specific/FcmDeviceSpecificIniter:Solnetra.Internal.Specific.FcmDeviceSpecificIniter"
				};
			return Lookup(package_com_solnetra_internal_specific_mappings, klass);
		}

		/// <summary>
		/// PWLog$Level maps to the nested managed type PWLog/Level; PWLog itself has a separate
		/// entry.
		/// </summary>
		private static Type? lookup_com_solnetra_internal_utils_package(string klass)
		{
			if (package_com_solnetra_internal_utils_mappings is null)
				package_com_solnetra_internal_utils_mappings = new[] {
					"com/solnetra/internal/utils/ImageUtils:Solnetra.Internal.Utils.ImageUtils",
					"com/solnetra/internal/utils/JsonUtils:Solnetra.Internal.Utils.JsonUtils",
					"com/solnetra/internal/utils/LockScreenReceiver:Solnetra.Internal.Utils.LockScreenReceiver",
					"com/solnetra/internal/utils/LockScreenUtils:Solnetra.Internal.Utils.LockScreenUtils",
					"com/solnetra/internal/utils/NotificationRegistrarHelper:Solnetra.Internal.Utils.NotificationRegistrarHelper",
					"com/solnetra/internal/utils/PermissionActivity:Solnetra.Internal.Utils.PermissionActivity",
					"com/solnetra/internal/utils/PWLog:Solnetra.Internal.Utils.PWLog",
					"com/solnetra/internal/utils/PWLog$Level:Solnetra.Internal.Utils.PWLog/Level",
					"com/solnetra/internal/utils/TranslucentActivity:Solnetra.Internal.Utils.TranslucentActivity"
				};
			return Lookup(package_com_solnetra_internal_utils_mappings, klass);
		}

		/// <summary>
		/// The largest table here, with sixteen entries. It includes the nested
		/// LocalNotification$Builder alongside its outer class.
		/// </summary>
		private static Type? lookup_com_solnetra_notification_package(string klass)
		{
			if (package_com_solnetra_notification_mappings is null)
				package_com_solnetra_notification_mappings = new[] {
					"com/solnetra/notification/Action:Solnetra.Notification.Action",
					"com/solnetra/notification/LocalNotification:Solnetra.Notification.LocalNotification",
					"com/solnetra/notification/LocalNotification$Builder:Solnetra.Notification.LocalNotification/Builder",
					"com/solnetra/notification/LocalNotificationReceiver:Solnetra.Notification.LocalNotificationReceiver",
					"com/solnetra/notification/LocalNotificationRequest:Solnetra.Notification.LocalNotificationRequest",
					"com/solnetra/notification/NotificationFactory:Solnetra.Notification.NotificationFactory",
					"com/solnetra/notification/NotificationServiceExtension:Solnetra.Notification.NotificationServiceExtension",
					"com/solnetra/notification/PushMessage:Solnetra.Notification.PushMessage",
					"com/solnetra/notification/SolnetraNotificationFactory:Solnetra.Notification.SolnetraNotificationFactory",
					"com/solnetra/notification/SolnetraNotificationSettings:Solnetra.Notification.SolnetraNotificationSettings",
					"com/solnetra/notification/SolnetraSummaryNotificationFactory:Solnetra.Notification.SolnetraSummaryNotificationFactory",
					"com/solnetra/notification/RescheduleNotificationsWorker:Solnetra.Notification.RescheduleNotificationsWorker",
					"com/solnetra/notification/SoundType:Solnetra.Notification.SoundType",
					"com/solnetra/notification/SummaryNotificationFactory:Solnetra.Notification.SummaryNotificationFactory",
					"com/solnetra/notification/SummaryNotificationUtils:Solnetra.Notification.SummaryNotificationUtils",
					"com/solnetra/notification/VibrateType:Solnetra.Notification.VibrateType"
				};
			return Lookup(package_com_solnetra_notification_mappings, klass);
		}

		/// <summary>
		/// Registration and deregistration events each have success and error types, four entries
		/// in all.
		/// </summary>
		private static Type? lookup_com_solnetra_notification_event_package(string klass)
		{
			if (package_com_solnetra_notification_event_mappings is null)
				package_com_solnetra_notification_event_mappings = new[] {
					"com/solnetra/notification/event/DeregistrationErrorEvent:Solnetra.Notification.Event.DeregistrationErrorEvent",
					"com/solnetra/notification/event/DeregistrationSuccessEvent:Solnetra.Notification.Event.DeregistrationSuccessEvent",
					"com/solnetra/notification/event/RegistrationErrorEvent:Solnetra.Notification.Event.RegistrationErrorEvent",
					"com/solnetra/notification/event/RegistrationSuccessEvent:Solnetra.Notification.Event.RegistrationSuccessEvent"
				};
			return Lookup(package_com_solnetra_notification_event_mappings, klass);
		}

		/// <summary>
		/// The system and user message-handler packages are separate paths in RegisterPackages, so
		/// each has its own converter and table.
		/// </summary>
		private static Type? lookup_com_solnetra_notification_handlers_message_system_package(string klass)
		{
			if (package_com_solnetra_notification_handlers_message_system_mappings is null)
				package_com_solnetra_notification_handlers_message_system_mappings = new[] { "com/solnetra/notification/handlers/message/system/MessageSystemHandleChainProvider:Solnetra.Notification.Handlers.Message.System.MessageSystemHandleChainProvider" };
			return Lookup(package_com_solnetra_notification_handlers_message_system_mappings, klass);
		}

		/// <summary>
		/// Holds the user-message handler classes and NotificationCreatedEvent, which lives in the
		/// same Java package.
		/// </summary>
		private static Type? lookup_com_solnetra_notification_handlers_message_user_package(string klass)
		{
			if (package_com_solnetra_notification_handlers_message_user_mappings is null)
				package_com_solnetra_notification_handlers_message_user_mappings = new[] {
					"com/solnetra/notification/handlers/message/user/MessageHandleChainProvider:Solnetra.Notification.Handlers.Message.User.MessageHandleChainProvider",
					"com/solnetra/notification/handlers/message/user/NotificationCreatedEvent:Solnetra.Notification.Handlers.Message.User.NotificationCreatedEvent",
					"com/solnetra/notification/handlers/message/user/NotificationMessageHandler:Solnetra.Notification.Handlers.Message.User.NotificationMessageHandler"
				};
			return Lookup(package_com_solnetra_notification_handlers_message_user_mappings, klass);
		}

		/// <summary>
		/// The last converter, paired with the final path, com/solnetra/tags. The nested
		/// TagsBundle$Builder has its own entry next to TagsBundle.
		/// </summary>
		private static Type? lookup_com_solnetra_tags_package(string klass)
		{
			if (package_com_solnetra_tags_mappings is null)
				package_com_solnetra_tags_mappings = new[] {
					"com/solnetra/tags/Tags:Solnetra.Tags.Tags",
					"com/solnetra/tags/TagsBundle:Solnetra.Tags.TagsBundle",
					"com/solnetra/tags/TagsBundle$Builder:Solnetra.Tags.TagsBundle/Builder"
				};
			return Lookup(package_com_solnetra_tags_mappings, klass);
		}
	}
}
