/*
 * Turns touch positions into a fill level for this object's Image. Fill(Vector3) routes to a
 * radial, linear or point calculation; each clamps the level to 0..1, writes it to the Image and
 * then checks it against completeOffset. Past that threshold the segment is marked completed and a
 * coroutine tops the Image up to full before raising OnFillComplete. Reset runs the opposite
 * animation, reporting each step through OnReset and then OnResetComplete once. While either
 * animation runs, isCoroutineRuning makes Fill(Vector3) ignore touches.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class WritePath : MonoBehaviour
{
    public enum FillMethod { Radial, Linear, Point }
    public enum LinearType { Horizontal, Vertical }

    public bool EnableFill;
    public FillMethod fillMethod;
    /// <summary>
    /// Fraction of the path at which tracing counts as done and auto-fill takes over; with 0.85, a
    /// stroke that reaches 85% is finished automatically.
    /// </summary>
    public float completeOffset = 0.85f;
    public LinearType type = LinearType.Vertical;
    public float linearOffsetAngle = 90f;
    public bool linearFlip;
    public float radialAngleOffset;

    public bool radialQuarterRestriction = true;

    [HideInInspector]
    public Action<GameObject> OnFillComplete;

    [HideInInspector]
    public Action<float> OnReset;

    [HideInInspector]
    public Action<GameObject> OnResetComplete;

    [HideInInspector]
    public bool completed;

    [HideInInspector]
    public float fillAmount;

    bool autoFill;
    Vector2 direction;
    float angle, angleOffset, clockWiseSign;
    Image pathFillImage;
    /// <summary>
    /// Upper bound of the radial angle currently accepted. It starts at 90 and widens by 90 each
    /// time the finger passes half of it, which stops a touch from jumping ahead. For example,
    /// angle 50 (at least 45) raises it to 180, and angle 95 then raises it to 270.
    /// </summary>
    float targetQuarter = 90f;

    bool isCoroutineRuning, isFillComplete, isResetComplete;

    void Awake()
    {
        pathFillImage = gameObject.GetComponent<Image>();
    }

    public void EnableStartCollider()
    {
        // Needs a child named "Start" that carries a Collider2D.
        transform.Find("Start").GetComponent<Collider2D>().enabled = true;
    }

    public void DisableStartCollider()
    {
        transform.Find("Start").GetComponent<Collider2D>().enabled = false;
    }

    /// <summary>
    /// Sets the level directly, clamped to 0..1, without checking completion.
    /// </summary>
    public void Fill(float amount)
    {
        if (amount < 0)
            amount = 0;
        if (amount > 1)
            amount = 1f;
        fillAmount = amount;
        pathFillImage.fillAmount = fillAmount;
    }

    public void Fill(Vector3 clickPostion)
    {
        if (isCoroutineRuning)
            return;

        if (!EnableFill)
            return;

        if (fillMethod == FillMethod.Radial)
            RadialFill(clickPostion);
        else if (fillMethod == FillMethod.Linear)
            LinearFill(clickPostion);
        else if (fillMethod == FillMethod.Point)
            PointFill();
    }

    void RadialFill(Vector3 clickPostion)
    {
        direction = clickPostion - gameObject.transform.position;
        angleOffset = 0;
        clockWiseSign = pathFillImage.fillClockwise ? 1 : -1;

        // Matches Unity's Radial360 origins (0 bottom, 1 right, 2 top, 3 left), so the angle is
        // measured from the edge the fill starts at.
        if (pathFillImage.fillOrigin == 0)
        {
            angleOffset = 0f;
        }
        else if (pathFillImage.fillOrigin == 1)
        {
            angleOffset = (clockWiseSign * 90);
        }
        else if (pathFillImage.fillOrigin == 2)
        {
            angleOffset = (-180);
        }
        else if (pathFillImage.fillOrigin == 3)
        {
            angleOffset = -(clockWiseSign * 90);
        }

        // With bottom origin and clockwise fill, a touch straight below the centre gives Atan2(0,
        // positive) = 0°, and a touch to the left gives 90°.
        angle = Mathf.Atan2(-clockWiseSign * direction.x, -direction.y) * Mathf.Rad2Deg + angleOffset;
        // Atan2 yields -180..180 degrees, so negative results are wrapped into 0..360.
        if (angle < 0)
        {
            angle += 360;
        }
        angle = Mathf.Clamp(angle, 0, 360);
        // Applied after the clamp, so the angle can fall below 0. When the restriction is on, such
        // touches are then rejected.
        angle -= radialAngleOffset;

        if (radialQuarterRestriction)
        {
            if (!(angle >= 0 && angle <= targetQuarter))
            {
                // Only the Image is cleared here; the fillAmount field keeps its last value and no
                // completion check runs.
                pathFillImage.fillAmount = 0;
                return;
            }

            if (angle >= targetQuarter / 2)
                targetQuarter += 90;
            else if (angle < 45)
                targetQuarter = 90;

            targetQuarter = Mathf.Clamp(targetQuarter, 90, 360);
        }

        // For example, 180° gives 0.5. Abs covers negative angles when the restriction is off.
        fillAmount = Mathf.Abs(angle / 360);

        if (fillAmount < 0)
            fillAmount = 0;
        if (fillAmount > 1)
            fillAmount = 1f;

        pathFillImage.fillAmount = fillAmount;

        CheckPathComplete();
    }

    void LinearFill(Vector3 clickPostion)
    {
        Vector3 rotationAngleDegrees = transform.eulerAngles;
        // The fill axis follows the object's z rotation minus linearOffsetAngle.
        rotationAngleDegrees.z -= linearOffsetAngle;

        // Only the width and height are used, as half-lengths from the centre to each end of the
        // axis.
        Rect rect = RectTransformToScreenSpace(GetComponent<RectTransform>());

        Vector3 origin = Vector3.zero;
        Vector3 target = Vector3.zero;

        if (type == LinearType.Horizontal)
        {
            origin.x = transform.position.x - Mathf.Sin(rotationAngleDegrees.z * Mathf.Deg2Rad) * rect.width / 2;
            origin.y = transform.position.y - Mathf.Cos(rotationAngleDegrees.z * Mathf.Deg2Rad) * rect.width / 2;

            target.x = transform.position.x + Mathf.Sin(rotationAngleDegrees.z * Mathf.Deg2Rad) * rect.width / 2;
            target.y = transform.position.y + Mathf.Cos(rotationAngleDegrees.z * Mathf.Deg2Rad) * rect.width / 2;
        }
        else
        {
            origin.x = transform.position.x - Mathf.Cos(rotationAngleDegrees.z * Mathf.Deg2Rad) * rect.height / 2;
            origin.y = transform.position.y - Mathf.Sin(rotationAngleDegrees.z * Mathf.Deg2Rad) * rect.height / 2;

            target.x = transform.position.x + Mathf.Cos(rotationAngleDegrees.z * Mathf.Deg2Rad) * rect.height / 2;
            target.y = transform.position.y + Mathf.Sin(rotationAngleDegrees.z * Mathf.Deg2Rad) * rect.height / 2;
        }

        origin.z = transform.position.z;
        target.z = transform.position.z;

        // Swapping the ends makes the opposite end count as empty.
        if (linearFlip)
        {
            Vector3 temp = target;
            target = origin;
            origin = temp;
        }

        // The touch is clamped into the segment's bounding box, then measured from origin. With
        // origin (0,0), target (0,10) and a touch at (3,4), the touch becomes (0,4), giving a fill
        // of 0.4.
        clickPostion.x = Mathf.Clamp(clickPostion.x, Mathf.Min(origin.x, target.x), Mathf.Max(origin.x, target.x));
        clickPostion.y = Mathf.Clamp(clickPostion.y, Mathf.Min(origin.y, target.y), Mathf.Max(origin.y, target.y));

        fillAmount = Vector2.Distance(clickPostion, origin) / Vector2.Distance(origin, target);

        if (fillAmount < 0)
            fillAmount = 0;
        if (fillAmount > 1)
            fillAmount = 1f;

        pathFillImage.fillAmount = fillAmount;

        CheckPathComplete();
    }

    void PointFill()
    {
        fillAmount = 1;
        pathFillImage.fillAmount = 1;

        CheckPathComplete();
    }

    void CheckPathComplete()
    {
        if (fillAmount >= completeOffset)
        {
            completed = true;
            AutoFill();
        }
    }

    public void AutoFill()
    {
        // Set before the coroutine starts so that touch input is ignored during the animation.
        isCoroutineRuning = true;
        StartCoroutine(AutoFillCoroutine());
    }

    IEnumerator AutoFillCoroutine()
    {
        // Steps 0.02 per resume. Coroutines resume at most once per frame, so filling from empty
        // takes about 50 frames.
        while (pathFillImage.fillAmount < 1)
        {
            pathFillImage.fillAmount += 0.02f;
            yield return new WaitForSeconds(0.001f);
        }

        // Image.fillAmount clamps at 1, so the loop ends exactly at full.
        if (pathFillImage.fillAmount >= 1)
        {
            isCoroutineRuning = false;

            if (OnFillComplete != null)
                OnFillComplete(this.gameObject);
        }
    }

    public void Reset()
    {
        isCoroutineRuning = true;
        completed = false;
        isResetComplete = false;
        StartCoroutine(ResetCoroutine());
    }

    IEnumerator ResetCoroutine()
    {
        while (pathFillImage.fillAmount > 0)
        {
            pathFillImage.fillAmount -= 0.02f;

            // Receives the Image's level after each step, falling towards 0.
            if (OnReset != null)
                OnReset(pathFillImage.fillAmount);

            yield return new WaitForSeconds(0.001f);
        }

        if (pathFillImage.fillAmount <= 0)
        {
            // The flag lets OnResetComplete fire only once for each Reset call.
            if (!isResetComplete)
            {
                isResetComplete = true;
                isCoroutineRuning = false;

                if (OnResetComplete != null)
                    OnResetComplete(this.gameObject);
            }
        }
    }

    public static Rect RectTransformToScreenSpace(RectTransform transform)
    {
        Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);
        // The size is the rect size scaled by lossyScale; y is mirrored against Screen.height.
        return new Rect(transform.position.x, Screen.height - transform.position.y, size.x, size.y);
    }
}
