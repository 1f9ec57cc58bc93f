/*
 * Declares the contract every virtual camera meets so a camera controller can rank, update and
 * blend between them. A camera exposes its state and targets, can stand in for a live child
 * camera, and names a parent so blends treat grouped cameras as one.
 */
using UnityEngine;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
        string Name { get; }
        /// <summary>
        /// Under Cinemachine's rules, the active virtual camera with the highest priority is the
        /// one shown.
        /// </summary>
        int Priority { get; set; }
        Transform LookAt { get; set; }
        Transform Follow { get; set; }
        CameraState State { get; }
        GameObject VirtualCameraGameObject { get; }

        // This property is useful because a virtual camera can represent
        // a camera other than this one - selection of the state is more or less a pass-through,
        // which means that it may selected another camera.
        ICinemachineCamera LiveChildOrSelf { get; }

        // The brain needs to be able to identify a parent camera, in the case where the parent
        // simulates an independent camera.  This is particularly important when blending.
        // For example, we have an animated parent, with 3 children that represent 3 shoulder
        // views of the character.  While blending over the shoulders, we want the brain to perceive
        // the parent as the controlling camera, not one of the individual shoulder cameras.
        ICinemachineCamera ParentCamera { get; }

        /// <summary>
        /// Called to recompute State for the current frame, using the given world-up direction and
        /// time step.
        /// </summary>
        void UpdateCameraState(Vector3 worldUp, float deltaTime);
        /// <summary>
        /// Called when this camera becomes live, with the camera it takes over from, which may be
        /// null.
        /// </summary>
        void OnTransitionFromCamera(ICinemachineCamera fromCam);
    }
}
