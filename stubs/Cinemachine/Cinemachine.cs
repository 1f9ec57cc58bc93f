// Stand-in for Cinemachine: CinemachineVirtualCamera, a Behaviour the game switches on and off
// to choose the shot (nothing is rendered, so it carries no camera work), and CameraState, the
// camera state that ICinemachineCamera reports.
using UnityEngine;

namespace Cinemachine
{
    public struct CameraState { }

    public class CinemachineVirtualCamera : MonoBehaviour { }
}
