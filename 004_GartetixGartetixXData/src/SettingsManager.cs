/*
 * Keeps application settings in two forms and moves values between them. One form is the rows of a
 * database Settings table, cached in the static _settings list. The other is a per-user JSON text
 * in which each top-level property holds one serialized setting object. The JSON helpers parse
 * that text, change or read one property, and return a newly serialized string that must be passed
 * on to the next call. CheckUserSettingsOnStartUp fills missing user entries with defaults,
 * GetCurrentUserSettings turns that JSON into Setting objects, and LoadStartUpSettings applies
 * such a list to cultures and global flags and creates missing database rows. Many values are
 * "|"-separated option lists in which the selected option carries a leading "#".
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Gartetix.GartetixX.Localization;
using Gartetix.GartetixX.Log;
using Gartetix.GartetixX.Tools;
using DevExpress.LookAndFeel;

namespace Gartetix.GartetixX.Data
{
	/// <summary>
	/// All members are static, so the cached settings list and LocalizedLanguagesNames are shared
	/// by every caller in the process. Database writes made through Entity Framework go through
	/// AddOrUpdateSetting and DeleteSetting, which also refresh or trim the cache.
	/// </summary>
	public static class SettingsManager
	{
		/// <summary>
		/// Cache of the Settings table rows; null means not loaded yet. Settings and
		/// InitializeSettings fill it lazily, AddOrUpdateSetting replaces it after each save, and
		/// DeleteSetting removes single entries from it.
		/// </summary>
		private static List<Setting> _settings;

		public static List<Setting> Settings
		{
			get
			{
				// On first access, all rows are read with AsNoTracking and the context is disposed
				// by the using block. The cached entities are therefore detached, and editing them
				// does not write to the database by itself; changes must be passed to
				// AddOrUpdateSetting.
				if (_settings == null)
				{
					using (Entities entities = CurrentState.GetDefaultEntities(false))
					{
						_settings = entities.Settings.AsNoTracking().ToList();
					}
				}
				return _settings;
			}
		}

		/// <summary>
		/// Maps the type attribute of each kept language element to that element's text. In this
		/// file it is assigned only by LoadLocalisedLanguageDictionary, which also hands the same
		/// instance to ProLocalization.
		/// </summary>
		public static Dictionary<string, string> LocalizedLanguagesNames;

		/// <summary>
		/// Loads the data from the data store and returns all available settings.
		/// </summary>
		/// <param name="aContext"></param>
		/// <param name="aForceInitialize"></param>
		public static List<Setting> InitializeSettings(Entities aContext, bool aForceInitialize = false)
		{
			// The supplied context is only read and stays owned by the caller. An existing cache
			// is kept unless aForceInitialize is true, which is how rows changed outside this
			// class, for example by the raw SQL in DeleteLanguageSettings, get picked up.
			if(_settings == null || aForceInitialize)
				_settings = aContext.Settings.AsNoTracking().ToList();
			return _settings;
		}

		/// <summary>
		/// Parses a string into a JSon object.
		/// </summary>
		/// <param name="aJsonText">The json text as string.</param>
		/// <returns>The JObject or <c>null</c> if it is not possible to parse the input.</returns>
		public static Object JsonToObject(string aJsonText)
		{
			JObject jObject = null;
			// Blank input returns null without logging. Text that is not valid JSON, or whose root
			// is not an object, makes JObject.Parse throw; the error is logged and null is
			// returned as well. The result is a JObject typed as object, so callers cast it back,
			// as GetSettingsValueAsString does.
			if (!String.IsNullOrWhiteSpace(aJsonText))
			{
				try
				{
					jObject = JObject.Parse(aJsonText);
				}
				catch (Exception ex) 
				{
					ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "SettingsManager", "Error in JsonToObject(String jsonText)", ex);
				}
				return jObject;
			}
			else
			{
				return null;
			}
		}

		public static String ObjectToJson(object aParam)
		{
			JObject jObject = null;
			// A JObject argument goes through the JObject(JObject) constructor, and any other
			// object is passed to JObject as content. Either way the result is serialized with
			// JsonConvert's default settings, so the text is compact. A null argument yields null
			// rather than the text "null".
			if (aParam != null)
			{
				if (aParam.GetType() != typeof(JObject))
				{
					jObject = new JObject(aParam);
				}
				else
				{
					jObject = new JObject((JObject)aParam);
				}
				return JsonConvert.SerializeObject(jObject);
			}
			return null;
		}

		/// <summary>
		/// Adds an object with the given propertyname to a text object.
		/// </summary>
		/// <param name="aJsonText">The json text to write to, if null or empty an empty JObject is used.</param>
		/// <param name="aPropertyName">The name of the property.</param>
		/// <param name="aObj">The object to write.</param>
		/// <returns>The object as string or null.</returns>
		public static string AddPropertyToJsonText(string aJsonText, string aPropertyName, object aObj)
		{
			JObject jObject = null;

			// A blank property name returns null before anything is parsed. Blank JSON text starts
			// from an empty object, and a parse error is logged.
			if (!String.IsNullOrWhiteSpace(aPropertyName))
			{
				if (!String.IsNullOrWhiteSpace(aJsonText))
				{
					try
					{
						jObject = JObject.Parse(aJsonText);
					}
					catch (Exception ex)
					{
						ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "SettingsManager.AddPropertyToJsonText", "Error in AddPropertyToJsonText", ex);
					}
				}
				else
				{
					jObject = new JObject();
				}

				// An existing property is replaced when aObj is non-null and not an empty array,
				// and it is removed when aObj is null or an empty array. A missing property is
				// added for any non-null aObj, including an empty array. Example: {"a":1} with "a"
				// and new int[0] gives {}, while {"b":1} with "a" and new int[0] gives
				// {"b":1,"a":[]}. Passing null is how UpdateJSonSettingLanguage clears
				// LanguageType_User.
				if (jObject.Properties().Any(p => p.Name == aPropertyName))
				{
					if (aObj != null && ((aObj.GetType().IsArray && ((Array)aObj).Length > 0) || !aObj.GetType().IsArray))
					{
						jObject[aPropertyName] = JToken.FromObject(aObj);
					}
					else
					{
						jObject.Remove(aPropertyName);
					}
				}
				else if(aObj != null)
				{
					jObject.Add(aPropertyName, JToken.FromObject(aObj));
				}

				// The changed object is serialized again through ObjectToJson, so the caller gets
				// compact text even when the input was indented.
				return ObjectToJson(jObject);
			}
			return null;
		}

		/// <summary>
		/// Removes an object with the given propertyname to a text object.
		/// </summary>
		/// <param name="aJsonText">The json text to write to, if null or empty an empty JObject is used.</param>
		/// <param name="aPropertyName">The name of the property to remove.</param>
		/// <returns>The object as string or null.</returns>
		public static string RemovePropertyFromJsonText(string aJsonText, string aPropertyName)
		{
			JObject jObject = null;

			// The name is matched exactly and case-sensitively. A blank name returns null. Blank
			// text starts from an empty object, and a parse error is logged.
			if (!String.IsNullOrWhiteSpace(aPropertyName))
			{
				if (!String.IsNullOrWhiteSpace(aJsonText))
				{
					try
					{
						jObject = JObject.Parse(aJsonText);
					}
					catch (Exception ex)
					{
						ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "SettingsManager.RemovePropertyToJsonText", "Error in RemovePropertyToJsonText", ex);
					}
				}
				else
				{
					jObject = new JObject();
				}

				if (jObject.Properties().Any(p => p.Name == aPropertyName))
				{
					jObject.Remove(aPropertyName);
				}

				// The object is serialized again even when nothing was removed, so blank input
				// with any name comes back as {}.
				return ObjectToJson(jObject);
			}
			return null;
		}

		/// <summary>
		/// Removes an object with the given propertyname to a text object.
		/// </summary>
		/// <param name="aJsonText">The json text to write to, if null or empty an empty JObject is used.</param>
		/// <param name="aPropertyName">The name of the property to remove.</param>
		/// <returns>The object as string or null.</returns>
		public static string RemoveSettingsLikeFromJsonText(string aJsonText, string aPropertyName)
		{
			JObject jObject = null;

			// This removes every top-level property whose name starts with aPropertyName, not only
			// an exact match. String.StartsWith is used without a comparison argument, so case
			// matters.
			if (!String.IsNullOrWhiteSpace(aPropertyName))
			{
				if (!String.IsNullOrWhiteSpace(aJsonText))
				{
					try
					{
						jObject = JObject.Parse(aJsonText);
					}
					catch (Exception ex)
					{
						ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "SettingsManager.RemovePropertyToJsonText", "Error in RemovePropertyToJsonText", ex);
					}
				}
				else
				{
					jObject = new JObject();
				}
				//Remove All Properties like aPropertyName
				JProperty jProperty = null;
				// Properties() is queried again after each removal, so no removal happens while
				// that sequence is being enumerated. The loop ends once no name with the prefix is
				// left. Example: prefix "currentprojectgridfolderlayout" drops both that key and a
				// key "currentprojectgridfolderlayout_v2".
				do
				{
					jProperty = jObject.Properties().FirstOrDefault(p => p.Name.StartsWith(aPropertyName));
					if (jProperty != null)
					{
						jObject.Remove(jProperty.Name);
					}
				} while (jProperty != null);

				return ObjectToJson(jObject);
			}
			return null;
		}

		/// <summary>
		/// Gets an fixed set of settings objects and removes them from the JSON UserSetting.
		/// </summary>
		/// <param name="aJsonText">The json text</param>
		/// <returns>The modified json text with removed settings.</returns>
		public static string CleanUserSettings(string aJsonText)
		{
			// Exact-name entries: each is removed only when it is found, and the text is
			// serialized again once for each removed entry.
			List<string> settingsToRemove = new List<string>() {
				"foldpaneldialog_richtextmenubar",
				"currentreportitemlayoutcontrols",
				"currentreportitemlayoutcontrols_v2",
				"currentreportitemlayoutcontrols_v3",
				"currentreportitempreviewinvolvedlayout",
				"currentreportitempreviewinvolvedlayoutV2",
				"currentreportitempreviewlayoutcontrols",
				"currentreportitempreviewlayoutcontrolsV2",
				"currentreportitempreviewlayoutcontrolsV3",
				"currentreportitempreviewlayoutcontrolsV4",
				"currentreportitempreviewlayoutcontrolsV5"
			};

			foreach (string setting in settingsToRemove)
			{
				// The lookup converts the property to JObject, so these entries are expected to be
				// JSON objects. A conversion error is not caught here; CheckUserSettingsOnStartUp
				// logs it and rethrows.
				Object oldProperty = SettingsManager.GetPropertyFromJsonText<JObject>(aJsonText, setting, null);
				if (oldProperty != null)
				{
					aJsonText = RemovePropertyFromJsonText(aJsonText, setting);
				}
			}

			// Prefix entries: every key that starts with one of these names is dropped, which
			// covers suffixed variants of the same layout. The text is serialized again for each
			// prefix, even when nothing matched.
			List<string> settingsLikeToRemove = new List<string>() {
				"currentprojectgridprojectlayout",
				"currentprojectgridfolderlayout",
				"currentprojectgridreportcollectionlayout",
				"currentprojectgridreportlayout",
				"currentprojectgridreportitemlayout",
				"currentprojectgridchapterlayout"
			};

			foreach (string setting in settingsLikeToRemove)
			{
				aJsonText = RemoveSettingsLikeFromJsonText(aJsonText, setting);
			}

			return aJsonText;
		}

		/// <summary>
		/// Creates a JSON-String from an Object
		/// </summary>
		/// <param name="aObj">Object to serialize</param>
		/// <returns>JsonString</returns>
		public static string CreateJsonFromObject(Object aObj)
		{
			// Unlike ObjectToJson, any value is serialized directly, including arrays, and null
			// becomes the text "null".
			return JsonConvert.SerializeObject(aObj);
		}

		/// <summary>
		/// Gets a tuple list from a json string.
		/// </summary>
		/// <param name="aJson">The input json string.</param>
		/// <returns>The json string deserialzed to an tuple.</returns>
		public static List<Tuple<string, string>> GetTupleListFromJson(string aJson)
		{
			// Json.NET writes Tuple<string,string> as an object with Item1 and Item2, so the
			// expected input is an array like [{"Item1":"a","Item2":"b"}]. Parse errors are not
			// caught here.
			List<Tuple<string, string>> tupleList = JsonConvert.DeserializeObject<List<Tuple<string, string>>>(aJson);
			return tupleList;
		}

		/// <summary>
		/// Gets an property from an jSon text.
		/// </summary>
		/// <typeparam name="T">The type of the property.</typeparam>
		/// <param name="jsonText">The text to get the property from.</param>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="aDefault">The default to return if the property does not exist.</param>
		/// <returns>The json property or default(aDefault) if the property does not exist. <c>null</c> if the text to parse is empty.</returns>
		public static T GetPropertyFromJsonText<T>(String jsonText, String propertyName, T aDefault = default(T))
		{
			JObject jo = null;
			// Returns aDefault for blank text or a blank name, for unparsable text (which is
			// logged), and for a missing key. Only the parse sits inside try: when the key exists
			// but its value cannot be converted to T, ToObject throws to the caller. Callers in
			// this file pass T = JObject with a null default to test whether a user entry exists.
			if (!String.IsNullOrWhiteSpace(jsonText) && !String.IsNullOrWhiteSpace(propertyName))
			{
				try
				{
					jo = JObject.Parse(jsonText);
				}
				catch (Exception ex)
				{
					ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "SettingsManager", "Error in GetPropertyFromJsonText<T>(String jsonText, String propertyName)", ex);
					return aDefault;
				}
				if (jo[propertyName] != null)
				{
					return jo[propertyName].ToObject<T>();
				}
				else
				{
					return aDefault;
				}
			}
			else
			{
				return aDefault;
			}
		}

		/// <summary>
		/// Gets an property from an jSon object.
		/// </summary>
		/// <typeparam name="T">The type of the property.</typeparam>
		/// <param name="aJsonObject">The object to get the parameter from.</param>
		/// <param name="aPropertyName">The name of the property.</param>
		/// <param name="aDefault">The default to return if the property does not exist.</param>
		/// <returns>The json property or default(aDefault) if the property does not exist. <c>null</c> if the text to parse is empty.</returns>
		public static T GetPropertyFromJsonObject<T>(JObject aJsonObject, String aPropertyName, T aDefault = default(T))
		{
			// Follows the same rules as GetPropertyFromJsonText without the parsing step. A null
			// object, a blank name or a missing key gives aDefault, and conversion errors reach
			// the caller.
			if (aJsonObject != null && !String.IsNullOrWhiteSpace(aPropertyName))
			{
				JToken token = aJsonObject[aPropertyName];
				if (token != null)
				{
					return token.ToObject<T>();
				}
				else
				{
					return aDefault;
				}
			}
			else
			{
				return aDefault;
			}
		}

		
		 /// <summary>
		/// Gets a list of properties from an jSon text.
		/// </summary>
		/// <param name="aJsonText">The text to get the properties from.</param>
		/// <returns>A dictionary containing all propertynames and associated values, empty dictionary if the text to parse is empty.</returns>
		 public static Dictionary<string, object> GetPropertiesFormJsonText(string aJsonText)
		 {
			 JObject jo = null;
			 // A parse failure is logged and leaves jo null, which GetPropertiesFormJsonObject
			 // turns into an empty dictionary. Callers therefore cannot tell invalid text apart
			 // from an object with no properties.
			 if (!String.IsNullOrWhiteSpace(aJsonText))
			 {
				 try
				 {
					 jo = JObject.Parse(aJsonText);
				 }
				 catch (Exception ex)
				 {
					 ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "SettingsManager", "Error in GetPropertiesFormJsonText(String jsonText)", ex);
				 }
				 return GetPropertiesFormJsonObject(jo);
			 }
			 else
			 {
				 return new Dictionary<string, Object>();
			 }
		 }
		     
		/// <summary>
		/// Gets a list of properties from an jSon text.
		/// </summary>
		/// <param name="aJsonObject">The json object to get the properties from.</param>
		/// <returns>A dictionary containing all propertynames and associated values, empty dictionary if the text to parse is empty.</returns>
		public static Dictionary<string, object> GetPropertiesFormJsonObject(JObject aJsonObject)
		{
			if (aJsonObject != null)
			{
				IEnumerable<JProperty> jProperties = aJsonObject.Properties();
				Dictionary<string, Object> returnDictionary = new Dictionary<string, object>();
				foreach (JProperty jProperty in jProperties)
				{
					// A JObject holds each property name only once, so Add never meets a duplicate
					// key here. Each value is converted with ToObject<object> before it is stored.
					returnDictionary.Add(jProperty.Name, jProperty.Value.ToObject<object>());
				}
				return returnDictionary;
			}
			else
			{
				return new Dictionary<string, Object>();
			}
		}

		/// <summary>
		/// Builds the two-level tree (category nodes, then group nodes) from the cached database
		/// settings plus aUserSettings, optionally narrowed by aFilters. Visibility, admin and
		/// hosting rules decide which settings take part.
		/// </summary>
		public static TreeListSource CreateSettingsDataSource(CurrentUserEnvironment aEnvironment, String[] aFilters, List<Setting> aUserSettings, bool aUserIsAdmin)
		{
			TreeListSource retList;
			// Only visible rows are taken, and rows flagged AdminSetting are dropped whatever
			// aUserIsAdmin says. The name-based admin check further down is a separate test.
			List<Setting> lSettings = SettingsManager.Settings.Where(s => s.isVisible).ToList();
			lSettings.RemoveAll(s => s.AdminSetting);
			// Collab mode hides the whole Synchronizations category.
			if (aEnvironment.IsCollabMode)
			{
				lSettings.RemoveAll(s => s.SettingCategory == "Synchronizations");
			}
			// Without the Outlook hosting right, the OutlookSyncSettingsForm and
			// EmailClient_User_Login entries are hidden by name.
			if (!RightsManager.OutlookEnabledByHosting)
			{
				lSettings.RemoveAll(s => s.SettingName == "OutlookSyncSettingsForm");
				lSettings.RemoveAll(s => s.SettingName == "EmailClient_User_Login");
			}

			// User settings, such as the list GetCurrentUserSettings returns, are appended when
			// they are visible and List.Contains does not already report them. Contains relies on
			// Setting's equality.
			foreach (Setting setting in aUserSettings)
			{
				if(!lSettings.Contains(setting) && setting.isVisible)
				{
					lSettings.Add(setting);
				}
			}

			// Moves every General-group entry to the front. Inserting at 0 shifts the current
			// entry to i + 1, which is then removed, and the next entry lands back at i + 1 for
			// the next pass. Later General entries end up ahead of earlier ones. Example: [A, G1,
			// B, G2] becomes [G1, A, B, G2] and then [G2, G1, A, B].
			for (int i = 0; i < lSettings.Count(); i++)
			{
				if (lSettings[i].SettingGroup == "General")
				{
					lSettings.Insert(0, lSettings[i]);
					lSettings.RemoveAt(i + 1);
				}
			}

			// A null or empty filter array, or a single empty string, selects the unfiltered
			// branch; anything else is treated as a list of patterns.
			List<Setting> lShownSettings = new List<Setting>();

			//show all settings
			if (aFilters == null || aFilters.Length == 0 || (aFilters.Length == 1 && aFilters[0] == String.Empty))
			{
				foreach (Setting setting in lSettings)
				{
					// The FullMode_Admin group is left out of the unfiltered list.
					// LoadStartUpSettings creates it as a hidden row.
					if (setting.SettingGroup != "FullMode_Admin")
					{
						// StringTools.CheckIfAdminSetting judges by name alone. Settings it flags
						// are listed only when aUserIsAdmin is true, and every listed setting must
						// also be visible.
						if ((StringTools.CheckIfAdminSetting(setting.SettingName) == false && setting.isVisible == true)
							|| (StringTools.CheckIfAdminSetting(setting.SettingName) == true && aUserIsAdmin == true && setting.isVisible == true))
						{
							// A JSON-valued setting is expanded into one entry per top-level
							// property. Each entry is named group plus key and keeps the parent's
							// SettingID. Example: group "EmpLongName" holding
							// {"Title":...,"FirstName":...} yields entries "EmpLongNameTitle" and
							// "EmpLongNameFirstName".
							if (StringTools.checkIfJSonSetting(setting.SettingName) && setting.isVisible == true)
							{
								Dictionary<string, object> valueDictionary = GetPropertiesFormJsonText(setting.Value);
								foreach (var item in valueDictionary)
								{
									lShownSettings.Add(new Setting
									{
										SettingName = $"{setting.SettingGroup}{item.Key}",
										SettingCategory = setting.SettingCategory,
										SettingGroup = setting.SettingGroup,
										SettingType = setting.SettingType,
										isVisible = setting.isVisible,
										CreationDate = setting.CreationDate,
										DeletionDate = setting.DeletionDate,
										IsDeleted = setting.IsDeleted,
										SettingID = setting.SettingID,
										Value = item.Value.ToString()
									});
								}
							}
							else
							{
								lShownSettings.Add(setting);
							}
						}
					}
				}
				// OrderBy is a stable sort, so within each category the General-first order from
				// above is kept.
				lShownSettings = lShownSettings.OrderBy(s => s.SettingCategory).ToList();
			}
			//show specific settings
			else
			{
				// Each filter is used as a case-insensitive regular expression on the localized
				// texts of category, name and group, with those properties used as resource keys.
				// Characters such as '.' or '(' keep their regex meaning. The predicate reads the
				// lShownSettings variable, so it sees the list as reassigned by the sort inside
				// the loop.
				foreach (string filter in aFilters)
				{
					foreach (Setting setting in lSettings.Where(
																s => ((s.SettingCategory != null && Regex.Match(ProLocalization.resMan.GetString(s.SettingCategory), filter, RegexOptions.IgnoreCase).Success)
																|| (s.SettingName != null && Regex.Match(ProLocalization.resMan.GetString(s.SettingName), filter, RegexOptions.IgnoreCase).Success)
																|| (s.SettingGroup != null && Regex.Match(ProLocalization.resMan.GetString(s.SettingGroup), filter, RegexOptions.IgnoreCase).Success))
																&& !lShownSettings.Contains(s)
																))
					{
						// Same admin rule as the unfiltered branch; visibility was already
						// enforced when lSettings was built.
						if (StringTools.CheckIfAdminSetting(setting.SettingName) == false || (StringTools.CheckIfAdminSetting(setting.SettingName) == true && aUserIsAdmin == true))
						{
							if (StringTools.checkIfJSonSetting(setting.SettingName))
							{
								Dictionary<string, object> valueDictionary = GetPropertiesFormJsonText(setting.Value);
								foreach (var item in valueDictionary)
								{
									lShownSettings.Add(new Setting
									{
										SettingName = $"{setting.SettingGroup}{item.Key}",
										SettingCategory = setting.SettingCategory,
										SettingGroup = setting.SettingGroup,
										SettingType = setting.SettingType,
										isVisible = setting.isVisible,
										CreationDate = setting.CreationDate,
										DeletionDate = setting.DeletionDate,
										IsDeleted = setting.IsDeleted,
										SettingID = setting.SettingID,
										Value = item.Value.ToString()
									});
								}
							}
							else
							{
								lShownSettings.Add(setting);
							}
						}
						lShownSettings = lShownSettings.OrderBy(s => s.SettingCategory).ToList();
					}
				}
			}

			// Only categories and groups become nodes. Individual settings are not added to the
			// tree here; lShownSettings only decides which category and group nodes exist.
			retList = new TreeListSource(null, null, null);
			// Categories and groups appear in the order of the category-sorted list. Each
			// TreeListSource attaches itself to the parent passed in, so the unused local still
			// builds the tree.
			foreach (string category in lShownSettings.Select(s => s.SettingCategory).Distinct())
			{
				TreeListSource lCategoryNode = new TreeListSource(retList, new string[] { category }, category);
				foreach (string name in lShownSettings.Where( s=> s.SettingCategory == category).Select(s => s.SettingGroup).Distinct())
				{
					TreeListSource lGroupNode = new TreeListSource(lCategoryNode, new string[] { name }, name);
				}
			}
			return retList;
		}

		/// <summary>
		/// Delete a Setting from list
		/// </summary>
		/// <param name="aSetting">Setting to delete</param>
		/// <param name="aContext">Context</param>
		public static void DeleteSetting(Setting aSetting, Entities aContext = null)
		{
			// A supplied context stays owned by the caller and is not disposed. A context created
			// here is disposed at the end.
			if (aSetting != null)
			{
				Entities lContext = null;
				if (aContext != null)
				{
					lContext = aContext;
				}
				else
				{
					lContext = CurrentState.GetDefaultEntities(false);
				}

				// Only a positive SettingID is looked up. An unsaved setting (ID 0), or an ID with
				// no row, changes neither the database nor the cache.
				if (aSetting.SettingID > 0)
				{
					Setting dbSetting = lContext.Settings.Find(aSetting.SettingID);
					if (dbSetting != null)
					{
						lContext.Settings.Remove(dbSetting);
						lContext.SaveChanges();
						// After the database delete is saved, the cached entry with the same ID is
						// removed too, so Settings stops listing the deleted row without a full
						// reload.
						Setting setting = Settings.FirstOrDefault(se => se.SettingID == aSetting.SettingID);
						if (setting != null)
						{
							Settings.Remove(setting);
						}
					}
				}
				if (aContext == null)
					lContext.Dispose();
			}
		}

		/// <summary>
		/// Delete a Setting from list
		/// </summary>
		/// <param name="aCategory">Category of the setting to delete</param>
		/// <param name="aGroup">Group of the setting to delete</param>
		/// <param name="aName">Name of the setting to delete</param>
		/// <param name="aContext">Context</param>
		public static void DeleteSetting(string aCategory, string aGroup, string aName, Entities aContext = null)
		{
			// Looks in the cache for the exact category, group and name triple; the first match is
			// deleted, and nothing happens when there is none.
			Setting setting = Settings.Find(s => s.SettingCategory == aCategory && s.SettingGroup == aGroup && s.SettingName == aName);
			if(setting != null)
				DeleteSetting(setting, aContext);
		}

		/// <summary>
		/// Adds or updates the Setting
		/// </summary>
		/// <param name="setting"></param>
		public static void AddOrUpdateSetting(Setting setting)
		{
			// A context is opened only for this call and disposed afterwards. The overload saves
			// and reloads the cache from it.
			using (Entities entities = CurrentState.GetDefaultEntities(false))
				AddOrUpdateSetting(setting, entities);
		}

		/// <summary>
		/// Adds or updates the Setting with the option to use a seperate context.
		/// </summary>
		/// <param name="setting"></param>
		/// <param name="aContext"></param>
		public static void AddOrUpdateSetting(Setting setting, Entities aContext)
		{
			// Positive SettingID: the row with that key is overwritten field by field, including
			// category, group and name. Attach together with EntityState.Modified flags the entity
			// so that SaveChanges writes its mapped columns. If no row has that ID, nothing is
			// updated, but SaveChanges and the cache reload still run.
			if (setting.SettingID > 0)
			{
				Setting dbSetting = aContext.Settings.Find(setting.SettingID);
				if (dbSetting != null)
				{
					dbSetting.IsDeleted = setting.IsDeleted;
					dbSetting.isVisible = setting.isVisible;
					dbSetting.SettingCategory = setting.SettingCategory;
					dbSetting.SettingGroup = setting.SettingGroup;
					dbSetting.SettingName = setting.SettingName;
					dbSetting.SettingType = setting.SettingType;
					dbSetting.Value = setting.Value;
					dbSetting.BinaryValue = setting.BinaryValue;
					aContext.Settings.Attach(dbSetting);
					aContext.Entry(dbSetting).State = EntityState.Modified;
				}
			}
			else
			{
				// SettingID 0 or less: the row is matched by category, group and name, and only
				// the state and value fields are copied onto it. If none matches, the passed
				// object itself is added to the context.
				Setting dbSetting = aContext.Settings.FirstOrDefault(x => x.SettingCategory == setting.SettingCategory && x.SettingGroup == setting.SettingGroup && x.SettingName == setting.SettingName);
				if (dbSetting != null)
				{
					dbSetting.IsDeleted = setting.IsDeleted;
					dbSetting.isVisible = setting.isVisible;
					dbSetting.SettingType = setting.SettingType;
					dbSetting.Value = setting.Value;
					dbSetting.BinaryValue = setting.BinaryValue;
					aContext.Settings.Attach(dbSetting);
					aContext.Entry(dbSetting).State = EntityState.Modified;
				}
				else
				{
					aContext.Settings.Add(setting);
				}
			}
			// Every call saves at once and then reloads the whole table into _settings, so a later
			// Settings read sees the change. LoadStartUpSettings relies on this when it calls
			// SetEmployeeLongNameSyntax right after creating the EmpLongName row. Unlike the other
			// loaders, this query does not use AsNoTracking.
			aContext.SaveChanges();
			_settings = aContext.Settings.ToList();
		}

		/// <summary>
		/// Returns the Settings Value for the selected filter
		/// 
		/// </summary>
		/// <param name="aCategory"></param>
		/// <param name="aGroup"></param>
		/// <param name="aName"></param>
		/// <param name="aDefault">the default value if the setting does not exist or is no bool</param>
		/// <returns></returns>
		public static bool GetSettingsValueAsBool(string aCategory, string aGroup, string aName, bool aDefault)
		{
			Setting setting = Settings.Find(s => s.SettingCategory == aCategory && s.SettingGroup == aGroup && s.SettingName == aName);
			if (setting != null)
			{
				// The value is compared after ToLower, so "True" as written by bool.ToString()
				// counts as true and "FALSE" as false. Any other text, or no matching row, returns
				// aDefault.
				string value = setting.Value.ToLower();
				if (value == "true")
				{
					return true;
				}
				else if (value == "false")
				{
					return false;
				}
			}
			return aDefault;
		}

		/// <summary>
		/// Returns the Settings Value for the selected filter
		/// 
		/// </summary>
		/// <param name="aCategory"></param>
		/// <param name="aGroup"></param>
		/// <param name="aName"></param>
		/// <param name="aDefault">the default should contain an DateTime</param>
		/// <returns></returns>
		public static DateTime GetSettingsValueAsDateTime(string aCategory, string aGroup, string aName, DateTime aDefault)
		{
			Setting setting = Settings.Find(s => s.SettingCategory == aCategory && s.SettingGroup == aGroup && s.SettingName == aName);
			// The stored value must be exactly eight digits (year, month, day), parsed with the
			// invariant culture. Any other form, or a missing row, returns aDefault.
			if (setting != null && DateTime.TryParseExact(setting.Value.ToString(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dt))
			{
				return dt;
			}
			return aDefault;
		}

		/// <summary>
		/// Returns the Settings Value for the selected filter
		/// </summary>
		/// <param name="aCategory"></param>
		/// <param name="aGroup"></param>
		/// <param name="aName"></param>
		/// <param name="aDefault">the default value if the setting does not exist</param>
		/// <returns></returns>
		public static string GetSettingsValueAsString(string aCategory, string aGroup, string aName, string aDefault)
		{
			Setting lSettingsValue = Settings.Find(s => s.SettingCategory == aCategory && s.SettingGroup == aGroup && s.SettingName == aName);
			if (lSettingsValue != null)
			{
				return lSettingsValue.Value.ToString();
			}
			return aDefault;
		}

		/// <summary>
		/// Returns the Settings Value for the selected filter
		/// </summary>
		/// <param name="aCategory"></param>
		/// <param name="aGroup"></param>
		/// <param name="aName"></param>
		/// <param name="aDefault">the default value if the setting does not exist</param>
		/// <returns></returns>
		public static string GetSettingsValueAsString(string aCategory, string aGroup, string aName, string aDefault, bool aFullSettingsList)
		{
			string settings = RightsManager.CurrentUserSettings;
			// Reads from the current user's JSON text instead of the database cache. Each
			// top-level property whose value is a JSON object is converted to a Setting, and the
			// first with the given category, group and name is used. Properties holding plain
			// values are skipped by OfType<JObject>.
			Setting lSettingsValue = ((JObject)SettingsManager.JsonToObject(settings)).Properties().Select(p => p.Value).OfType<JObject>().Select(j => j.ToObject<Setting>()).ToList().Find(s => s.SettingCategory == aCategory && s.SettingGroup == aGroup && s.SettingName == aName);
			if (lSettingsValue != null)
			{
				return lSettingsValue.Value.ToString();
			}
			return aDefault;
		}

		/// <summary>
		/// Returns the Binary Settings Value for the selected filter
		/// </summary>
		/// <param name="aCategory"></param>
		/// <param name="aGroup"></param>
		/// <param name="aName"></param>
		/// <param name="aDefault">the default value if the setting or its binary value does not exist</param>
		/// <returns></returns>
		public static string GetSettingsBinaryValueAsString(string aCategory, string aGroup, string aName, string aDefault)
		{
			Setting lSettingsValue = Settings.Find(s => s.SettingCategory == aCategory && s.SettingGroup == aGroup && s.SettingName == aName);
			if (lSettingsValue != null)
			{
				// Returns aDefault both when no row matches and when the matching row has no
				// binary value; otherwise the ToString() of BinaryValue is returned.
				if (lSettingsValue.BinaryValue != null)
				{
					return lSettingsValue.BinaryValue.ToString();
				}
				return aDefault;
			}
			return aDefault;
		}

		/// <summary>
		/// get setting for json settings
		/// </summary>
		/// <param name="aSelectedSetting"></param>
		/// <param name="aSettings"></param>
		/// <returns></returns>
		public static string UpdateJSonSettingString(Setting aSelectedSetting, string aSettings)
		{
			// Writes the seven fields in the layout that GetCurrentUserSettings reads back:
			// SettingType as its enum name, IsVisible as a JSON boolean and CreationDate as a JSON
			// date. The entry is stored under the setting's own name and replaces any existing
			// entry of that name.
			JObject jsonSetting = new JObject();
			jsonSetting["SettingName"] = aSelectedSetting.SettingName;
			jsonSetting["SettingType"] = aSelectedSetting.SettingType.ToString();
			jsonSetting["SettingCategory"] = aSelectedSetting.SettingCategory;
			jsonSetting["SettingGroup"] = aSelectedSetting.SettingGroup;
			jsonSetting["IsVisible"] = aSelectedSetting.isVisible;
			jsonSetting["CreationDate"] = aSelectedSetting.CreationDate;
			jsonSetting["Value"] = aSelectedSetting.Value;
			return aSettings = AddPropertyToJsonText(aSettings, aSelectedSetting.SettingName, jsonSetting);
		}

		public static List<Setting> GetCurrentUserSettings(CurrentUserEnvironment aEnvironment, string aSettings)
		{
			List<Setting> lUserSettings = new List<Setting>();
			List<JObject> gridSettings = new List<JObject>();
			// Starts with one placeholder per known user setting, holding only its name. In collab
			// mode the report-item and initial-tab entries are left out. A placeholder whose JSON
			// entry is missing stays in the list with a null Value, which LoadStartUpSettings
			// treats as not set.
			lUserSettings.Add(new Setting() { SettingName = "LanguageType_User" });
			lUserSettings.Add(new Setting() { SettingName = "SkinStyle_User" });
			lUserSettings.Add(new Setting() { SettingName = "ToolTipShow_User" });
			lUserSettings.Add(new Setting() { SettingName = "AutoSpellCheck_User" });
			lUserSettings.Add(new Setting() { SettingName = "ProtocollViewZoomFactor_User" });
			if (!aEnvironment.IsCollabMode)
			{
				lUserSettings.Add(new Setting() { SettingName = "OpenReportItemInProtocollView_User" });
				lUserSettings.Add(new Setting() { SettingName = "StartUp_InitialTab_User" });
			}
			lUserSettings.Add(new Setting() { SettingName = "PV2_FlyoutPanel_CloseOnOuterClick_User" });

			foreach (Setting setting in lUserSettings)
			{
				// gridSettings gets one entry per placeholder, in the same order. An entry is null
				// when the property is absent or the text cannot be parsed.
				gridSettings.Add(GetPropertyFromJsonText<JObject>(aSettings, setting.SettingName));
			}

			foreach (JObject token in gridSettings)
			{
				if (token != null)
				{
					bool isVisible;
					// IsVisible is read through ToString, so JSON true and the string "True" both
					// count and anything else is false. Each token must contain all seven fields;
					// a missing one makes the indexer return null and ToString throw to the
					// caller.
					if (token["IsVisible"].ToString().ToLower() == "true")
					{
						isVisible = true;
					}
					else
					{
						isVisible = false;
					}

					DateTime creationDate;

					// An unparsable creation date falls back to the current time instead of
					// failing.
					if(!DateTime.TryParse(token["CreationDate"].ToString(), out creationDate))
					{
						creationDate = DateTime.Now;
					}

					SettingType type;

					// The enum name written by UpdateJSonSettingString is matched
					// case-insensitively. Unknown names, including other SettingType members such
					// as Form, become TextBox.
					switch (token["SettingType"].ToString().ToLower())
					{
						case "dropdown":
							type = SettingType.DropDown;
							break;
						case "textbox":
							type = SettingType.TextBox;
							break;
						case "checkbox":
							type = SettingType.CheckBox;
							break;
						case "radiogroup":
							type = SettingType.RadioGroup;
							break;
						case "label":
							type = SettingType.Label;
							break;
						default:
							type = SettingType.TextBox;
							break;
					}

					Setting jsonSetting = new Setting()
					{
						SettingName = token["SettingName"].ToString(),
						SettingType = type,
						SettingCategory = token["SettingCategory"].ToString(),
						SettingGroup = token["SettingGroup"].ToString(),
						isVisible = isVisible,
						CreationDate = creationDate,
						Value = token["Value"].ToString()
					};

					// The parsed setting replaces the placeholder whose name equals the token's
					// SettingName. Because entries are stored under their own names, this is
					// normally the slot the token came from; if no name matches, FindIndex returns
					// -1 and the indexer throws.
					lUserSettings[lUserSettings.FindIndex(s => s.SettingName == jsonSetting.SettingName)] = jsonSetting;
				}
			}
			return lUserSettings;
		}

		public static void LoadLocalisedLanguageDictionary(String[] aAvailableDictionaryCultures = null)
		{
			string rootpath = AppDomain.CurrentDomain.BaseDirectory;
			XDocument xLanguagesDoc = new XDocument();
			try
			{
				// The file path is a resource string appended to the application base directory.
				// When that file is absent, the fallback English file is loaded. Any load or parse
				// error is logged, and LocalizedLanguagesNames and ProLocalization keep their
				// earlier values.
				if (System.IO.File.Exists(rootpath + ProLocalization.resMan.GetString("LocalizationPathToLanguageXML")))
				{
					xLanguagesDoc = XDocument.Load(rootpath + ProLocalization.resMan.GetString("LocalizationPathToLanguageXML"));
				}
				else
				{
					xLanguagesDoc = XDocument.Load(rootpath + ProLocalization.resMan.GetString("LocalizationPathToFallbackEnXML"));
				}
				// With a culture list, only language elements whose type is in that list are kept;
				// without one, all are kept. In both cases, elements with more than one attribute
				// are skipped. Two kept elements with the same type make ToDictionary throw, which
				// ends in the catch.
				if (aAvailableDictionaryCultures != null && aAvailableDictionaryCultures.Any())
				{
					LocalizedLanguagesNames = new Dictionary<string, string>(aAvailableDictionaryCultures.Length);
					LocalizedLanguagesNames = xLanguagesDoc.Descendants("language").Where(d => aAvailableDictionaryCultures.Contains(d.Attribute("type").Value) && d.Attributes().Count() == 1).ToDictionary(d => d.Attribute("type").Value, d => d.Value);
				}
				else
				{
					LocalizedLanguagesNames = new Dictionary<string, string>();
					LocalizedLanguagesNames = xLanguagesDoc.Root.Descendants("language").Where(d => d.Attributes().Count() == 1).ToDictionary(d => d.Attribute("type").Value, d => d.Value);
				}
				// This class and ProLocalization then refer to the same dictionary instance.
				ProLocalization.LocalizedLanguagesNames = LocalizedLanguagesNames;
			}
			catch (Exception ex)
			{
				ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "Localization", "Error LoadLocalisedLanguageDictionary() loading language.xml from " + ProLocalization.resMan.GetString("LocalizationPathToLanguageXML"), ex);
			}
		}

		public static List<LocalLanguage> ReadLanguageXML()
		{
			List<LocalLanguage> localLanguages = new List<LocalLanguage>();
			string localCode;
			string rootpath = AppDomain.CurrentDomain.BaseDirectory;
			XmlDocument xDoc = new XmlDocument();
			try
			{
				// When the main language file is missing, FallbackToBaseLanguage switches the
				// thread cultures before the fallback file is loaded, so the later
				// culture-dependent steps run under the base culture.
				if (System.IO.File.Exists(rootpath + ProLocalization.resMan.GetString("LocalizationPathToLanguageXML")))
				{
					xDoc.Load(rootpath + ProLocalization.resMan.GetString("LocalizationPathToLanguageXML"));
				}
				else
				{
					FallbackToBaseLanguage();
					xDoc.Load(rootpath + ProLocalization.resMan.GetString("LocalizationPathToFallbackEnXML"));
				}
			}
			catch (Exception ex)
			{
				ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "Localization", "Error readLanguageXML() loading language.xml from " + ProLocalization.resMan.GetString("LocalizationPathToLanguageXML"), ex);
			}

			XmlNamespaceManager nsmgr = new XmlNamespaceManager(xDoc.NameTable);
			nsmgr.AddNamespace("type", "urn:samples");
			XmlElement xRoot = xDoc.DocumentElement;
			// The result starts with an English entry taken from the language element whose type
			// is 'en'. It then gets one entry per subfolder of the application directory whose
			// name is a culture with a matching language element.
			string[] lDirectories = System.IO.Directory.GetDirectories(rootpath);
			var xLanguage = xRoot.SelectSingleNode("descendant::language[@type='en']", nsmgr);
			localLanguages.Add(new LocalLanguage() { LocalCode = new CultureInfo("en"), LocalText = xLanguage.InnerText });
			bool lIsInDoNtUseList = false;
			foreach (string pPath in lDirectories)
			{
				try
				{
					//Template-Folder - Language.resx and language.xml default language
					//PlugIns - contains plugins - need to be in list
					lIsInDoNtUseList = false;
					// Resource keys LocalizationDoNotUseThisFolder0 through
					// LocalizationDoNotUseThisFolder8 name up to nine folders to skip. A folder is
					// skipped only when its full path equals the built path exactly, case
					// included.
					for (int i = 0; i < 9; i++)
					{
						if (pPath == string.Format(rootpath + @"\" + ProLocalization.resMan.GetString(string.Format("LocalizationDoNotUseThisFolder" + i.ToString()))))
						{
							lIsInDoNtUseList = true;
						}
					}
					if (!lIsInDoNtUseList)
					{
						// CultureInfo.GetCultureInfo throws for a folder name that is not a
						// culture. The catch logs it and moves on to the next folder, so one stray
						// folder does not stop the scan.
						localCode = CultureInfo.GetCultureInfo(new DirectoryInfo(pPath).Name).ToString();
						xLanguage = xRoot.SelectSingleNode("descendant::language[@type='" + LanguageString.SplitLanguage(3, localCode) + "']", nsmgr);
						// Folders whose culture has no language element in the XML are left out
						// without logging.
						if (xLanguage != null)
						{
							localLanguages.Add(new LocalLanguage() { LocalCode = new CultureInfo(localCode), LocalText = xLanguage.InnerText });
						}
					}
				}
				catch (Exception ex)
				{
					ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "ReadLanguageXML()", "Folder (" + new DirectoryInfo(pPath).Name + ") is not a Culture, add this folder to LocalizationDoNotUseThisFolder - Language.resx", ex);
					continue;
				}
			}
			return localLanguages;
		}

		private static string getSettingLanguageText(List<LocalLanguage> langList)
		{
			List<string> langTextList = new List<string>();
			try
			{
				foreach (LocalLanguage local in langList)
				{
					// The entry for the current UI culture is shown with the culture's NativeName
					// and a leading "#", the marker for the selected option. The other entries use
					// the XML text in the form "text [code]".
					if (Thread.CurrentThread.CurrentUICulture.Name == local.LocalCode.Name)
					{
						langTextList.Add("#" + local.LocalCode.NativeName.ToString() + " [" + local.LocalCode.ToString() + "]");
					}
					else
					{
						langTextList.Add(local.LocalText + " [" + local.LocalCode.ToString() + "]");
					}
				}
				// When no entry matches the UI culture exactly, the parent culture's entry is
				// marked, and failing that the "[en]" entry. Example: UI culture de-AT with
				// entries "[en]" and "[de]" has no exact match, so the parent "de" entry gets the
				// "#".
				if (!langTextList.Any(s => s.StartsWith("#")))
				{
					if (langTextList.Any(s => s.Contains("[" + Thread.CurrentThread.CurrentUICulture.Parent.Name + "]")))
					{
						int parent = langTextList.IndexOf(langTextList.FirstOrDefault(s => s.Contains("[" + Thread.CurrentThread.CurrentUICulture.Parent.Name + "]")));
						langTextList[parent] = "#" + langTextList[parent];
					}
					else
					{
						// ReadLanguageXML puts an en entry first, so a list coming from there
						// always has an "[en]" entry for this branch to mark.
						int parent = langTextList.IndexOf(langTextList.FirstOrDefault(s => s.Contains("[en]")));
						langTextList[parent] = "#" + langTextList[parent];
					}
				}
			}
			catch (Exception ex)
			{
				ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "Localization", "Error getSettingLanguageText()", ex);
			}
			//return als string mit splt für | für DevExpress Controls.
			return string.Join("|", langTextList);
		}

		private static void CreateResetLanguageSetting()
		{
			// Writes the admin checkbox LanguageType_Admin (category Languages, group
			// ResetLanguageData) with the value "False". AddOrUpdateSetting matches an existing
			// row by that triple and overwrites it.
			AddOrUpdateSetting(new Setting()
			{
				SettingName = "LanguageType_Admin",
				SettingType = SettingType.CheckBox,
				SettingCategory = "Languages",
				SettingGroup = "ResetLanguageData",
				isVisible = true,
				CreationDate = DateTime.Now,
				Value = false.ToString(),
			});
		}


		/// <summary>
		/// Deletes all Language Settings, that influence Refencefields and Blueprintproperties
		/// </summary>
		public static void DeleteLanguageSettings()
		{
			string schemaPrefix = "" ;
			string schemaPostfix = "";
			CurrentState.GetDefaultDataStore(false);
			Entities entities = CurrentState.GetDefaultEntities(false);
			// The delete runs directly on the database, so _settings is not touched and may still
			// list the removed rows until InitializeSettings is called with aForceInitialize set
			// to true. Every row in category Languages goes, LanguageType_Admin included.
			if (entities != null)
				entities.Database.ExecuteSqlCommand($"DELETE FROM {schemaPostfix}{schemaPrefix}Settings{schemaPostfix} WHERE [SettingCategory] = 'Languages'");
		}

		private static void FallbackToBaseLanguage()
		{
			// Sets the process-wide defaults for new threads and the current thread's cultures to
			// the culture named by resource LocalizationCultureToFallbackEn. The formatting
			// culture and the UI culture are made identical.
			CultureInfo myCultureInfo = CultureInfo.CreateSpecificCulture(ProLocalization.resMan.GetString("LocalizationCultureToFallbackEn"));
			System.Globalization.CultureInfo.DefaultThreadCurrentCulture = myCultureInfo;
			System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = System.Globalization.CultureInfo.DefaultThreadCurrentCulture;
			Thread.CurrentThread.CurrentCulture = myCultureInfo;
			Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
		}

		/// <summary>
		/// get setting for json settings
		/// </summary>
		/// <param name="selectedValue"></param>
		/// <param name="settings"></param>
		/// <returns></returns>
		public static string UpdateJSonSettingLanguage(string selectedValue, string settings)
		{
			Setting setting = new Setting();

			// A null selection removes LanguageType_User from the JSON, because
			// AddPropertyToJsonText deletes an existing property when given null. If the entry is
			// absent, the text is only serialized again.
			if (selectedValue != null)
			{
				setting.SettingName = "LanguageType_User";
				setting.SettingType = SettingType.DropDown;
				setting.SettingCategory = "Languages";
				setting.SettingGroup = "General";
				setting.isVisible = true;
				setting.CreationDate = DateTime.Now;
				List<LocalLanguage> langList;

				langList = ReadLanguageXML();
				// The result of SplitLanguage(1, ...) is compared with each LocalCodeString. A
				// blank result applies the base language instead.
				selectedValue = LanguageString.SplitLanguage(1, selectedValue);
				try
				{
					if (!string.IsNullOrWhiteSpace(selectedValue))
					{
						// If no language has that code, Find returns null and reading LocalCode
						// throws; the catch logs it and applies the fallback culture. This path
						// changes only the current thread's UI culture, not the defaults for new
						// threads.
						Thread.CurrentThread.CurrentUICulture = langList.Find(x => x.LocalCodeString == selectedValue).LocalCode;
					}
					else
					{
						FallbackToBaseLanguage();
					}
				}
				catch (Exception ex)
				{
					ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "Localization", "Error UpdatingDBLanguage()", ex);
					FallbackToBaseLanguage();
				}
				// The list is read again after the culture switch, so getSettingLanguageText marks
				// the newly active culture with "#".
				List<LocalLanguage> langListNew = ReadLanguageXML();
				setting.Value = getSettingLanguageText(langListNew);
			}
			else
			{
				return settings = AddPropertyToJsonText(settings, "LanguageType_User", null);
			}
			JObject jsonSetting = new JObject();
			jsonSetting["SettingName"] = setting.SettingName;
			jsonSetting["SettingType"] = setting.SettingType.ToString();
			jsonSetting["SettingCategory"] = setting.SettingCategory;
			jsonSetting["SettingGroup"] = setting.SettingGroup;
			jsonSetting["IsVisible"] = setting.isVisible;
			jsonSetting["CreationDate"] = setting.CreationDate;
			jsonSetting["Value"] = setting.Value;
			return settings = AddPropertyToJsonText(settings, "LanguageType_User", jsonSetting);
		}

		/// <summary>
		/// Read UserSkinStyle from Settings and set the SkinStyle to the DevExpress Theme
		/// </summary>
		/// <param name="userSettings"></param>
		public static void GetSkinStyle(List<Setting> userSettings)
		{
			Setting setting = userSettings.Find(x => x.SettingName == "SkinStyle_User");
			if (setting != null)
			{
				if (setting.Value != null)
				{
					// The "#"-marked option is taken; First throws when there is none, and nothing
					// here catches it. Example: "Skin1|#Skin3|Skin2" gives "#Skin3", splitting on
					// "#" gives ["", "Skin3"], and "Skin3" is used as the resource key for the
					// DevExpress skin name.
					string selectedSkinString = setting.Value.Split('|').First(o => o.StartsWith("#"));
					UserLookAndFeel.Default.SetSkinStyle(ProLocalization.resMan.GetString(Regex.Split(selectedSkinString, "#")[1]));
				}
			}
		}

		public static void CreateEmpLongNameSetting(string titleValue, string firstNameValue, string lastNameValue, string postTitleValue)
		{
			// Stores the four name parts as one JSON object in a hidden admin row. Each value is a
			// "|"-separated list of three options with the chosen one marked "#", the layout
			// SetEmployeeLongNameSyntax decodes.
			JObject jsonSetting = new JObject();
			jsonSetting["Title"] = titleValue;
			jsonSetting["FirstName"] = firstNameValue;
			jsonSetting["LastName"] = lastNameValue;
			jsonSetting["PostTitle"] = postTitleValue;

			AddOrUpdateSetting(new Setting()
			{
				SettingName = "EmpLongName_JSon_Admin",
				SettingType = SettingType.DropDown,
				SettingCategory = "MailSettings",
				SettingGroup = "EmpLongName",
				isVisible = false,
				CreationDate = DateTime.Now,
				Value = ObjectToJson(jsonSetting)
			});
		}

		public static void SetEmployeeLongNameSyntax(List<string> settingStrings)
		{
			if (settingStrings == null)
			{
				// With null input, the strings come from the cached EmpLongName row, in the order
				// GetPropertiesFormJsonText adds them. FirstOrDefault yields null when that row is
				// missing, and reading Value then throws. LoadStartUpSettings creates the row
				// before it calls this.
				Dictionary<string, object> valueDictionary = SettingsManager.GetPropertiesFormJsonText(Settings.Where(s => s.SettingGroup == "EmpLongName").FirstOrDefault().Value);
				settingStrings = new List<string>();
				foreach (var item in valueDictionary)
				{
					settingStrings.Add(item.Value.ToString());
				}
			}

			// The result is one digit per part: the index of that part's "#" option. Example:
			// "#NormTi|BoldTi|NoTi", "NormFN|#BoldFN|NoFN", "#NormLN|BoldLN|NoLN" and
			// "NormPT|BoldPT|#NoPT" give "0102".
			StringTools.LongNameSetting = "";

			// Needs at least four strings with at least three options each, or the indexing
			// throws. A part with no "#" option adds no digit, and a part with several adds
			// several.
			for (int i = 0; i < 4; i++)
			{
				string[] langNameList = settingStrings[i].Split('|');
				for (int j = 0; j < 3; j++)
				{
					if (langNameList[j].StartsWith("#"))
					{
						StringTools.LongNameSetting = StringTools.LongNameSetting + j;
					}
				}
			}
		}

		public static void CreateLetterSalutSetting(string maleSalut, string femaleSalut, string neutralSalut, string unknownSalut)
		{
			// The keys Male, Female, Neutral and Unknown are matched later by
			// GetEmpLetterSalutationSyntax against the Gender value's name, ignoring case.
			JObject jsonSetting = new JObject();
			jsonSetting["Male"] = maleSalut;
			jsonSetting["Female"] = femaleSalut;
			jsonSetting["Neutral"] = neutralSalut;
			jsonSetting["Unknown"] = unknownSalut;

			AddOrUpdateSetting(new Setting()
			{
				SettingName = "LetterSalutation_JSon_Admin",
				SettingType = SettingType.TextBox,
				SettingCategory = "MailSettings",
				SettingGroup = "LetterSalut",
				isVisible = false,
				CreationDate = DateTime.Now,
				LastModifiedDate = DateTime.Now,
				Value = ObjectToJson(jsonSetting)
			});
		}

		public static string GetEmpLetterSalutationSyntax(Gender genderType)
		{
			try
			{
				Setting settingLetterSalutation = Settings.Where(s => s.SettingName == "LetterSalutation_JSon_Admin").FirstOrDefault();
				if (settingLetterSalutation != null)
				{
					// If no key matches the gender name, FirstOrDefault returns a default pair
					// whose Value is null, so ToString throws and the catch returns the Unknown
					// default text. Without the row, the resource default is returned directly.
					KeyValuePair<string, object> SalutSetting = SettingsManager.GetPropertiesFormJsonText(settingLetterSalutation.Value).Where(s => s.Key.ToLower() == genderType.ToString().ToLower()).FirstOrDefault();
					return SalutSetting.Value.ToString();
				}
				else
				{
					return ProLocalization.resMan.GetString("LetterSalutationDefaultUnknown");
				}
			}
			catch (Exception e)
			{
				ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "GetEmpLetterSalutationSyntax(Gender gendertype)", "Unknown Error", e);
				return ProLocalization.resMan.GetString("LetterSalutationDefaultUnknown");
			}
		}

		public static string GetEmpLetterSalutationSyntax(Gender genderType, string longName)
		{
			try
			{
				Setting settingLetterSalutation = Settings.Where(s => s.SettingName == "LetterSalutation_JSon_Admin").FirstOrDefault();
				if (settingLetterSalutation != null)
				{
					KeyValuePair<string, object> SalutSetting = SettingsManager.GetPropertiesFormJsonText(settingLetterSalutation.Value).Where(s => s.Key.ToLower() == genderType.ToString().ToLower()).FirstOrDefault();
					// A "*" in the stored text stands for longName, and every occurrence is
					// replaced. Example: "Hello *" with longName "A B" gives "Hello A B".
					return SalutSetting.Value.ToString().Replace("*", longName);
				}
				else
				{
					return ProLocalization.resMan.GetString("LetterSalutationDefaultUnknown").Replace("*", longName);
				}
			}
			catch (Exception e)
			{
				ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "GetEmpLetterSalutationSyntax(Gender gendertype, string longName)", "Unknown Error", e);
				return ProLocalization.resMan.GetString("LetterSalutationDefaultUnknown");
			}
		}

		
		public static void SaveCoorServerSettings(List<TConf_Server> newServerList)
		{
			// Replaces the stored server list as a whole. The list is serialized to a JSON array
			// in a hidden admin row, and AddOrUpdateSetting finds the existing row by category,
			// group and name.
			AddOrUpdateSetting(new Setting()
			{
				SettingName = "CoorServerList_JSon_Admin",
				SettingType = SettingType.TextBox,
				SettingCategory = "CoorServerSettings",
				SettingGroup = "CoorServerList",
				isVisible = false,
				CreationDate = DateTime.Now,
				LastModifiedDate = DateTime.Now,
				Value = JsonConvert.SerializeObject(newServerList)
			});
		}
		
		public static void LoadStartUpSettings(List<Setting> lUserSettings)
		{
			//get selected Language
			Setting lUserSettingLang_Local = lUserSettings.Find(x => x.SettingName == "LanguageType_User");
			// The language is applied first, so the zoom parse below already runs under the user's
			// culture. The list is usually the one GetCurrentUserSettings builds, so a missing
			// entry or a null Value means the user has not set it, and each block then keeps its
			// own default.
			if (lUserSettingLang_Local != null)
			{
				if (lUserSettingLang_Local.Value != null)
				{
					string[] value = lUserSettingLang_Local.Value.Split('|');
					string selectedLanguageCode = "English [en]";
					// Without a "#" option, "English [en]" is used. The result of SplitLanguage(1,
					// ...) goes to CreateSpecificCulture, which throws for an unknown culture
					// name; nothing here catches that.
					if (value.Any(s => s.StartsWith("#")))
					{
						selectedLanguageCode = value.First(o => o.StartsWith("#"));
					}
					string lCultureCode = LanguageString.SplitLanguage(1, selectedLanguageCode); //eg. "Deutsch [de]
					CultureInfo selectedLang = CultureInfo.CreateSpecificCulture(lCultureCode);
					System.Globalization.CultureInfo.DefaultThreadCurrentCulture = selectedLang;
					System.Globalization.CultureInfo.DefaultThreadCurrentUICulture = System.Globalization.CultureInfo.DefaultThreadCurrentCulture;
					Thread.CurrentThread.CurrentCulture = selectedLang;
					Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
				}
			}

			//Check for Show Tooltip
			Setting lUserSettingToolTipShow_Local = lUserSettings.Find(x => x.SettingName == "ToolTipShow_User");
			if (lUserSettingToolTipShow_Local != null)
			{
				if (lUserSettingToolTipShow_Local.Value != null)
				{
					// Only a case-insensitive "true" turns tooltips on; any other non-null value
					// turns them off.
					if (lUserSettingToolTipShow_Local.Value.ToLower() == "true")
					{
						ProLocalization.TTController.Active = true;
					}
					else
					{
						ProLocalization.TTController.Active = false;
					}
				}
			}

			Setting lUserSettingProtocollViewZoom_Local = lUserSettings.Find(x => x.SettingName == "ProtocollViewZoomFactor_User");
			if (lUserSettingProtocollViewZoom_Local != null)
			{
				if (lUserSettingProtocollViewZoom_Local.Value != null)
				{
					// float.TryParse uses the current culture, which the language block has just
					// set, so the decimal separator in the stored factor follows the user's
					// language.
					float zoomfactor = 1;
					float.TryParse(lUserSettingProtocollViewZoom_Local.Value, out zoomfactor);
					RightsManager.UserProtocollViewZoomFactor = zoomfactor;
				}
			}

			//Check for WaitFormMotD
			bool lLocalUserEnvHideWaitFormMotdValue = SettingsManager.GetPropertyFromJsonText<Boolean>(RightsManager.CurrentUserSettings, "ShowWaitFormMotD", false);
			// The flag comes straight from the user JSON text rather than from lUserSettings; a
			// missing or invalid property gives false. It is stored in HideWaitFormMotD as read.
			RightsManager.UserEnvironment.HideWaitFormMotD = lLocalUserEnvHideWaitFormMotdValue;

			//Check for CloseOnOuterClick
			bool lCloseOnOuterClick = true;
			// Starts as true; a non-null value other than "true" (case-insensitive) turns it off.
			Setting lUserSettingFlyoutPanelCloseOnOuter_Local = lUserSettings.Find(x => x.SettingName == "PV2_FlyoutPanel_CloseOnOuterClick_User");
			if (lUserSettingFlyoutPanelCloseOnOuter_Local != null)
			{
				if (lUserSettingFlyoutPanelCloseOnOuter_Local.Value != null)
				{
					if (lUserSettingFlyoutPanelCloseOnOuter_Local.Value.ToLower() == "true")
					{
						lCloseOnOuterClick = true;
					}
					else
					{
						lCloseOnOuterClick = false;
					}
				}
			}
			RightsManager.CloseFlyoutPanelOnOuterClick = lCloseOnOuterClick;

			//Get Spellchecker AutoSpellChecker
			Gartetix.GartetixX.Data.Settings.CurrentSettings.AutoSpellChecker = true;
			// AutoSpellChecker is first set to true, and only an explicit "false" turns it off.
			// This is the opposite rule to the tooltip block, where anything but "true" means off.
			Setting lUserSettingsAutoSpellChecker_Local = lUserSettings.Find(x => x.SettingName == "AutoSpellCheck_User");
			if (lUserSettingsAutoSpellChecker_Local != null)
			{
				if (lUserSettingsAutoSpellChecker_Local.Value != null)
				{
					if (lUserSettingsAutoSpellChecker_Local.Value.ToLower() == "false")
					{
						Gartetix.GartetixX.Data.Settings.CurrentSettings.AutoSpellChecker = false;
					}
				}
			}
			//Check if User can Open ReportItemin OpenOldReportItemEditorOnDoubleClick
			try
			{
				// A missing entry (GetCurrentUserSettings leaves it out in collab mode) or a null
				// value means true; only "false" turns it off.
				Setting lUserSettingReportItemClickOpen_Local = lUserSettings.Find(x => x.SettingName == "OpenReportItemInProtocollView_User");
				if (lUserSettingReportItemClickOpen_Local != null && lUserSettingReportItemClickOpen_Local.Value != null)
				{
					if (lUserSettingReportItemClickOpen_Local.Value.ToLower() == "false")
					{
						RightsManager.UsePV2InsteadOfLegacyEditor = false;
					}
					else
					{
						RightsManager.UsePV2InsteadOfLegacyEditor = true;
					}
				}
				else
				{
					RightsManager.UsePV2InsteadOfLegacyEditor = true;//Default oldreportitemeditoronclick is true
				}
			}
			catch (Exception ex)
			{
				ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "SettingsManager", "Error CheckUserSettingsOnStartUp() - ReportItemClickOpenSetting", ex);
			}

			//StartUp_InitialTab_User
			try
			{
				// Three outcomes: a missing entry or null value gives NotSet, "false" gives
				// AddressMainProject, and any other value gives AddressMainProject_Cockpit.
				Setting lUserSettingsStartUp_InitialTab_User = lUserSettings.Find(x => x.SettingName == "StartUp_InitialTab_User");
				if (lUserSettingsStartUp_InitialTab_User != null && lUserSettingsStartUp_InitialTab_User.Value != null)
				{
					if (lUserSettingsStartUp_InitialTab_User.Value.ToLower() == "false")
					{
						RightsManager.StartUp_InitialTab = StartUp_InitialTab.AddressMainProject;
					}
					else
					{
						RightsManager.StartUp_InitialTab = StartUp_InitialTab.AddressMainProject_Cockpit;
					}
				}
				else
				{
					RightsManager.StartUp_InitialTab = StartUp_InitialTab.NotSet;
				}
			}
			catch (Exception ex)
			{
				ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "SettingsManager", "Error CheckUserSettingsOnStartUp() - Initial StartUpTab", ex);
			}

			//Check EmployeeLongNameJson

			if (!Settings.Any(s => s.SettingGroup == "EmpLongName"))
			{
				// The default name syntax marks the first option of each part, which
				// SetEmployeeLongNameSyntax decodes to "0000".
				CreateEmpLongNameSetting("#NormTi|BoldTi|NoTi", "#NormFN|BoldFN|NoFN", "#NormLN|BoldLN|NoLN", "#NormPT|BoldPT|NoPT");
			}

			//Check LetterSalutJson
			if (!Settings.Any(s => s.SettingGroup == "LetterSalut"))
			{
				// Both rows must exist before SetEmployeeLongNameSyntax(null) runs. It reads the
				// cache that AddOrUpdateSetting has just reloaded.
				CreateLetterSalutSetting(ProLocalization.resMan.GetString("LetterSalutationDefaultMale"), ProLocalization.resMan.GetString("LetterSalutationDefaultFemale"), ProLocalization.resMan.GetString("LetterSalutationDefaultNeutral"), ProLocalization.resMan.GetString("LetterSalutationDefaultUnknown"));
			}
			//Set Employeelongname
			SetEmployeeLongNameSyntax(null);

			//Check for coor sync form size
			if (!Settings.Any(s => s.SettingGroup == "CoorSyncForm"))
			{
				// Each missing row below costs one SaveChanges and a full reload of the Settings
				// table. These form rows are looked up by SettingGroup, while the email login row
				// further down is looked up by SettingName.
				AddOrUpdateSetting(new Setting()
				{
					SettingType = SettingType.Form,
					SettingCategory = "Synchronizations",
					SettingGroup = "CoorSyncForm",
					SettingName = "CoorSyncForm",
					isVisible = true,
					CreationDate = DateTime.Now,
					LastModifiedDate = DateTime.Now,
					Value = true.ToString(),
				});
			}

			//Check for outlook sync form size
			if (!Settings.Any(s => s.SettingGroup == "OutlookSyncSettingsForm"))
			{
				AddOrUpdateSetting(new Setting()
				{
					SettingType = SettingType.Form,
					SettingCategory = "Synchronizations",
					SettingGroup = "OutlookSyncSettingsForm",
					SettingName = "OutlookSyncSettingsForm",
					isVisible = true,
					CreationDate = DateTime.Now,
					LastModifiedDate = DateTime.Now,
					Value = true.ToString(),
				});
			}

			//Check for access sync form size
			if (!Settings.Any(s => s.SettingGroup == "AccessSyncSettingsForm"))
			{
				AddOrUpdateSetting(new Setting()
				{
					SettingType = SettingType.Form,
					SettingCategory = "Synchronizations",
					SettingGroup = "AccessSyncSettingsForm",
					SettingName = "AccessSyncSettingsForm",
					isVisible = true,
					CreationDate = DateTime.Now,
					LastModifiedDate = DateTime.Now,
					Value = true.ToString(),
				});
			}

			//Check for sql sync form size
			if (!Settings.Any(s => s.SettingGroup == "SQLSyncSettingsForm"))
			{
				AddOrUpdateSetting(new Setting()
				{
					SettingType = SettingType.Form,
					SettingCategory = "Synchronizations",
					SettingGroup = "SQLSyncSettingsForm",
					SettingName = "SQLSyncSettingsForm",
					isVisible = true,
					CreationDate = DateTime.Now,
					LastModifiedDate = DateTime.Now,
					Value = true.ToString(),
				});
			}

			//Check for email loginhint form size
			if (!Settings.Any(s => s.SettingName == "EmailClient_User_Login"))
			{
				AddOrUpdateSetting(new Setting()
				{
					SettingType = SettingType.Form,
					SettingCategory = "Emailing",
					SettingGroup = "General",
					SettingName = "EmailClient_User_Login",
					isVisible = true,
					CreationDate = DateTime.Now,
					LastModifiedDate = DateTime.Now,
					Value = true.ToString(),
				});
			}
			// The FullMode_Admin row is created hidden with the value "True", and
			// CreateSettingsDataSource leaves its group out of the unfiltered list.
			if (!Settings.Any(s => s.SettingName == "FullMode_Admin"))
			{
				AddOrUpdateSetting(new Setting()
				{
					SettingType = SettingType.CheckBox,
					SettingCategory = "Security",
					SettingGroup = "FullMode_Admin",
					SettingName = "FullMode_Admin",
					isVisible = false,
					CreationDate = DateTime.Now,
					LastModifiedDate = DateTime.Now,
					Value = true.ToString(),
				});
			}
		}

		/// <summary>
		/// Check if all in Unser Settings are the default Settings.
		/// </summary>
		/// <param name="lUserSettingsString">current userSettings</param>
		/// <param name="lNewUserSettings">userSettings changed</param>
		/// <returns>Returns userSettings changed</returns>
		public static bool CheckUserSettingsOnStartUp(string lUserSettingsString, out string lNewUserSettings)
		{
			// Adds a default for each missing user entry to a local copy of the JSON text, and
			// hands the result out through lNewUserSettings. The method returns true whenever it
			// completes. The email client, zoom factor, flyout panel and cleanup blocks log and
			// rethrow; the other blocks log and carry on with a fallback.
			lNewUserSettings = lUserSettingsString;
			try
			{
				// eg. [{"SettingName":"LanguageType","SettingType":1,"Value":"#Deutsch[de]|English[en]","SettingCategory":"General"}]
				Object lUserSettingLang = GetPropertyFromJsonText<JObject>(lUserSettingsString, "LanguageType_User", null);
				// A missing language entry first stores the admin reset flag in the database and
				// switches to the base culture. getSettingLanguageText then marks that culture (or
				// its parent, else en) as the selected option.
				if (lUserSettingLang == null)
				{
					CreateResetLanguageSetting();
					FallbackToBaseLanguage();
					List<LocalLanguage> langList;
					langList = ReadLanguageXML();
					Setting setting = new Setting()
					{
						SettingName = "LanguageType_User",
						SettingType = SettingType.DropDown,
						SettingCategory = "Languages",
						SettingGroup = "General",
						isVisible = true,
						CreationDate = DateTime.Now
					};

					setting.Value = getSettingLanguageText(langList);
					JObject jsonSetting = new JObject();
					jsonSetting["SettingName"] = setting.SettingName;
					jsonSetting["SettingType"] = setting.SettingType.ToString();
					jsonSetting["SettingCategory"] = setting.SettingCategory;
					jsonSetting["SettingGroup"] = setting.SettingGroup;
					jsonSetting["IsVisible"] = setting.isVisible;
					jsonSetting["CreationDate"] = setting.CreationDate;
					jsonSetting["Value"] = setting.Value;
					lUserSettingsString = AddPropertyToJsonText(lUserSettingsString, "LanguageType_User", jsonSetting);
				}
			}
			catch (Exception ex)
			{
				ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "SettingsManager.CheckUserSettingsOnStartUp()", "Error Reading/Creating Default Language Setting, using Fallback.", ex);
				FallbackToBaseLanguage();
			}

			//Check for Skin Style
			try
			{
				Object lUserSettingSkinStyle = GetPropertyFromJsonText<JObject>(lUserSettingsString, "SkinStyle_User", null);
				if (lUserSettingSkinStyle == null)
				{
					// The first skin option is selected by default. The option names are resource
					// keys, which GetSkinStyle resolves to DevExpress skin names.
					Setting setting = new Setting()
					{
						SettingName = "SkinStyle_User",
						SettingType = SettingType.DropDown,
						SettingCategory = "UserApp",
						SettingGroup = "General",
						isVisible = true,
						CreationDate = DateTime.Now,
						Value = "#Skin1|Skin2|Skin3|Skin4|Skin5|Skin6|Skin7|Skin8|Skin9|Skin10|Skin11|Skin12"
					};
					JObject jsonSetting = new JObject();
					jsonSetting["SettingName"] = setting.SettingName;
					jsonSetting["SettingType"] = setting.SettingType.ToString();
					jsonSetting["SettingCategory"] = setting.SettingCategory;
					jsonSetting["SettingGroup"] = setting.SettingGroup;
					jsonSetting["IsVisible"] = setting.isVisible;
					jsonSetting["CreationDate"] = setting.CreationDate;
					jsonSetting["Value"] = setting.Value;
					lUserSettingsString = AddPropertyToJsonText(lUserSettingsString, "SkinStyle_User", jsonSetting);
				}
			}
			catch (Exception ex)
			{
				// On error, the skin is set directly from resource DefaultSkinsStyle and nothing
				// is stored.
				ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "SettingsManager.CheckUserSettingsOnStartUp()", "Error Reading/Creating Default SkinStyle - Using DefaultSkinsStyle", ex);
				UserLookAndFeel.Default.SetSkinStyle(ProLocalization.resMan.GetString("DefaultSkinsStyle"));
			}

			//Check for ToolTips
			try
			{
				Object lUserSettingToolTipShow = GetPropertyFromJsonText<JObject>(lUserSettingsString, "ToolTipShow_User", null);
				if (lUserSettingToolTipShow == null)
				{
					Setting setting = new Setting()
					{
						SettingName = "ToolTipShow_User",
						SettingType = SettingType.CheckBox,
						SettingCategory = "UserApp",
						SettingGroup = "ToolTipShow",
						isVisible = true,
						CreationDate = DateTime.Now,
						Value = true.ToString()
					};

					// Tooltips are switched on at once as well as stored.
					ProLocalization.TTController.Active = true;
					JObject jsonSetting = new JObject();
					jsonSetting["SettingName"] = setting.SettingName;
					jsonSetting["SettingType"] = setting.SettingType.ToString();
					jsonSetting["SettingCategory"] = setting.SettingCategory;
					jsonSetting["SettingGroup"] = setting.SettingGroup;
					jsonSetting["IsVisible"] = setting.isVisible;
					jsonSetting["CreationDate"] = setting.CreationDate;
					jsonSetting["Value"] = setting.Value;
					lUserSettingsString = AddPropertyToJsonText(lUserSettingsString, "ToolTipShow_User", jsonSetting);
				}
			}
			catch (Exception ex)
			{
				ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "SettingsManager.CheckUserSettingsOnStartUp()", "Error Reading/Creating Default ToolTipShow - Using Active = true", ex);
				ProLocalization.TTController.Active = true;
			}

			//Check for SpellChecker AutoCheckbox
			try
			{
				Object lUserSettingSpellcheckerAuto = GetPropertyFromJsonText<JObject>(lUserSettingsString, "AutoSpellCheck_User", null);
				if (lUserSettingSpellcheckerAuto == null)
				{
					Setting setting = new Setting()
					{
						SettingName = "AutoSpellCheck_User",
						SettingType = SettingType.CheckBox,
						SettingCategory = "Languages",
						SettingGroup = "General",
						isVisible = true,
						CreationDate = DateTime.Now,
						Value = true.ToString()
					};

					setting.Value = true.ToString();
					JObject jsonSetting = new JObject();
					jsonSetting["SettingName"] = setting.SettingName;
					jsonSetting["SettingType"] = setting.SettingType.ToString();
					jsonSetting["SettingCategory"] = setting.SettingCategory;
					jsonSetting["SettingGroup"] = setting.SettingGroup;
					jsonSetting["IsVisible"] = setting.isVisible;
					jsonSetting["CreationDate"] = setting.CreationDate;
					jsonSetting["Value"] = setting.Value;
					lUserSettingsString = AddPropertyToJsonText(lUserSettingsString, "AutoSpellCheck_User", jsonSetting);
				}
			}
			catch (Exception ex)
			{
				ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "SettingsManager.CheckUserSettingsOnStartUp()", "Error Reading/Creating Default AutoSpellChecker - No Default Set", ex);
			}

			//Check for ReportItem OldReportItemEditorClick CheckBox
			try
			{
				Object lUserSettingReportItemClickOpen = GetPropertyFromJsonText<JObject>(lUserSettingsString, "OpenReportItemInProtocollView_User", null);
				if (lUserSettingReportItemClickOpen == null)
				{
					Setting setting = new Setting()
					{
						SettingName = "OpenReportItemInProtocollView_User",
						SettingType = SettingType.CheckBox,
						SettingCategory = "UserApp",
						SettingGroup = "General",
						isVisible = true,
						CreationDate = DateTime.Now,
						Value = true.ToString()
					};

					JObject jsonSetting = new JObject();
					jsonSetting["SettingName"] = setting.SettingName;
					jsonSetting["SettingType"] = setting.SettingType.ToString();
					jsonSetting["SettingCategory"] = setting.SettingCategory;
					jsonSetting["SettingGroup"] = setting.SettingGroup;
					jsonSetting["IsVisible"] = setting.isVisible;
					jsonSetting["CreationDate"] = setting.CreationDate;
					jsonSetting["Value"] = setting.Value;
					lUserSettingsString = AddPropertyToJsonText(lUserSettingsString, "OpenReportItemInProtocollView_User", jsonSetting);
				}
			}
			catch (Exception ex)
			{
				ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "SettingsManager.CheckUserSettingsOnStartUp()", "Error Reading/Creating Default OpenOldReportItemEditorOnDoubleClick_User - No Default Set", ex);
			}

			//Check for Emailclient - EmailClient_User
			try
			{
				Object lUserSettingEmailClientUser = GetPropertyFromJsonText<JObject>(lUserSettingsString, "EmailClient_User", null);
				if (lUserSettingEmailClientUser == null)
				{
					// The default is NoClient. The unnamed value of HKLM\SOFTWARE\Clients\Mail,
					// where Windows records the machine-wide default mail client, moves the "#"
					// mark to the matching option. Names not in the chain keep NoClient, and one
					// listed name is mapped to NoClient explicitly. Registry errors are logged and
					// the default is kept.
					string defaultEmailSetting = "#NoClient|MicrosoftOutlook|IBMLotusNotes|Groupwise|WindowsLive|EMLFile";
					try
					{
						RegistryKey lLocalMachineKey = Registry.LocalMachine;
						if (lLocalMachineKey != null)
						{
							RegistryKey lMailClientsKey = lLocalMachineKey.OpenSubKey(@"SOFTWARE\Clients\Mail");
							if (lMailClientsKey != null)
							{
								String lDefaultMailClient = (String)lMailClientsKey.GetValue("");
								if (!String.IsNullOrWhiteSpace(lDefaultMailClient))
								{
									if (lDefaultMailClient == "Microsoft Outlook")
									{
										defaultEmailSetting = "NoClient|#MicrosoftOutlook|IBMLotusNotes|Groupwise|WindowsLive|EMLFile";
									}
									else if (lDefaultMailClient == "Lotus Notes")
									{
										defaultEmailSetting = "NoClient|MicrosoftOutlook|#IBMLotusNotes|Groupwise|WindowsLive|EMLFile";
									}
									else if (lDefaultMailClient == "Groupwise")
									{
										defaultEmailSetting = "NoClient|MicrosoftOutlook|IBMLotusNotes|#Groupwise|WindowsLive|EMLFile";
									}
									else if (lDefaultMailClient == "David")
									{
										defaultEmailSetting = "#NoClient|MicrosoftOutlook|IBMLotusNotes|Groupwise|WindowsLive|EMLFile";
									}
									else if (lDefaultMailClient == "WindowsLive")
									{
										defaultEmailSetting = "NoClient|MicrosoftOutlook|IBMLotusNotes|Groupwise|#WindowsLive|EMLFile";
									}
								}
							}
						}
					}
					catch (Exception ex)
					{
						ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "SettingsManager.CheckUserSettingsOnStartUp()", "Error Reading/Creating Default EmailSetting from Registry - Using Default NoClient", ex);
					}

					Setting setting = new Setting()
					{
						SettingName = "EmailClient_User",
						SettingType = SettingType.DropDown,
						SettingCategory = "Emailing",
						SettingGroup = "General",
						isVisible = true,
						CreationDate = DateTime.Now,
						Value = defaultEmailSetting
					};

					JObject jsonSetting = new JObject();
					jsonSetting["SettingName"] = setting.SettingName;
					jsonSetting["SettingType"] = setting.SettingType.ToString();
					jsonSetting["SettingCategory"] = setting.SettingCategory;
					jsonSetting["SettingGroup"] = setting.SettingGroup;
					jsonSetting["IsVisible"] = setting.isVisible;
					jsonSetting["CreationDate"] = setting.CreationDate;
					jsonSetting["Value"] = setting.Value;
					lUserSettingsString = AddPropertyToJsonText(lUserSettingsString, "EmailClient_User", jsonSetting);
				}
			}
			catch (Exception)
			{
				ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "SettingsManager.CheckUserSettingsOnStartUp()", "Error Reading/Creating EmailClientSetting", null);
				throw;
			}

			//Check for ProtocoViewZoomFactor in ProtocolView
			try
			{
				Object lUserSettingProtocollViewZoom = GetPropertyFromJsonText<JObject>(lUserSettingsString, "ProtocollViewZoomFactor_User", null);
				if (lUserSettingProtocollViewZoom == null)
				{
					Setting setting = new Setting()
					{
						SettingName = "ProtocollViewZoomFactor_User",
						SettingType = SettingType.DropDown,
						SettingCategory = "ProtocollView",
						SettingGroup = "General",
						isVisible = false,
						CreationDate = DateTime.Now
					};
					// The value "1" is the zoom factor that LoadStartUpSettings parses with
					// float.TryParse. The entry is hidden from the settings view.
					setting.Value = "1";
					JObject jsonSetting = new JObject();
					jsonSetting["SettingName"] = setting.SettingName;
					jsonSetting["SettingType"] = setting.SettingType.ToString();
					jsonSetting["SettingCategory"] = setting.SettingCategory;
					jsonSetting["SettingGroup"] = setting.SettingGroup;
					jsonSetting["IsVisible"] = setting.isVisible;
					jsonSetting["CreationDate"] = setting.CreationDate;
					jsonSetting["Value"] = setting.Value;
					lUserSettingsString = AddPropertyToJsonText(lUserSettingsString, "ProtocollViewZoomFactor_User", jsonSetting);
				}
			}
			catch (Exception)
			{
				ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "SettingsManager", "Error CheckUserSettingsOnStartUp() - ProtocollViewZoomFactor", null);
				throw;
			}

			//Check for CloseOnOuterClick Sidepanel in ProtocolView
			try
			{
				Object lUserSettingFlyoutPanelCloseOnOuter = GetPropertyFromJsonText<JObject>(lUserSettingsString, "PV2_FlyoutPanel_CloseOnOuterClick_User", null);
				if (lUserSettingFlyoutPanelCloseOnOuter == null)
				{
					Setting setting = new Setting()
					{
						SettingName = "PV2_FlyoutPanel_CloseOnOuterClick_User",
						SettingType = SettingType.CheckBox,
						SettingCategory = "UserApp",
						SettingGroup = "General",
						isVisible = true,
						CreationDate = DateTime.Now,
						Value = true.ToString()
					};
					JObject jsonSetting = new JObject();
					jsonSetting["SettingName"] = setting.SettingName;
					jsonSetting["SettingType"] = setting.SettingType.ToString();
					jsonSetting["SettingCategory"] = setting.SettingCategory;
					jsonSetting["SettingGroup"] = setting.SettingGroup;
					jsonSetting["IsVisible"] = setting.isVisible;
					jsonSetting["CreationDate"] = setting.CreationDate;
					jsonSetting["Value"] = setting.Value;
					lUserSettingsString = AddPropertyToJsonText(lUserSettingsString, "PV2_FlyoutPanel_CloseOnOuterClick_User", jsonSetting);
				}
			}
			catch (Exception)
			{
				ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "SettingsManager", "Error CheckUserSettingsOnStartUp() - ProtocollViewZoomFactor", null);
				throw;
			}

			try
			{
				//Re-Check for Language setting
				Object lUserSettingLang = GetPropertyFromJsonText<JObject>(lUserSettingsString, "LanguageType_User", null);
				// Repeats the first language check. If that block threw before storing an entry,
				// this pass can still add one.
				if (lUserSettingLang == null)
				{
					CreateResetLanguageSetting();
					FallbackToBaseLanguage();
					List<LocalLanguage> langList;
					langList = ReadLanguageXML();
					// create the setting
					Setting setting = new Setting()
					{
						SettingName = "LanguageType_User",
						SettingType = SettingType.DropDown,
						SettingCategory = "Languages",
						SettingGroup = "General",
						isVisible = true,
						CreationDate = DateTime.Now
					};

					setting.Value = getSettingLanguageText(langList);
					JObject jsonSetting = new JObject();
					jsonSetting["SettingName"] = setting.SettingName;
					jsonSetting["SettingType"] = setting.SettingType.ToString();
					jsonSetting["SettingCategory"] = setting.SettingCategory;
					jsonSetting["SettingGroup"] = setting.SettingGroup;
					jsonSetting["IsVisible"] = setting.isVisible;
					jsonSetting["CreationDate"] = setting.CreationDate;
					jsonSetting["Value"] = setting.Value;
					lUserSettingsString = AddPropertyToJsonText(lUserSettingsString, "LanguageType_User", jsonSetting);
				}
			}
			catch (Exception ex)
			{
				ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "SettingsManager.CheckUserSettingsOnStartUp()", "Error Reading/Creating Default Language Setting, using Fallback.", ex);
				FallbackToBaseLanguage();
			}
			//Check for obsolete settings in userSettings and remove them.
			try
			{
				// Obsolete layout entries are removed last, after all defaults have been added.
				lUserSettingsString = CleanUserSettings(lUserSettingsString);
			}
			catch (Exception)
			{
				ErrorLogger.StaticLogger.Log(ErrorLogLevel.Error, "SettingsManager", "Error removing obsolete Settings", null);
				throw;
			}
			lNewUserSettings = lUserSettingsString;
			return true;
		}

		/// <summary>
		/// Loads the currently selected email client by the settings
		/// </summary>
		/// <returns></returns>
		public static EmailClients GetEmailClientByCurrentUserSetting()
		{
			// Without the Outlook hosting right, the result is always NoClient.
			EmailClients emailClient = EmailClients.NoClient;
			if (RightsManager.OutlookEnabledByHosting)
			{
				// The EmailClient_User entry is converted to a Setting. "#NoClient",
				// "#WindowsLive", an unknown option or no "#" mark at all all map to NoClient.
				Setting emailSetting = GetPropertyFromJsonText<Setting>(RightsManager.CurrentUserSettings, "EmailClient_User");
				if (emailSetting != null)
				{
					string selectedEmailClient = emailSetting.Value.Split('|').FirstOrDefault(s => s.StartsWith("#"));
					if (selectedEmailClient == "#MicrosoftOutlook")
					{
						emailClient = EmailClients.MicrosoftOutlook;
					}
					else if (selectedEmailClient == "#IBMLotusNotes")
					{
						emailClient = EmailClients.IBMLotus;
					}
					else if (selectedEmailClient == "#Groupwise")
					{
						emailClient = EmailClients.Groupwise;
					}
					else if (selectedEmailClient == "#EMLFile")
					{
						emailClient = EmailClients.EMLFile;
					}
					else
					{
						emailClient = EmailClients.NoClient;
					}
				}
			}
			return emailClient;
		}

		/// <summary>
		/// Language class to store language information
		/// </summary>
		public class LocalLanguage
		{
			private string localCodeString;
			private CultureInfo localCode;

			public string LocalText { get; set; }

			public CultureInfo LocalCode
			{
				get{return localCode;}
				// The setter copies value.Name into localCodeString, so LocalCodeString is always
				// in step with LocalCode and has no setter of its own. UpdateJSonSettingLanguage
				// compares it with the selected code. Example: LocalCode = new CultureInfo("en")
				// stores "en".
				set
				{
					localCodeString = value.Name;
					localCode = value;
				}
			}

			public string LocalCodeString
			{
				get { return localCodeString; }
			}
		}
	}
}
