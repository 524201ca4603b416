/*
 * Moves a leaf image until its lifetime runs out, fades it over one more second, then destroys it.
 * startLeaf sets the speeds, lifetime and mode and records the start position. Each Update then
 * either drifts the leaf in a straight line by moveSpeed or swirls it outward on a growing spiral
 * around that start point, spinning it in both modes.
 */
using UnityEngine;
using UnityEngine.UI;

public enum LeafTurningType
{ 
    moveToRight,
    swirlOutside,
}
public class TurningLeafUnit : MonoBehaviour
{
    private Vector3 moveSpeed = new Vector3(0, 0, 0);
    private float rotateSpeed;
    private float lifeTime = 3f;
    private Image image;
    private bool isStart;
    private LeafTurningType mode;

    private float rotation;
    private float radius;
    private Vector3 startPosition;
    void Start()
    {
        image = GetComponent<Image>();
    }
    void Update()
    {
        if (isStart)
        {
            movement();
        }
    }

    void movement()
    {
        lifeTime -= Time.deltaTime;
        if (mode == LeafTurningType.moveToRight)
        {
            if (lifeTime > 0)
            {
                transform.localPosition += moveSpeed * Time.deltaTime;
                Vector3 v = transform.localRotation.eulerAngles;
                transform.localRotation = Quaternion.Euler(0, 0, v.z + rotateSpeed * Time.deltaTime);
            }
            else if (lifeTime > -1f)
            {
                // Alpha follows lifeTime + 1, falling from 1 to 0 over the last second while the
                // leaf stays put; the tint is reset to white.
                image.color = new Color(1, 1, 1, lifeTime + 1f);
            }
            else
            {
                Destroy(gameObject);
            }
        }
        else
        {
            // The spiral angle grows 1.5 radians per second and the radius by the length of
            // moveSpeed per second. Because the radius starts at 0, the leaf begins exactly at
            // startPosition.
            rotation += 1.5f * Time.deltaTime;
            radius += moveSpeed.magnitude * Time.deltaTime;
            if (lifeTime > 0)
            {
                transform.localPosition = startPosition + new Vector3(radius * Mathf.Cos(rotation), radius * Mathf.Sin(rotation), 0);
                Vector3 v = transform.localRotation.eulerAngles;
                transform.localRotation = Quaternion.Euler(0, 0, v.z + rotateSpeed * Time.deltaTime);
            }
            else if (lifeTime > -1f)
            {
                image.color = new Color(1, 1, 1, lifeTime + 1f);
            }
            else
            {
                Destroy(gameObject);
            }

        }
    }
    public void startLeaf(float rotateSpeed1, Vector3 moveSpeed1, float lifeTime1, LeafTurningType leafTurningType = LeafTurningType.moveToRight)
    {
        rotateSpeed = rotateSpeed1;
        moveSpeed = moveSpeed1;
        lifeTime = lifeTime1;
        isStart = true;
        mode = leafTurningType;
        startPosition = transform.localPosition;
        // Positions within 2 units of the origin start at angle 0, which also avoids dividing by a
        // near-zero magnitude; others start at their own angle around the origin, in radians.
        if (transform.localPosition.magnitude < 200 * 0.01f)
        {
            rotation = 0;
        }
        else
        {
            rotation = Mathf.Sign(transform.localPosition.y) * Mathf.Acos(transform.localPosition.x / transform.localPosition.magnitude);
        }
    }

}
