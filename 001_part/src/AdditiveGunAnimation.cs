/*
 * Plays a base clip on a legacy Animation component and stacks frozen additive pose clips on top
 * of it, so that public weights pick one frame from each pose. Start must run first because it
 * builds every state that Update uses. Each frame, Update writes the weights into the poses'
 * normalizedTime and keeps a spine-only copy of the base clip in step with it.
 */
using UnityEngine;


public class AdditiveGunAnimation : MonoBehaviour {
    public Transform spine;

    public AnimationClip baseAnimation;
    public AnimationClip crouchPose;
    public AnimationClip gunPose;
    public AnimationClip gunLookUp;
    public AnimationClip assualtShootAnimation;


    public float speed = 1;
    public float gunWeight = 0.5f;
    public float lookUp = 0.5f;
    public float crouchWeight = 1.0f;

    private Animation theAnimation;

    private AnimationState baseState;
    private AnimationState gunPoseState;
    private AnimationState gunLookUpState;
    private AnimationState crouchState;
    private AnimationState assualtShoot;
    private AnimationState upperbodyState;

    public virtual void  Start() {
        theAnimation = GetComponent<Animation>();

        theAnimation.AddClip(baseAnimation, baseAnimation.name);
        baseState = theAnimation[baseAnimation.name];
        theAnimation.Play(baseState.name);

        gunLookUpState = setUpPose(gunLookUp, 2);
        gunPoseState = setUpPose(gunPose, 4);

        theAnimation.AddClip(baseAnimation, "upperbody");
        upperbodyState = theAnimation["upperbody"];
        upperbodyState.layer = 1;
        upperbodyState.speed = 0.0f;
        upperbodyState.enabled = true;
        upperbodyState.weight = 1;
        upperbodyState.AddMixingTransform(spine, true);

        crouchState = setUpPose(crouchPose, 3);

    }

    /// <summary>
    /// Speed 0 stops the clip from advancing, so the state shows whichever frame normalizedTime
    /// selects. Weight 1 and additive blending then add that frame over the layers below.
    /// </summary>
    public virtual AnimationState setUpPose(AnimationClip clip, int layer) {
        theAnimation.AddClip(clip, clip.name);
        AnimationState poseState = theAnimation[clip.name];
        poseState.layer = layer;
        poseState.blendMode = AnimationBlendMode.Additive;
        poseState.speed = 0.0f;
        poseState.enabled = true;
        poseState.weight = 1;

        return poseState;
    }
    public virtual void  Update() {
        // Each weight is a normalized position in its clip: lookUp 0.5 samples gunLookUp halfway
        // through, 0 gives its first frame and 1 its end.
        crouchState.normalizedTime = crouchWeight;
        gunLookUpState.normalizedTime = lookUp;
        gunPoseState.normalizedTime = gunWeight;
        baseState.speed = speed;

        // Copying the time keeps the layer-1 spine copy on the same frame as the base clip, even
        // after speed changes.
        upperbodyState.normalizedTime = baseState.normalizedTime;
    }
}
