using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Assets.SimpleAndroidNotifications;
using UnityEngine;

/// <summary>
/// The game's shared state. The saved part is kept in PlayerPrefs as five JSON records, each under
/// the key that also names it in the cloud save: "UserData" (the fields marked saved below),
/// "StageData" (every MapInfo), "AchieveData", "ThemeOpenData" (every ThemeOpenInfo) and
/// "UserItem" (the owned heads, bodies and sticks). Load* keep the defaults where nothing was
/// saved; GetSave* return the text Save* stores and SetLoad* read it back.
/// </summary>
public static class Static {
	// Design values that nothing sets: the stage (one-based) from which each once-only popup after
	// a clear may show, and the first price of an endless-mode continue.
	const int REVIEW_POP1_STAGE = 10;
	const int REVIEW_POP2_STAGE = 40;
	const int INFINITE_POP_STAGE = 5;
	const int PVP_POP_STAGE = 20;
	public const int s_infiniteNeedFirstGold = 100;

	// Saved in "UserData".
	public static int s_goldCount;
	public static int s_cubeCount;
	public static int s_lifeCount;
	/// <summary>The moment, in Unix seconds, at which the lives are full again.</summary>
	public static int s_lifeTime;
	public static int s_headIndex;
	public static int s_bodyIndex;
	public static int s_stickIndex;
	/// <summary>The equipped body's Y offset; -100 means none.</summary>
	public static float s_curCharacterPosY = -100f;
	/// <summary>The furthest stage cleared, one-based; 0 before the first clear.</summary>
	public static int s_highLevel;
	/// <summary>The best endless-mode round, zero-based.</summary>
	public static int s_infiniteCount;
	public static bool s_isNoAds;
	public static bool s_isSound = true;
	public static bool s_isShadow = true;
	public static bool s_isNotifications = true;
	public static bool s_isFirstTime = true;
	public static bool s_isGetFacebookGold;
	/// <summary>The I2 language name.</summary>
	public static string s_language = string.Empty;
	public static int s_languageIndex;

	// Saved in "StageData", "AchieveData", "ThemeOpenData" and "UserItem". GameManager adds one
	// entry per stage, per block of 20 stages and per theme before loading.
	public static List<MapInfo> s_mapData = new List<MapInfo>();
	public static List<bool> s_achieveData = new List<bool>();
	public static List<ThemeOpenInfo> s_themeOpenData = new List<ThemeOpenInfo>();
	public static List<UserItem> s_itemHead = new List<UserItem>();
	public static List<UserItem> s_itemBody = new List<UserItem>();
	public static List<UserItem> s_itemStick = new List<UserItem>();

	// For this run only.
	public static int s_maxLifeCount;
	/// <summary>Minutes to refill one life.</summary>
	public static float s_fillTime;
	public static bool s_isInitializedLifeTimer;
	public static int s_infiniteNeedGold;
	public static int s_playCount;
	public static long s_playTime;
	public static bool s_isShownAds;
	public static List<string> s_achieveIds = new List<string>();
	public static string s_facebookId;
	public static bool s_isReplay;
	public static bool s_isOpenThemePop;
	public static bool s_isDoneIntro;
	public static bool s_isPlayedIntro;
	public static bool s_isShowInfFinger;
	public static bool s_isShowPvpFinger;
	public static int s_drillerClickCount;
	public static int s_myPvpRank;
	public static int s_myPvpPercent;

	/// <summary>Unix seconds, UTC.</summary>
	public static long NowTime() {
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	/// <summary>
	/// Numbers print and parse the same way whatever the device language, so the floats sent to
	/// the PvP peer as text parse back there.
	/// </summary>
	public static void ChangeCulture() {
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
	}

	/// <summary>"RRGGBBAA" in hex.</summary>
	public static Color HexToColor(string hex) {
		return new Color(HexByte(hex, 0), HexByte(hex, 2), HexByte(hex, 4), HexByte(hex, 6));
	}

	static float HexByte(string hex, int start) {
		return int.Parse(hex.Substring(start, 2), NumberStyles.HexNumber) / 255f;
	}

	public static int IsCanceledLoginGameCenter() {
		return PlayerPrefs.GetInt("IsCanceledLoginGameCenter", 0);
	}

	// Each popup shows once, on the first clear from its stage on; the review popups not after
	// the player has rated.
	public static bool IsShowReviewPop1(int nextStage) {
		return PlayerPrefs.GetInt("IsRatedPop", 0) == 0 && ShowOnce("IsShowReviewPop1", nextStage, REVIEW_POP1_STAGE);
	}

	public static bool IsShowReviewPop2(int nextStage) {
		return PlayerPrefs.GetInt("IsRatedPop", 0) == 0 && ShowOnce("IsShowReviewPop2", nextStage, REVIEW_POP2_STAGE);
	}

	public static bool IsShowInfinitePop(int nextStage) {
		return ShowOnce("IsShowInfinitePop", nextStage, INFINITE_POP_STAGE);
	}

	public static bool IsShowPvpPop(int nextStage) {
		return ShowOnce("IsShowPvpPop", nextStage, PVP_POP_STAGE);
	}

	static bool ShowOnce(string key, int stage, int fromStage) {
		if (stage < fromStage || PlayerPrefs.GetInt(key, 0) != 0)
			return false;
		PlayerPrefs.SetInt(key, 1);
		PlayerPrefs.Save();
		return true;
	}

	public static void SetIsRatedPop() {
		PlayerPrefs.SetInt("IsRatedPop", 1);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Schedules notification 2 for the moment the lives are full; it is cancelled again when the
	/// game starts or resumes.
	/// </summary>
	public static void SetNotificationForBall() {
		long delay = s_lifeTime - NowTime();
		if (s_isNotifications && s_lifeCount < s_maxLifeCount && delay > 0) {
			NotificationManager.SendWithAppIcon(
				2, TimeSpan.FromSeconds(delay), I2.Loc.LocalizationManager.GetTermTranslation("golf_ball_full_title"),
				I2.Loc.LocalizationManager.GetTermTranslation("golf_ball_full"),
				Color.white, NotificationIcon.Bell);
		}
	}

	//
	// Save data
	//

	public static void SaveUserData() { Save("UserData", GetSaveUserData()); }
	public static void SaveStageData() { Save("StageData", GetSaveStageData()); }
	public static void SaveAchieveData() { Save("AchieveData", GetSaveAchieveData()); }
	public static void SaveThemeOpenData() { Save("ThemeOpenData", GetSaveThemeOpenData()); }
	public static void SaveUserItem() { Save("UserItem", GetSaveUserItem()); }

	public static void LoadUserData() { if (HasSave("UserData")) SetLoadUserData(PlayerPrefs.GetString("UserData")); }
	public static void LoadStageData() { if (HasSave("StageData")) SetLoadStageData(PlayerPrefs.GetString("StageData")); }
	public static void LoadAchieveData() { if (HasSave("AchieveData")) SetLoadAchieveData(PlayerPrefs.GetString("AchieveData")); }
	public static void LoadThemeOpenData() { if (HasSave("ThemeOpenData")) SetLoadThemeOpenData(PlayerPrefs.GetString("ThemeOpenData")); }
	public static void LoadUserItem() { if (HasSave("UserItem")) SetLoadUserItem(PlayerPrefs.GetString("UserItem")); }

	static void Save(string key, string data) {
		PlayerPrefs.SetString(key, data);
		PlayerPrefs.Save();
	}

	static bool HasSave(string key) {
		return PlayerPrefs.GetString(key, string.Empty).Length > 0;
	}

	// JSONObject reads numbers back as float, which cannot hold Unix seconds exactly, so
	// s_lifeTime and the fractional s_curCharacterPosY are stored as text. Flags are 0 or 1, and
	// lists are objects keyed by position.

	public static string GetSaveUserData() {
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("gold", s_goldCount);
		json.AddField("cube", s_cubeCount);
		json.AddField("life", s_lifeCount);
		json.AddField("lifeTime", s_lifeTime.ToString(CultureInfo.InvariantCulture));
		json.AddField("head", s_headIndex);
		json.AddField("body", s_bodyIndex);
		json.AddField("stick", s_stickIndex);
		json.AddField("posY", s_curCharacterPosY.ToString(CultureInfo.InvariantCulture));
		json.AddField("highLevel", s_highLevel);
		json.AddField("infiniteCount", s_infiniteCount);
		json.AddField("noAds", Flag(s_isNoAds));
		json.AddField("sound", Flag(s_isSound));
		json.AddField("shadow", Flag(s_isShadow));
		json.AddField("notifications", Flag(s_isNotifications));
		json.AddField("firstTime", Flag(s_isFirstTime));
		json.AddField("facebookGold", Flag(s_isGetFacebookGold));
		json.AddField("language", s_language);
		json.AddField("languageIndex", s_languageIndex);
		return json.Print(false);
	}

	public static void SetLoadUserData(string data) {
		JSONObject json = new JSONObject(data);
		s_goldCount = (int)json["gold"].n;
		s_cubeCount = (int)json["cube"].n;
		s_lifeCount = (int)json["life"].n;
		s_lifeTime = int.Parse(json["lifeTime"].str, CultureInfo.InvariantCulture);
		s_headIndex = (int)json["head"].n;
		s_bodyIndex = (int)json["body"].n;
		s_stickIndex = (int)json["stick"].n;
		s_curCharacterPosY = float.Parse(json["posY"].str, CultureInfo.InvariantCulture);
		s_highLevel = (int)json["highLevel"].n;
		s_infiniteCount = (int)json["infiniteCount"].n;
		s_isNoAds = json["noAds"].n != 0;
		s_isSound = json["sound"].n != 0;
		s_isShadow = json["shadow"].n != 0;
		s_isNotifications = json["notifications"].n != 0;
		s_isFirstTime = json["firstTime"].n != 0;
		s_isGetFacebookGold = json["facebookGold"].n != 0;
		s_language = json["language"].str;
		s_languageIndex = (int)json["languageIndex"].n;
	}

	public static string GetSaveStageData() {
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		for (int i = 0; i < s_mapData.Count; i++) {
			JSONObject map = new JSONObject(JSONObject.Type.OBJECT);
			map.AddField("medal", s_mapData[i].GetMedalIndex());
			map.AddField("count", s_mapData[i].GetPlayCount());
			json.AddField(i.ToString(CultureInfo.InvariantCulture), map);
		}
		return json.Print(false);
	}

	/// <summary>
	/// MapInfo has no getter for its clear flag; it is derived from the play count, which only a
	/// clear raises (StageManager sets both together).
	/// </summary>
	public static void SetLoadStageData(string data) {
		JSONObject json = new JSONObject(data);
		for (int i = 0; i < s_mapData.Count; i++) {
			JSONObject map = json[i.ToString(CultureInfo.InvariantCulture)];
			if (map != null) {
				int count = (int)map["count"].n;
				s_mapData[i].SetData(count > 0, (int)map["medal"].n, count);
			}
		}
	}

	public static string GetSaveAchieveData() {
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		for (int i = 0; i < s_achieveData.Count; i++)
			json.AddField(i.ToString(CultureInfo.InvariantCulture), Flag(s_achieveData[i]));
		return json.Print(false);
	}

	public static void SetLoadAchieveData(string data) {
		JSONObject json = new JSONObject(data);
		for (int i = 0; i < s_achieveData.Count; i++) {
			JSONObject achieve = json[i.ToString(CultureInfo.InvariantCulture)];
			if (achieve != null)
				s_achieveData[i] = achieve.n != 0;
		}
	}

	public static string GetSaveThemeOpenData() {
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		for (int i = 0; i < s_themeOpenData.Count; i++) {
			ThemeOpenInfo info = s_themeOpenData[i];
			JSONObject theme = new JSONObject(JSONObject.Type.OBJECT);
			theme.AddField("open", Flag(info.GetIsOpen()));
			theme.AddField("medal", info.GetMedalIndex());
			theme.AddField("count", info.GetPlayCount());
			theme.AddField("playHard", Flag(info.GetIsPlayHard()));
			theme.AddField("useCoin", Flag(info.GetIsUseCoin()));
			theme.AddField("showAds", Flag(info.GetIsShowAds()));
			json.AddField(i.ToString(CultureInfo.InvariantCulture), theme);
		}
		return json.Print(false);
	}

	public static void SetLoadThemeOpenData(string data) {
		JSONObject json = new JSONObject(data);
		for (int i = 0; i < s_themeOpenData.Count; i++) {
			JSONObject theme = json[i.ToString(CultureInfo.InvariantCulture)];
			if (theme != null) {
				s_themeOpenData[i].SetData(theme["open"].n != 0, (int)theme["medal"].n, (int)theme["count"].n,
					theme["playHard"].n != 0, theme["useCoin"].n != 0, theme["showAds"].n != 0);
			}
		}
	}

	public static string GetSaveUserItem() {
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.AddField("head", ItemsToJson(s_itemHead));
		json.AddField("body", ItemsToJson(s_itemBody));
		json.AddField("stick", ItemsToJson(s_itemStick));
		return json.Print(false);
	}

	public static void SetLoadUserItem(string data) {
		JSONObject json = new JSONObject(data);
		ItemsFromJson(json["head"], s_itemHead);
		ItemsFromJson(json["body"], s_itemBody);
		ItemsFromJson(json["stick"], s_itemStick);
	}

	static JSONObject ItemsToJson(List<UserItem> items) {
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		for (int i = 0; i < items.Count; i++) {
			JSONObject item = new JSONObject(JSONObject.Type.OBJECT);
			item.AddField("index", items[i].m_index);
			item.AddField("level", items[i].m_level);
			json.AddField(i.ToString(CultureInfo.InvariantCulture), item);
		}
		return json;
	}

	static void ItemsFromJson(JSONObject json, List<UserItem> items) {
		items.Clear();
		for (int i = 0; i < json.Count; i++)
			items.Add(new UserItem((int)json[i]["index"].n, (int)json[i]["level"].n));
	}

	static int Flag(bool value) {
		return value ? 1 : 0;
	}
}
