using UnityEngine;

/// <summary>
/// Eases localScale towards a target while scaling up, or towards zero while scaling down, every
/// frame.
/// </summary>
public class UIAnimator : MonoBehaviour
{

    private bool shouldScaleUp;
    private bool isAnimating;
    private float scaleTargetX = 1f;
    private float scaleTargetY = 1f;
    private float animateSpeed = 0.1f;

    // Our update function that determines if the UI should scale up or down.
    public virtual void Update()
    {
        // Determines our UI scale state.
        if (shouldScaleUp) ScaleIncrease();
        else ScaleDecrease();
    }

    // Increase the scale of our UI.
    public virtual void ScaleIncrease()
    {
        // Snaps to the target once either axis is within 0.01 of it, so the other axis can jump
        // the rest of the way.
        if (transform.localScale.x > scaleTargetX - 0.01f || transform.localScale.y > scaleTargetY - 0.01f)
        {
            transform.localScale = new Vector3(scaleTargetX, transform.localScale.y, transform.localScale.z);
            transform.localScale = new Vector3(transform.localScale.x, scaleTargetY, transform.localScale.z);
        }

        else if (transform.localScale.x < scaleTargetX || transform.localScale.y < scaleTargetY)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(scaleTargetX, scaleTargetY, 1), animateSpeed);
            isAnimating = true;
        }

        // isAnimating is reported false from 0.1 below the target, before the scale actually
        // settles.
        if (transform.localScale.x > scaleTargetX - 0.1f || transform.localScale.y > scaleTargetY - 0.1f)
        {
            isAnimating = false;
        }
    }

    // Decrease the scale of our UI.
    public virtual void ScaleDecrease()
    {
        // Only the x axis is tested, so y and z follow x when snapping to zero.
        if (transform.localScale.x < 0.01f)
        {
            transform.localScale = new Vector3(0, transform.localScale.y, transform.localScale.z);
            transform.localScale = new Vector3(transform.localScale.x, 0, transform.localScale.z);
        }

        else if (transform.localScale.x > 0)
        {
            // z shrinks too, unlike scaling up, which always lerps towards a z of 1.
            transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(0, 0, 0), animateSpeed);
            isAnimating = true;
        }

        if (transform.localScale.x < 0.1f)
        {
            isAnimating = false;
        }
    }

    // Set the Scale Animation's target scale size.
    public virtual void SetScaleTarget(float sizeX, float sizeY)
    {
        scaleTargetX = sizeX;
        scaleTargetY = sizeY;
    }

    // Set the Scaling Animation's speed.
    public virtual void SetAnimateSpeed(float speed)
    {
        // This is the fraction of the remaining gap covered each frame, so it is tied to frame
        // rate; 1 jumps straight to the target and 0 never moves.
        animateSpeed = speed;
    }

    // Set wheter or not the UI should scale up or down.
    public virtual void ControlScaleAnimation(bool @bool)
    {
        shouldScaleUp = @bool;
    }

    public virtual bool GetScalingUp()
    {
        return shouldScaleUp;
    }

    public virtual bool GetIsAnimating()
    {
        return isAnimating;
    }
}
