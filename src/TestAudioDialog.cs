/*
 * A debug dialog that builds one AudioItem row per non-banned audio config entry, so the resource
 * chosen for each logical sound can be changed at runtime. Each dropdown change updates the
 * entry's selectIdx, replays music entries and saves the dropdown position through AudioHelper.
 * Toggles set GameDebug test flags and static flags. When isShowGetHintAudio is on, closing the
 * dialog plays the Gethints sound.
 */
using System.Collections.Generic;
using SYVORIX.UIFrame;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TestAudioDialog : AY_DialogView {

	[SerializeField]
	private GameObject m_Prefab;

	[SerializeField]
	private GameObject m_Container;

	public Toggle ShowPackToggle;

	public Toggle ShowCmplToggle;

	public Toggle OneKeyToggle;

	public Toggle GetHintToggle;

	public Toggle SettingToggle;

	public GameObject settingGroup;

	public static bool isShowPackAudio = false;

	public static bool isShowCmplAudio = false;

	public static bool isShowGetHintAudio = false;

	private void OnBtnExtraWordClick() {
		AudioHelper.PlaySound("Hidden");
	}

	public override void OnInit() {
		base.OnInit();
		// Builds the rows before the toggles are wired; each row's Init already calls
		// OnValueChange once with its saved selection.
		Init();
		ShowPackToggle.isOn = GameDebug._win_main_panel_test;
		ShowPackToggle.onValueChanged.AddListener(OnToggleShowPackChange);
		ShowCmplToggle.isOn = GameDebug._win_all_panel_test;
		ShowCmplToggle.onValueChanged.AddListener(OnToggleShowCmplChange);
		OneKeyToggle.isOn = GameDebug._onekey_test;
		OneKeyToggle.onValueChanged.AddListener(OnToggleOneKeyChange);
		GetHintToggle.isOn = isShowGetHintAudio;
		GetHintToggle.onValueChanged.AddListener(OnToggleGetHintChange);
		SettingToggle.isOn = false;
		SettingToggle.onValueChanged.AddListener(OnToggleSettingChange);
	}

	/// <summary>
	/// detail is the position among the shown resources, not a resource index.
	/// </summary>
	void OnValueChange(AudioItem item, int detail) {
		GameDebug.Log("Test", "idx = " + detail);
		var detailInfo = item.GetDetailInfo(detail);
		if (detailInfo != null) {
			GameDebug.Log("Test", item.name + "===> countIdx: " + detailInfo.idxInCountList + "count:" + detailInfo.count);
		}
		AudioHelper.AudioInfo info = item.audioInfo;

		if (info.type == AudioHelper.AudioType.Multi) {
			// Both types go through GetRealIdx, which skips banned numbers; for example, position
			// 1 with ban "2" selects index 2.
			info.selectIdx = AudioHelper.GetRealIdx(info, detail);
		} else {
			info.selectIdx = AudioHelper.GetRealIdx(info, detail);
		}

		// Any entry whose name contains "Music" plays at once so the new choice can be heard;
		// PlayResMusicFadein skips it if the resolved name is already playing.
		if (item.audioInfo.name.Contains("Music")) {
			AudioHelper.PlayResMusicFadein(item.audioInfo.name, string.Empty, true, 0.7f);
		}

		// detailInfo is null when detail matches no shown entry, so the count lookups are skipped.
		if (info.type == AudioHelper.AudioType.Multi && detailInfo != null) {
			if (info.name == "OnClickCB") {
				//按钮格子点击音效
				SetAudioClickCount(int.Parse(info.countList[detailInfo.idxInCountList]));
			} else if (info.name == "OnCBToHP") {
				//完成每一小格子的音效
				SetAudioWordRightCount(int.Parse(info.countList[detailInfo.idxInCountList]));
			}
		}

		// Saves the position, which AudioHelper turns back into an index through GetRealIdx on the
		// next load for Single entries.
		AudioHelper.SaveAudioSelect(info.name, detail);
	}

	void SetAudioClickCount(int count) {
	}

	void SetAudioWordRightCount(int count) {
	}

	void Init() {
		AudioHelper.Init();
		List<string> keys = AudioHelper.GetAllKeys();
		for (int i = 0; i < keys.Count; i++) {
			AudioHelper.AudioInfo info = AudioHelper.GetAudioInfo(keys[i]);
			if (info.isBanned) {
				continue;
			}
			// Each row sits under the container inside a plain wrapper with a RectTransform, and
			// the prefab instance is moved into it with unit scale and zero local position.
			GameObject go = new GameObject();
			go.AddComponent<RectTransform>();
			go.transform.SetParent(m_Container.transform);
			go.transform.localScale = Vector3.one;
			var obj = GameObject.Instantiate(m_Prefab);
			var item = obj.GetComponent<AudioItem>();
			// Init runs before reparenting and calls OnValueChange right away.
			item.Init(info, OnValueChange);
			item.gameObject.name = info.name;
			go.name = info.name;
			item.transform.SetParent(go.transform);
			item.transform.localScale = Vector3.one;
			item.transform.localPosition = Vector3.zero;
		}
	}

	public override void OnExitEnd() {
		base.OnExitEnd();
		if (isShowGetHintAudio) {
			AudioHelper.PlayLongSound("Gethints");
		}
	}

	void OnToggleShowCmplChange(bool value) {
		GameDebug._win_all_panel_test = value;
	}

	void OnToggleShowPackChange(bool value) {
		// Also sets isShowPackAudio, just as the one-key toggle sets isShowCmplAudio.
		GameDebug._win_main_panel_test = value;
		isShowPackAudio = value;
	}

	void OnToggleOneKeyChange(bool value) {
		GameDebug._onekey_test = value;
		isShowCmplAudio = value;
	}
	void OnToggleGetHintChange(bool value) {
		isShowGetHintAudio = value;
	}

	void OnToggleSettingChange(bool value) {
		GameDebug.Log("Test", value);
	}
}
