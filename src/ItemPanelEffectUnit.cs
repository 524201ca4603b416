/*
 * A glow that, once StartAnimation runs, grows and fades every frame and destroys itself when both
 * reach their targets. Above intensity 1 it also spins, and below 0.99 it is drawn at 128 *
 * intensity.
 */
using System.Collections; // 使用列表
using System.Collections.Generic; // 使用列表
using UnityEngine;
using UnityEngine.UI;

public class ItemPanelEffectUnit : MonoBehaviour
{
    // 物体的Image组件
    public Image img;

    // 最终状态大小
    public Vector3 targetScale;

    // 最终状态颜色
    public Color targetColor;

    // 扩散速度
    public float scaleSpeed = 20f;

    // 透明度衰减速度
    public float colorSpeed = 1f;
	
	// 光效强度
	public float intensity = 1f;

    // 动画开始
    private bool animationStart;

    // 动画时间
    private float t;

    // Use this for initialization
    void Start()
    {
        img = GetComponent<Image>();

        // Start overwrites any targets set in the Inspector.
        targetScale = new Vector3(5f, 5f, 1f);

        // Removal needs scale x of at least 5 and alpha of at most 0.02. From scale 1 at speed 20
        // the size is reached in 0.2 s, but alpha 1 fading at 1 per second needs 0.98 s, so the
        // fade then decides.
        targetColor = new Color(1f, 1f, 1f, 0.02f);
    }

    // Update is called once per frame
    void Update()
    {
        // 检测光晕更新
        CheckAnimation();
    }

    // 检测光晕更新
    private void CheckAnimation()
    {
        // 如果开始动画
        if (animationStart == true)
        {
            // 计时器增加
            t += Time.deltaTime;
            // 物体放大
            transform.localScale = new Vector3(transform.localScale.x + scaleSpeed * Time.deltaTime, transform.localScale.y + scaleSpeed * Time.deltaTime, 1f);
			if (intensity > 1f)
			{
				// Spins one full turn per second.
				transform.localRotation = Quaternion.Euler(0, 0, t*360);
			}
            // 物体光效衰减
            img.color = new Color(img.color.r, img.color.g, img.color.b, img.color.a - colorSpeed * Time.deltaTime);
            // 如果动画结束
            if ((transform.localScale.x >= targetScale.x) && img.color.a <= targetColor.a)
            {
                // 自毁
                Destroy(gameObject);
            }
        }
    }

    // 开始发光动画
    public void StartAnimation()
    {
        // 计时器归零
        t = 0;
		
		// 如果光效强度不足
		if (intensity < 0.99f)
		{
			// 变小
			GetComponent<RectTransform>().sizeDelta = new Vector2(128*intensity, 128*intensity);
		}
		
        // 打开动画定时器
        animationStart = true;
    }
} // end of class
