using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace NyxSettings
{
	/// <summary>
	/// The database engines a profile can connect to.
	/// </summary>
	public enum DBType { MYSQL, ORACLE, MSSQL, POSTGRESQL, ODBC }

	/// <summary>
	/// Which group of settings a SettingsChangedEventArgs reports.
	/// </summary>
	public enum SettingsType { General, Advanced, FontColor }

	public enum Language { enUS, deDE }

	public enum DefaultTimeSpan { EveryStart, EveryDay, EveryWeek, EveryMonth }

	/// <summary>
	/// ApplicationFolder is the program's own folder, UsersApplicationFolder the user's
	/// application data folder (Nyx below it).
	/// </summary>
	public enum SettingsLocation { ApplicationFolder, UsersApplicationFolder }

	/// <summary>
	/// One connection profile; the password is kept encrypted by NyxCrypt.EncryptPasw.
	/// </summary>
	public class ProfileSettings
	{
		public string ProfileName = String.Empty;
		public DBType ProfileDBType = DBType.MYSQL;
		public string ProfileTarget = String.Empty;
		public string ProfileDB = String.Empty;
		public string ProfileUser = String.Empty;
		public string ProfilePasw = String.Empty;
		public string ProfileParam1 = String.Empty;
		public string ProfileAddString = String.Empty;
		/// <summary>
		/// Oracle long fetch size of this profile; -1 means unset, so the application setting is used.
		/// </summary>
		public int InitLongFetchSize = -1;
	}

	/// <summary>
	/// Settings that the program keeps for itself between runs.
	/// </summary>
	public class RuntimeSettings
	{
		public string LastSelectedPath = String.Empty;
	}

	/// <summary>
	/// The user's settings: everything the General, Advanced and Font/colour property pages show;
	/// fonts as "name;size;style", colours as ARGB values.
	/// </summary>
	public class UserApplicationSettings
	{
		public struct StructBookmark
		{
			public string Name;
			public string IsCat;
			public string Category;
		}

		// General
		public Language Language = Language.enUS;
		public string DefaultProfile = "none";
		public int HistorySaveQueries = 50;
		public bool HistorySaveQueryLimit = false;
		public int SqlDefaultQryLimit = 100;
		public bool ShowSystrayIcon = false;
		public bool FadeWindows = false;
		public int FadeWindowDelay = 75;
		public bool AutoCheckUpdate = true;
		public DefaultTimeSpan AutoCheckDelay = DefaultTimeSpan.EveryWeek;
		// Advanced
		public SettingsLocation SaveScopeHistory = SettingsLocation.UsersApplicationFolder;
		public SettingsLocation SaveScopeProfiles = SettingsLocation.UsersApplicationFolder;
		public SettingsLocation SaveScopeRuntime = SettingsLocation.UsersApplicationFolder;
		public SettingsLocation SaveScopeBookmarks = SettingsLocation.UsersApplicationFolder;
		public SettingsLocation SaveScopeHotKeys = SettingsLocation.ApplicationFolder;
		public int InitLongFetchSize = 200;
		public int ConnectionTimeout = 15;
		public bool AutoPrefetchDbs = true;
		public bool EnableAutoCompletition = true;
		public bool AutoCompletitionUseWords = true;
		public bool AutoCompletitionUseTables = true;
		public bool AutoCompletitionUseViews = true;
		public bool AutoCompletitionUseProcedures = true;
		public bool SqlBuilderPrefetchTables = true;
		public bool SqlBuilderPrefetchViews = false;
		public bool SqlBuilderPrefetchProcedures = false;
		// Fonts and colours
		public string DataGridFont = "Verdana;8.25;Regular";
		public string SqlEditFieldFont = "Verdana;8.25;Regular";
		public string SqlHistoryFont = "Verdana;8.25;Regular";
		public string SqlLoggingFont = "Verdana;8.25;Regular";
		public int DataGridForeColor = System.Drawing.Color.Black.ToArgb();
		public int DataGridBackColor = System.Drawing.Color.White.ToArgb();
		public int DataGridAltForeColor = System.Drawing.Color.Black.ToArgb();
		public int DataGridAltBackColor = System.Drawing.Color.GhostWhite.ToArgb();
		public int DataGridSelForeColor = System.Drawing.Color.AliceBlue.ToArgb();
		public int DataGridSelBackColor = System.Drawing.Color.Gray.ToArgb();
	}

	/// <summary>
	/// Reads and writes the settings files as XML; a missing file gives the defaults and is
	/// written at once.
	/// </summary>
	public static class SettingsFiles
	{
		public const string UserSettingsFile = "settings.xml";
		public const string RuntimeFile = "runtime.xml";
		public const string ProfilesFile = "profiles.xml";
		public const string BookmarksFile = "bookmarks.xml";

		/// <summary>
		/// The folder a SaveScope setting names, made when absent.
		/// </summary>
		public static string GetPath(SettingsLocation location, string file)
		{
			string dir = location == SettingsLocation.ApplicationFolder
				? Path.GetDirectoryName(Application.ExecutablePath)
				: Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Nyx");
			Directory.CreateDirectory(dir);
			return Path.Combine(dir, file);
		}

		public static T Load<T>(string path) where T : new()
		{
			if (!File.Exists(path))
			{
				T def = new T();
				Save(path, def);
				return def;
			}
			using (FileStream fs = File.OpenRead(path))
				return (T)new XmlSerializer(typeof(T)).Deserialize(fs);
		}

		public static void Save<T>(string path, T obj)
		{
			using (FileStream fs = File.Create(path))
				new XmlSerializer(typeof(T)).Serialize(fs, obj);
		}

		public static Hashtable LoadProfiles(string path)
		{
			Hashtable ht = new Hashtable();
			foreach (ProfileSettings prf in Load<List<ProfileSettings>>(path))
				ht[prf.ProfileName] = prf;
			return ht;
		}

		public static void SaveProfiles(string path, Hashtable profiles)
		{
			List<ProfileSettings> prfs = new List<ProfileSettings>();
			foreach (ProfileSettings prf in profiles.Values)
				prfs.Add(prf);
			Save(path, prfs);
		}

		/// <summary>
		/// The bookmarks table: name, iscat, category and the bookmark's sql.
		/// </summary>
		public static DataTable LoadBookmarks(string path)
		{
			DataTable dt = new DataTable("bookmark");
			foreach (string col in new string[] { "name", "iscat", "category", "sql" })
				dt.Columns.Add(col, typeof(string));
			if (File.Exists(path))
				dt.ReadXml(path);
			else
				dt.WriteXml(path, XmlWriteMode.WriteSchema);
			return dt;
		}
	}
}
