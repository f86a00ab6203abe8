/*
 * One dropdown row of the audio test dialog, bound to a single AudioInfo. SetData turns the
 * entry's count list into dropdown options and gives each unbanned resource a consecutive display
 * index. Dropdown changes go out through onValueChanged carrying that display index, which callers
 * map back with GetDetailInfo or GetRealIdxInCountList.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AudioItem : MonoBehaviour {
	[SerializeField]
	private Dropdown m_Dropdown;

	[SerializeField]
	private Text m_DisplayText;


	private AudioHelper.AudioInfo m_audioInfo;

	private int m_curSelect;

	/// <summary>
	/// idx is the dropdown position, or -1 for a banned resource; idxInCountList is the position in
	/// countList, and count is that entry parsed as an integer.
	/// </summary>
	public class AudioDetailInfo {
		public string displayName;
		public int idx;
		public int idxInCountList;
		public int count;
		public bool display;
	}

	private List<AudioDetailInfo> displayDetailList = new List<AudioDetailInfo>();

	private List<string> displayNameList = new List<string>();

	[Serializable]
	public class AudioItemEvent : UnityEvent<AudioItem, int> {

	}

	[SerializeField]
	public AudioItemEvent onValueChanged = new AudioItemEvent();

	public int curSelect { get { return m_curSelect; } set { m_curSelect = value; } }

	/// <summary>
	/// idx must belong to a shown entry; otherwise Find returns null and reading the field throws.
	/// </summary>
	public int GetRealIdxInCountList(int idx) {
		AudioDetailInfo detail = displayDetailList.Find((info) => {
			return info.idx == idx;
		});
		return detail.idxInCountList;
	}

	public AudioDetailInfo GetDetailInfo(int idx) {
		return displayDetailList.Find((info) => {
			return info.idx == idx;
		});
	}

	public AudioHelper.AudioInfo audioInfo { get { return m_audioInfo; } set { m_audioInfo = value; } }

	public void Init(AudioHelper.AudioInfo audioInfo, UnityAction<AudioItem, int> onValueChanged) {
		this.audioInfo = audioInfo;
		if (!string.IsNullOrEmpty(audioInfo.displayName)) {
			SetText(audioInfo.displayName);
		} else {
			SetText(audioInfo.name);
		}
		SetData(onValueChanged);
	}

	public void SetText(string name) {
		m_DisplayText.text = name;
	}

	/// <summary>
	/// Each call adds listeners and options to the existing ones rather than replacing them.
	/// </summary>
	public void SetData(UnityAction<AudioItem, int> onValueChanged) {
		m_Dropdown.onValueChanged.AddListener(onDropDownValueChanged);
		this.onValueChanged.AddListener(onValueChanged);
		List<string> countList = audioInfo.countList;
		displayDetailList.Clear();
		displayNameList.Clear();
		int displayIdx = 0;
		// For example, countList ["4","6","8"] with ban "2" shows options "1" and "3" with idx 0
		// and 1 and idxInCountList 0 and 2.
		for (int i = 0; i < countList.Count; i++) {
			AudioDetailInfo detailInfo = new AudioDetailInfo();
			string number = (i + 1).ToString();
			detailInfo.displayName = number;
			detailInfo.count = int.Parse(countList[i]);
			if (audioInfo.banList.IndexOf(number) < 0) {
				detailInfo.display = true;
				detailInfo.idx = displayIdx++;
				detailInfo.idxInCountList = i;
				displayNameList.Add(detailInfo.displayName);
			} else {
				detailInfo.display = false;
				detailInfo.idx = -1;
				detailInfo.idxInCountList = i;
			}
			displayDetailList.Add(detailInfo);
		}
		m_Dropdown.AddOptions(displayNameList);
		curSelect = AudioHelper.GetAudioSelect(audioInfo.name);
		// Setting value can already notify through the listener added above if the value changes.
		// The direct call below makes sure the owner also gets the restored selection when it does
		// not change.
		m_Dropdown.value = curSelect;
		onValueChanged(this, curSelect);
	}

	void onDropDownValueChanged(int index) {
		onValueChanged.Invoke(this, index);
	}
}
