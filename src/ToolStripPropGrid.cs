/*
 * Two settings objects built to be edited in a PropertyGrid. Each public property wraps a private
 * field and carries attributes that set its group (Category), label (DisplayName), help text
 * (Description) and default (DefaultValue). The grid reads these through reflection, so users see
 * the attribute strings, not the property names. Each DefaultValue must equal its field
 * initializer, because the grid bolds any value that differs from it and resets a property to it.
 */
using System.ComponentModel;

namespace Nyx
{
	/// <summary>
	/// Makes Language the property a PropertyGrid selects first when this object is shown; renaming
	/// Language without updating this string leaves no default property.
	/// </summary>
	[DefaultProperty("Language")]
	public class GeneralProperty
	{
		/// <summary>
		/// These boolean fields start false, matching their DefaultValue attributes; the remaining
		/// fields are initialized at the end of the class.
		/// </summary>
		private bool historySaveLimit = false;
		private bool systrayIcon = false;
		private bool fadeWindows = false;

		/// <summary>
		/// DefaultValue converts the string "enUS" through the enum's type converter, so it must
		/// stay an exact member name of NyxSettings.Language and match the lang initializer below.
		/// </summary>
		[Category("Language"),
		Description("Program language."),
		DisplayName("Language"),
		DefaultValue(typeof(NyxSettings.Language), "enUS")]
		public NyxSettings.Language Language { get { return lang; } set { lang = value; } }

		/// <summary>
		/// The default "none" equals the defaultProfile initializer; the grid routes display and
		/// editing of this string through DefaultProfileConverter.
		/// </summary>
		[Category("General"),
		Description("Profile to connect to at Startup."),
		DisplayName("Default profile"),
		DefaultValue(typeof(string), "none"),
		TypeConverter(typeof(DefaultProfileConverter))]
		public string DefaultProfile { get { return defaultProfile; } set { defaultProfile = value; } }

		/// <summary>
		/// The setter stores any int with no range check, so a zero or negative count is kept as
		/// given; the default 50 mirrors historyDepth.
		/// </summary>
		[Category("History"),
		Description("How many queries to save inside the history."),
		DisplayName("No. of queries to save"),
		DefaultValue(typeof(int), "50")]
		public int HistorySaveQueries { get { return historyDepth; } set { historyDepth = value; } }
		
		[Category("History"),
		Description("Save limit from query inside the history."),
		DisplayName("Save sql limit"),
		DefaultValue(typeof(bool), "false")]
		public bool HistorySaveQueryLimit { 	get { return historySaveLimit; } set { historySaveLimit = value; } }
		
		/// <summary>
		/// The default 100 mirrors sqlQryLimit; like the other int defaults, the string is parsed
		/// with the invariant culture, so it must contain plain digits.
		/// </summary>
		[Category("General"),
		Description("Default limit to append to sql queries (only affects the query editor and changeable through combobox at runtime)."),
		DisplayName("Default sql limit"),
		DefaultValue(typeof(int), "100")]
		public int SqlDefaultQryLimit { get { return sqlQryLimit; } set { sqlQryLimit = value; } }

		[Category("UI"),
		Description("A Systemtray-Icon is used and Nyx will minimize instead of closing. The minimize to Tray option is also available if this Option is not checked."),
		DisplayName("Icon in system tray"),
		DefaultValue(typeof(bool), "false")]
		public bool ShowSystrayIcon { get { return systrayIcon; } set { systrayIcon = value; } }
		
		[Category("UI"),
		Description("Fade windows in on load."),
		DisplayName("Fade windows"),
		DefaultValue(typeof(bool), "false")]
		public bool FadeWindows { get { return fadeWindows; } set { fadeWindows = value; } }

		/// <summary>
		/// Delay in milliseconds, defaulting to 75 to match fadeDelay; it is stored even when
		/// FadeWindows is false.
		/// </summary>
		[Category("UI"),
		Description("Delay to use for fading (in ms)."),
		DisplayName("Fade delay"),
		DefaultValue(typeof(int), "75")]
		public int FadeWindowDelay { get { return fadeDelay; } set { fadeDelay = value; } }

		[Category("Update"),
		Description("Automatically search for newer versions."),
		DisplayName("Auto check update"),
		DefaultValue(typeof(bool), "true")]
		public bool AutoCheckUpdate { get { return autoCheckUpdate; } set { autoCheckUpdate = value; } }

		/// <summary>
		/// The string "EveryWeek" must name a NyxSettings.DefaultTimeSpan member exactly and match
		/// the autoCheckDelay initializer, or a fresh object shows this value as changed.
		/// </summary>
		[Category("Update"),
		Description("Delay between update checks."),
		DisplayName("Check delay"),
		DefaultValue(typeof(NyxSettings.DefaultTimeSpan), "EveryWeek")]
		public NyxSettings.DefaultTimeSpan AutoCheckDelay { get { return autoCheckDelay; } set { autoCheckDelay = value; } }

		/// <summary>
		/// Fields declared after the properties still get these values when an instance is
		/// constructed. Each initializer is paired with a DefaultValue above, e.g. historyDepth =
		/// 50 with "50", so both must change together.
		/// </summary>
		private NyxSettings.Language lang = NyxSettings.Language.enUS;
		private string defaultProfile = "none";
		private int historyDepth = 50;
		private int sqlQryLimit = 100;
		private int fadeDelay = 75;
		private bool autoCheckUpdate = true;
		private NyxSettings.DefaultTimeSpan autoCheckDelay = NyxSettings.DefaultTimeSpan.EveryWeek;
	}

	/// <summary>
	/// Advanced settings edited the same way; unlike GeneralProperty it sets no DefaultProperty,
	/// and its fields sit above the properties with the same pairing of initializer and
	/// DefaultValue.
	/// </summary>
	public class AdvancedProperty
	{
		private bool autoRetrieveDbs = true;
		private bool autoCompletition = true;
		private bool autoCompletUseWords = true;
		private bool autoCompletUseTables = true;
		private bool autoCompletUseViews = true;
		private bool autoCompletUseProcedures = true;
		private bool sqlBldrRetTables = true;
		private bool sqlBldrRetViews = false;
		private bool sqlBldrRetProcedures = false;
		/// <summary>
		/// Hotkeys default to the program folder, while history, profiles, runtime settings and
		/// bookmarks default to the user's application folder; SaveScopeHotKeys' DefaultValue
		/// follows this split.
		/// </summary>
		private NyxSettings.SettingsLocation sSHotKeys = NyxSettings.SettingsLocation.ApplicationFolder;
		private NyxSettings.SettingsLocation sSUserHistory = NyxSettings.SettingsLocation.UsersApplicationFolder;
		private NyxSettings.SettingsLocation sSProfiles = NyxSettings.SettingsLocation.UsersApplicationFolder;
		private NyxSettings.SettingsLocation sSRuntime = NyxSettings.SettingsLocation.UsersApplicationFolder;
		private NyxSettings.SettingsLocation sSBookmarks = NyxSettings.SettingsLocation.UsersApplicationFolder;
		/// <summary>
		/// Fetch size and timeout are stored as given, with no range check on zero or negative
		/// values.
		/// </summary>
		private int initLongFetchSize = 200;
		private int connectionTimeout = 15;

		/// <summary>
		/// The doubled backslashes are C# escapes, so the grid shows
		/// \%homepath%\ApplicationData\Nyx. The same wording repeats in each SaveScope description
		/// and must be edited in all five.
		/// </summary>
		[Category("SaveScope"),
		Description("Save the sql history to the selected scope either \\%homepath%\\ApplicationData\\Nyx or inside the program folder."),
		DisplayName("Save history to"),
		DefaultValue(typeof(NyxSettings.SettingsLocation), "UsersApplicationFolder")]
		public NyxSettings.SettingsLocation SaveScopeHistory { get { return sSUserHistory; } set { sSUserHistory = value; } }

		[Category("SaveScope"),
		Description("Save the profiles the selected scope either \\%homepath%\\ApplicationData\\Nyx or inside the program folder."),
		DisplayName("Save profiles to"),
		DefaultValue(typeof(NyxSettings.SettingsLocation), "UsersApplicationFolder")]
		public NyxSettings.SettingsLocation SaveScopeProfiles { get { return sSProfiles; } set { sSProfiles = value; } }

		[Category("SaveScope"),
		Description("Save the runtimesettings to the selected scope either \\%homepath%\\ApplicationData\\Nyx or inside the program folder."),
		DisplayName("Save runtime settings to"),
		DefaultValue(typeof(NyxSettings.SettingsLocation), "UsersApplicationFolder")]
		public NyxSettings.SettingsLocation SaveScopeRuntime { get { return sSRuntime; } set { sSRuntime = value; } }

		[Category("SaveScope"),
		Description("Save the bookmarks to the selected scope either \\%homepath%\\ApplicationData\\Nyx or inside the program folder."),
		DisplayName("Save bookmarks to"),
		DefaultValue(typeof(NyxSettings.SettingsLocation), "UsersApplicationFolder")]
		public NyxSettings.SettingsLocation SaveScopeBookmarks { get { return sSBookmarks; } set { sSBookmarks = value; } }

		[Category("SaveScope"),
		Description("Save the hotkeys to the selected scope either \\%homepath%\\ApplicationData\\Nyx or inside the program folder."),
		DisplayName("Save hotkeys to"),
		DefaultValue(typeof(NyxSettings.SettingsLocation), "ApplicationFolder")]
		public NyxSettings.SettingsLocation SaveScopeHotKeys	{get { return sSHotKeys;}set { sSHotKeys = value; }}

		/// <summary>
		/// The default 200 mirrors initLongFetchSize; its own "Oracle only" category keeps it apart
		/// from the Database group in the grid.
		/// </summary>
		[Category("Oracle only"),
		Description("Defines the bytes to receive from long fields inside the database. Oracle uses 200 for it's ERP products, so here we go."),
		DisplayName("Initial long fetch size"),
		DefaultValue(typeof(int), "200")]
		public int InitLongFetchSize { get { return initLongFetchSize; } set { initLongFetchSize = value; } }

		[Category("Database"),
		Description("Connection timeout in seconds to use for database connections."),
		DisplayName("Connection timeout"),
		DefaultValue(typeof(int), "15")]
		public int ConnectionTimeout { get { return connectionTimeout; } set { connectionTimeout = value; } }

		/// <summary>
		/// Shares the "Auto prefetch" category with the three SqlBuilder prefetch flags below, so
		/// the grid lists all four together; category names must match character for character to
		/// group.
		/// </summary>
		[Category("Auto prefetch"),
		Description("Auto prefetch databases at connect time (mysql/mssql only)."),
		DisplayName("Prefetch databases"),
		DefaultValue(typeof(bool), "true")]
		public bool AutoPrefetchDbs { get { return autoRetrieveDbs; } set { autoRetrieveDbs = value; } }

		/// <summary>
		/// The five auto-completion properties group under the "Auto-completition" spelling;
		/// changing it on one property alone splits that property into a separate grid category.
		/// </summary>
		[Category("Auto-completition"),
		Description("Enable auto-completition."),
		DisplayName("Enable AutoCompletition"),
		DefaultValue(typeof(bool), "true")]
		public bool EnableAutoCompletition { get { return autoCompletition; } set { autoCompletition = value; } }

		[Category("Auto-completition"),
		Description("Include reserved words in auto-completition."),
		DisplayName("Use sqlwords in AC"),
		DefaultValue(typeof(bool), "true")]
		public bool AutoCompletitionUseWords { get { return autoCompletUseWords; } set { autoCompletUseWords = value; } }

		[Category("Auto-completition"),
		Description("Include tables in auto-completition."),
		DisplayName("Use tables in AC"),
		DefaultValue(typeof(bool), "true")]
		public bool AutoCompletitionUseTables { get { return autoCompletUseTables; } set { autoCompletUseTables = value; } }

		[Category("Auto-completition"),
		Description("Include views in auto-completition."),
		DisplayName("Use views in AC"),
		DefaultValue(typeof(bool), "true")]
		public bool AutoCompletitionUseViews { get { return autoCompletUseViews; } set { autoCompletUseViews = value; } }

		[Category("Auto-completition"),
		Description("Include procedures words in auto-completition."),
		DisplayName("Use procedures in AC"),
		DefaultValue(typeof(bool), "true")]
		public bool AutoCompletitionUseProcedures { get { return autoCompletUseProcedures; } set { autoCompletUseProcedures = value; } }

		/// <summary>
		/// Only table prefetch defaults to true; views and procedures default to false, and each
		/// DefaultValue string matches its field.
		/// </summary>
		[Category("Auto prefetch"),
		Description("Auto prefetch tables at connect time."),
		DisplayName("SqlBuilder prefetch tables"),
		DefaultValue(typeof(bool), "true")]
		public bool SqlBuilderPrefetchTables { get { return sqlBldrRetTables; } set { sqlBldrRetTables = value; } }

		[Category("Auto prefetch"),
		Description("Auto prefetch views at connect time (mysql/mssql only)."),
		DisplayName("SqlBuilder prefetch views"),
		DefaultValue(typeof(bool), "false")]
		public bool SqlBuilderPrefetchViews { get { return sqlBldrRetViews; } set { sqlBldrRetViews = value; } }

		[Category("Auto prefetch"),
		Description("Auto prefetch procedures at connect time (mysql/mssql only)."),
		DisplayName("SqlBuilder prefetch procedures"),
		DefaultValue(typeof(bool), "false")]
		public bool SqlBuilderPrefetchProcedures { get { return sqlBldrRetProcedures; } set { sqlBldrRetProcedures = value; } }
	}
}
