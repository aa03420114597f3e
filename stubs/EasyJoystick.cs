// Stand-in for the EasyTouch asset's joystick: the type alone, since nothing in src/ calls a member.
using UnityEngine;

public class EasyJoystick : MonoBehaviour
{
}
