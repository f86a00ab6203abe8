/*
 * Routes ViewEvent notifications to registered callbacks. register adds a callback once per event,
 * unregister removes it, and sendEvent invokes the event's callbacks in registration order with
 * the given object. A single lock guards the dictionary, which the first call of any kind creates.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 事件中心
/// </summary>
public class EventCenter: Singleton<EventCenter> {
	//回调事件
	public delegate void callBack(object o);
	//事件字典
	private Dictionary<ViewEvent,List<callBack>> dic;
	//线程锁
	private object lockObj = new object ();

	public EventCenter(){}
	/// <summary>
	/// 注册事件
	/// </summary>
	public void register(ViewEvent e, callBack c){
		lock (lockObj) {
			if (dic == null) {
				dic = new Dictionary<ViewEvent, List<callBack>>();
			}
			if(dic.ContainsKey(e)) {
				// A callback already registered for the event is not added again.
				if(!dic[e].Contains(c)) {
					dic[e].Add(c);
				}
			} else {
				List<callBack> callbacks = new List<callBack>();
				if(!callbacks.Contains(c)) {
					callbacks.Add(c);
					dic.Add(e,callbacks);
				}
			}
		}

	}
	/// <summary>
	/// 反注册事件
	/// </summary>
	public void unregister(ViewEvent e, callBack c){
		lock (lockObj) {
			if (dic == null) {
				dic = new Dictionary<ViewEvent, List<callBack>>();
			}
			if (dic.ContainsKey (e)) {
				List<callBack> callbacks = dic [e];
				if(callbacks.Contains(c)) {
					callbacks.Remove(c);
				}
			}
		}
	}
	/// <summary>
	/// 发送事件
	/// </summary>
	public void sendEvent(ViewEvent e,object o){
		lock (lockObj) {
			if (dic == null) {
				dic = new Dictionary<ViewEvent, List<callBack>>();
			}
			if (dic.ContainsKey (e) && dic[e].Count > 0) {
				// Iterates a copy so callbacks can register or unregister during dispatch; they
				// run inside the lock, which the same thread can re-enter.
				List<callBack> callbacks = new List<callBack>(dic[e]);
				for (int i = 0; i < callbacks.Count; i++) {
					if (callbacks[i] != null) {
						callbacks[i] (o);
					}
				}
			}
		}
	}

}
