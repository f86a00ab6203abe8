/*
 * Resolves logical sound names to concrete resource paths and forwards play, stop, pause and
 * volume calls to AY_AudioMgr. Init reads the audio config into a static name-to-AudioInfo table.
 * It then overlays the bundled default file and the player's saved record, each stored as a
 * pipe-separated string. GetRealSoundName builds paths like "name/3" or "name/3/sub" from each
 * entry's selected index, so Init must run before playback for selections to take effect. Dropdown
 * positions are stored separately under "<key>Sel".
 */
using System;
using System.Collections.Generic;
using RalbeVex.Public;
using SelbeRix.Utils.SimpleJSON;
using IO = System.IO;
using UnityEngine;

public class AudioHelper {

	#region const

	public const string AUDIO_CONFIG = "audioConfig";

	public const string AUDIO_RECORD = "audioRecord";

	public const string AUDIO_DEFAULT = "audioDefault";

	private const string AUDIO_LOG_TAG = "audio";

	#endregion

	#region variable

	/// <summary>
	/// Set only when Init finishes, so later Init calls return at once and the table and records
	/// are read once per run.
	/// </summary>
	public static bool inited = false;

	/// <summary>
	/// Holds the last resolved name started by PlayResMusicFadein; StopMusic clears it so the same
	/// track can be started again.
	/// </summary>
	private static string curMusicName = string.Empty;

	public enum AudioType {
		Multi,
		Single,
	}

	/// <summary>
	/// A set of interchangeable resources for one logical sound. Ban entries are 1-based resource
	/// numbers kept as strings. ToString writes the format SetAudioInfo parses: Single is
	/// "count|bans", so count 3 with ban "2" gives "3|2"; Multi is "count|counts|bans", for example
	/// "2|4,6|1".
	/// </summary>
	public class AudioInfo {
		public string name;
		public string audioNameFmt;
		public int selectIdx;//选择的资源标号
		public string displayName;
		public bool isBanned;

		public int count;
		public AudioType type = AudioType.Single;
		public List<string> banList = new List<string>();
		public List<string> countList = new List<string>();

		public override string ToString() {
			if (type == AudioType.Single) {
				return count + "|" + string.Join(",", banList.ToArray());
			} else {
				return count + "|" + string.Join(",", countList.ToArray()) + "|"
					+ string.Join(",", banList.ToArray());
			}
		}
	}

	//{name,info}
	private static Dictionary<string, AudioInfo> audioInfoDic = new Dictionary<string, AudioInfo>();

	/// <summary>
	/// Display labels for known config names; GetDefault returns an empty string for others, and
	/// AudioItem then shows the raw name.
	/// </summary>
	private static Dictionary<string, string> defaultVal = new Dictionary<string, string>{
		{"button", "按钮点击音效"},
		{"Gethints", "金币增加"},
		{"background", "GameBGM"},
	};
	#endregion


	#region public

	public static string GetDefault(string key) {
		if (defaultVal.ContainsKey(key)) {
			return defaultVal[key];
		}
		return string.Empty;
	}

	public static bool IsPlaying() {
		return AY_AudioMgr.SoundSource.isPlaying;
	}

	public static void Init() {
		if (inited) {
			return;
		}
		audioInfoDic.Clear();
		AY_Data.AddOrReplaceResourceCategory(AUDIO_CONFIG, "Data/audioConfig");
		JSONNode config = AY_Data.GetJsonNode(AUDIO_CONFIG);

		foreach (JSONNode item in config.Childs) {
			AudioInfo ai = new AudioInfo();
			ai.name = item["name"];
			ai.displayName = GetDefault(ai.name);
			// Enum.Parse throws for any type string other than Multi or Single, which stops Init
			// before inited is set.
			ai.type = (AudioType)Enum.Parse(typeof(AudioType), item["type"]);
			if (ai.type == AudioType.Single) {
				// Single resolves to "name/number"; Multi adds a third segment taken from the
				// requested name.
				ai.audioNameFmt = "{0}/{1}";
			} else if (ai.type == AudioType.Multi) {
				ai.audioNameFmt = "{0}/{1}/{2}";
			}
			ai.isBanned = item["isBanned"].AsBool;
			// Add throws if the config repeats a name.
			audioInfoDic.Add(ai.name, ai);
		}

		LoadRecordInfo();
		inited = true;
	}

	public static void PlayInitMusic() {
	}

	public static void SaveAudioInfo(string key) {
		AudioInfo ai = GetAudioInfo(key);
		// An unknown key makes ai null, so the ToString call throws; callers pass keys from the
		// config.
		AY_Data.SetString(AUDIO_RECORD, key, ai.ToString(), true);
	}

	public static void SaveAudioSelect(string key, int value) {
		// Stores the dropdown position, not the resource index; for Single entries, GetRealIdx
		// converts it back on load.
		AY_Data.SetInt(AUDIO_RECORD, key + "Sel", value, true);
	}

	public static int GetAudioSelect(string key) {
		return AY_Data.GetInt(AUDIO_RECORD, key + "Sel", 0);
	}

	public static void SaveAllAudioInfo() {
		foreach (var kv in audioInfoDic) {
			SaveAudioInfo(kv.Key);
		}
	}

	public static List<string> GetAllKeys() {
		return new List<string>(audioInfoDic.Keys);
	}

	public static AudioInfo GetAudioInfo(string key) {
		if (audioInfoDic.ContainsKey(key)) {
			return audioInfoDic[key];
		}
		return null;
	}

	public static AudioType GetAudioType(string key) {
		if (audioInfoDic.ContainsKey(key)) {
			return audioInfoDic[key].type;
		}
		return AudioType.Single;
	}

	#endregion

	#region private

	/// <summary>
	/// Order matters: defaults are applied first with first=true, which replaces the lists. Saved
	/// records follow with first=false, which merges bans and keeps the count list from the
	/// defaults.
	/// </summary>
	private static void LoadRecordInfo() {
		ReadDefault();
		foreach (string key in audioInfoDic.Keys) {
			string value = AY_Data.GetString(AUDIO_RECORD, key, string.Empty);
			if (string.IsNullOrEmpty(value)) {
				continue;
			}
			AudioInfo audio = audioInfoDic[key];
			SetAudioInfo(audio, value, false);
		}
	}

	/// <summary>
	/// Both branches overwrite count from the first field, and int.Parse throws if that field is
	/// not numeric. The selection is restored only when the expected number of fields is present.
	/// </summary>
	private static void SetAudioInfo(AudioInfo audioInfo, string value, bool first = true) {
		string[] data = value.Split('|');
		audioInfo.count = int.Parse(data[0]);
		if (audioInfo.type == AudioType.Single) {
			int select = GetAudioSelect(audioInfo.name);
			if (data.Length > 1) {
				string[] newBanList = data[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				if (first) {
					// Appends one "1" per resource so AudioItem can show one dropdown option for
					// each resource.
					for (int i = 0; i < audioInfo.count; i++) {
						audioInfo.countList.Add(1.ToString());
					}
				}
				if (first) {
					audioInfo.banList = new List<string>(newBanList);
				} else {
					// Keeps the existing bans and adds only new numbers, so a saved record can add
					// a ban but cannot remove one from the defaults.
					for (int i = 0; i < newBanList.Length; i++) {
						if (audioInfo.banList.IndexOf(newBanList[i]) < 0) {
							audioInfo.banList.Add(newBanList[i]);
						}
					}
				}
				// Converts the stored dropdown position into a resource index that skips banned
				// numbers.
				audioInfo.selectIdx = GetRealIdx(audioInfo, select);
			}
		} else if (audioInfo.type == AudioType.Multi) {
			int select = GetAudioSelect(audioInfo.name);
			if (data.Length > 2) {
				string[] newCountList = data[1].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				string[] newBanList = data[2].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

				if (first) {
					audioInfo.countList = new List<string>(newCountList);
				}
				if (first) {
					audioInfo.banList = new List<string>(newBanList);
				} else {
					for (int i = 0; i < newBanList.Length; i++) {
						if (audioInfo.banList.IndexOf(newBanList[i]) < 0) {
							audioInfo.banList.Add(newBanList[i]);
						}
					}
				}
				audioInfo.selectIdx = select;
			}
		}
	}

	private static void ReadDefault() {
		AY_Data.AddResourceCategory(AUDIO_DEFAULT, "Data/audioDefault");
		JSONNode newNode = AY_Data.GetJsonNode(AUDIO_DEFAULT);
		foreach (string key in audioInfoDic.Keys) {
			// A key missing from the default file gives an empty value, so that entry keeps its
			// config-only state.
			string value = newNode[key];
			AudioInfo audio = audioInfoDic[key];
			if (!string.IsNullOrEmpty(value)) {
				SetAudioInfo(audio, value);
			}
		}
	}

	public static void PlayMusic(string soundName, string soundTag = "", bool loop = true) {
		soundName = GetRealSoundName(soundName, soundTag);
		AY_AudioMgr.PlayMusic(soundName, loop);
	}

	public static void StopMusic() {
		curMusicName = null;
		AY_AudioMgr.StopMusic();
	}

	public static void SetMusicVolume(float value) {
		AY_AudioMgr.musicVolume = value;
	}

	public static void PauseMusic() {
		AY_AudioMgr.PauseMusic();
	}

	public static void ResumeMusic() {
		AY_AudioMgr.ResumeMusic();
	}

	public static void PlayMusicFadein(string musicName, string soundTag = "", bool loop = true, float delayTime = 0.7f) {
		musicName = GetRealSoundName(musicName, soundTag);
		AY_AudioMgr.PlayMusicFadein(musicName, loop, delayTime);
	}

	public static void PlayResMusicFadein(string musicName, string soundTag = "", bool loop = true, float delayTime = 0.7f) {
		musicName = GetRealSoundName(musicName, soundTag);
		// Compares resolved names, so picking a different resource for the same logical track
		// counts as a new track.
		if (musicName == curMusicName) {
			return;
		}
		curMusicName = musicName;
		// Prefers a clip loaded through ResourcesManager; if that returns null, the name-based
		// overload is used instead.
		AudioClip ac = ResourcesManager.Instance.LoadAudioClip(musicName);
		if (ac != null) {
			AY_AudioMgr.PlayMusicFadein(ac, loop, delayTime);
		} else {
			AY_AudioMgr.PlayMusicFadein(musicName, loop, delayTime);
		}
	}

	public static void PlaySoundByAndroid(string soundName, string soundTag = "") {
		soundName = GetRealSoundName(soundName, soundTag);
		AY_AudioMgr.PlaySoundByAndroid(soundName);
	}

	/// <summary>
	/// With selectIdx 2, "button" becomes "button/3"; a Multi "OnClickCB/tap" with selectIdx 0
	/// becomes "OnClickCB/1/tap". For Single entries, anything after the first slash is dropped. A
	/// Multi name with no slash repeats the whole name as its last segment, because IndexOf returns
	/// -1. Unregistered names are kept as given, and soundTag is always appended.
	/// </summary>
	private static string GetRealSoundName(string soundName, string soundTag = "") {
		string audioName = soundName;
		if (soundName.Contains("/")) {
			audioName = soundName.Substring(0, soundName.IndexOf('/'));
		}
		if (audioInfoDic.ContainsKey(audioName)) {
			AudioInfo ai = audioInfoDic[audioName];
			//这时得到的值都从0开始
			int resNumber = ai.selectIdx + 1;
			if (ai.type == AudioType.Single) {
				soundName = string.Format(ai.audioNameFmt, audioName, resNumber);
			} else if (ai.type == AudioType.Multi) {
				soundName = string.Format(ai.audioNameFmt, audioName, resNumber, soundName.Substring(soundName.IndexOf('/') + 1));
			}
		}

		soundName = soundName + soundTag;
		return soundName;
	}

	/// <summary>
	/// Walks resource numbers 1..count, skips banned ones and returns the zero-based index of the
	/// select-th remaining one. For count 4, bans ["2"] and select 1, index 0 is position 0, index
	/// 1 is banned and index 2 is position 1, so it returns 2. If select runs past the last
	/// unbanned resource, it returns 1.
	/// </summary>
	public static int GetRealIdx(AudioInfo info, int select) {
		int realValue = select;
		int orderIdx = 0;
		for (int i = 0; i < info.count; i++) {
			if (info.banList.IndexOf((i + 1).ToString()) >= 0) {
				continue;
			}
			if (orderIdx == realValue) {
				return i;
			}
			orderIdx += 1;
		}
		return 1;
	}

	public static void PlayLongSound(string soundName, string soundTag = "") {
		soundName = GetRealSoundName(soundName, soundTag);
		AY_AudioMgr.PlayLongSound(soundName);
	}

	public static void PlaySound(string soundName, string soundTag = "") {
		soundName = GetRealSoundName(soundName, soundTag);
		GameDebug.Log(AUDIO_LOG_TAG, soundName);
		AY_AudioMgr.PlaySound(soundName);
	}

	public static void PlayLoopSound(string soundName, string soundTag = "") {
		soundName = GetRealSoundName(soundName, soundTag);
		AY_AudioMgr.PlayLoopSound(soundName);
	}

	#endregion

	#region about config and actual

	/// <summary>
	/// Serializes every entry's current state, after defaults, records and runtime edits, into a
	/// JSON object keyed by name. It writes the object under Application.dataPath at the Resources
	/// file that ReadDefault loads as "Data/audioDefault".
	/// </summary>
	public static void CreateRecordDefault() {
		JSONNode recordNode = JSONNode.Parse("{}", true);

		foreach (string key in audioInfoDic.Keys) {
			recordNode[key] = audioInfoDic[key].ToString();
		}

		string newPath = "AAGame/Resources/Data/audioDefault.txt";
		IO.File.WriteAllText(IO.Path.Combine(Application.dataPath, newPath), recordNode.ToString());
	}
	#endregion

	internal static void StopSound() {
		AY_AudioMgr.StopSound();
	}
}
