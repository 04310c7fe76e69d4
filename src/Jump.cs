/*
 * Holds jump tuning and derives its physics from apex height and times: raise gravity is 2h/t² and
 * launch speed 2h/t (h=10, t=1 gives 20 and 20), while fall gravity uses timeToGround.
 */
using System;

[Serializable]
public class Jump {
    public float terminationVelocity;
    public float timeToApex = 1.0f;
    public float timeToGround = 1.0f;
    public float maxHeight = 10.0f;
    public float jumpSpeedIncreaseFactor = 1.0f;
    public float jumpDelayInterval = 0.35f;

    public float GetJumpVelocity() {
        return maxHeight / timeToApex + GetRaiseGravity() * timeToApex * 0.5f;
    }

    public float GetRaiseGravity() {
        return 2.0f * maxHeight / (timeToApex * timeToApex);
    }

    public float GetFallGravity() {
        return 2.0f * maxHeight / (timeToGround * timeToGround);
    }
}
