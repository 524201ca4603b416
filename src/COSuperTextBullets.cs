/*
 * Spawns one queued floating text per frame from GameStatus.superTextBulletList: it copies the
 * bullet's text, size, color, position and motion type into a SuperTextBulletUnit under this
 * object, starts it (the unit destroys itself when done) and dequeues the entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class COSuperTextBullets : MonoBehaviour
{
    [SerializeField]
    private GameObject bulletPrefab;

    // Update is called once per frame
    void Update()
    {
        CheckNewBullet();
    }

    void CheckNewBullet()
    {
        if (GameStatus.superTextBulletList.Count > 0)
        {
            SuperTextBullet stb = GameStatus.superTextBulletList[0];
            GameObject temp = Instantiate(bulletPrefab, transform);
            temp.transform.localPosition = stb.position;
            Text text = temp.GetComponent<Text>();
            text.text = stb.text;
            text.fontSize = stb.size;
            text.color = stb.color;
            SuperTextBulletUnit t = temp.GetComponent<SuperTextBulletUnit>();
            t.bType = stb.bType;
            t.basicColor = stb.color;
            t.startPosition = stb.position;
            t.StartAnimation();
            GameStatus.superTextBulletList.RemoveAt(0);
        }
    }
}
