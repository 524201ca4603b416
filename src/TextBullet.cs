/*
 * Plain data for floating text. TextBullet holds a rectangle, speed, colour and a cycling id.
 * SuperTextBullet holds a trajectory type, size, colour and start point, with default, short, full
 * and copy constructors.
 */
using System.Collections; // 使用列表
using System.Collections.Generic; // 使用列表
using UnityEngine;
using UnityEngine.UI;

public class TextBullet
{
	public Rect position;
	public float speed;
	public Color color;
	public int uid;
	public static int MaxUid;
	public const int maxBulletCount = 2000;
	
	// 文字
	public string text = "";
	
	public TextBullet(string text1, Rect position1, Color color1, float speed1 = 80f)
	{
		text = text1;
		position = position1;
		color = color1;
		speed = speed1;
		
		// Ids come from a shared counter that wraps once it passes 2000: ids run 0 to 2000, then
		// restart at 1.
		uid = MaxUid;
		MaxUid++;
		if (MaxUid > maxBulletCount) // 最大不会超过2000个文字
		{
			MaxUid -= maxBulletCount;
		}
	}
} // end of class

public class SuperTextBullet
{
	// 文字轨迹类型
	public SuperTextBulletType bType;
	
	// 文字
	public string text = "";
	
	// 字体大小
	public int size = 22;
	
	// 文字颜色
	public Color color;
	
	// 起始位置
	public Vector3 position;
	
	// 空白
	public SuperTextBullet()
	{
		// The default is rising, size-22, dark grey text at the origin.
		bType = SuperTextBulletType.rise;
		text = "";
		size = 22;
		color = new Color(0.2f, 0.2f, 0.2f);
		position = Vector3.zero;
	}
	
	// 简化文字轨迹构造
	public SuperTextBullet(string text1, int size1, Color color1, Vector3 position1)
	{
		bType = SuperTextBulletType.rise;
		text = text1;
		size = size1;
		color = color1;
		position = position1;
	}
	
	// 标准文字轨迹构造
	public SuperTextBullet(SuperTextBulletType bType1, string text1, int size1, Color color1, Vector3 position1)
	{
		bType = bType1;
		text = text1;
		size = size1;
		color = color1;
		position = position1;
	}
	
	// 复制
	public SuperTextBullet(SuperTextBullet stb)
	{
		// Every field is a value type or an immutable string, so the copy does not change when stb
		// does.
		bType = stb.bType;
		text = stb.text;
		size = stb.size;
		color = stb.color;
		position = stb.position;
	}
} // end of class
