/*
 * Plays its AudioSource as soon as it starts and destroys its own GameObject once the source
 * stops, so each instance is a one-shot sound.
 */
using System; // 引入系统基类
using System.IO; // 引入文件处理
using System.Collections; // 引入列表
using System.Collections.Generic; // 引入列表
using UnityEngine;
using UnityEngine.UI;

public class SoundClipUnit : MonoBehaviour
{
	private AudioSource audioSource;
	
	// 可以消失
	public bool readyToDisappear;
	
	// Use this for initialization
	void Start ()
	{
		audioSource = GetComponent<AudioSource>();
		audioSource.Play();
		// 直接进入消失阶段
		readyToDisappear = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (readyToDisappear == true)
		{
			UpdateComplete();
		}
	}
	
		// 接收命令
	private void UpdateComplete()
	{
		// isPlaying turns false when the clip ends, and it is checked every frame.
		if (!audioSource.isPlaying)
		{
			Destroy(gameObject); // 销毁这个声源
		}
	}
	
	// 外部命令播放声音
	public void StartPlayingClip()
	{
		audioSource.Play();
		readyToDisappear = true;
	}

} // end of class
