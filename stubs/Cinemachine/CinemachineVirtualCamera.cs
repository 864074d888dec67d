// Stand-in for Cinemachine's virtual camera: a component that can be found, nothing more (plain stand-in, not the package's code).
using UnityEngine;

namespace Cinemachine
{
    public class CinemachineVirtualCamera : MonoBehaviour
    {
    }
}
