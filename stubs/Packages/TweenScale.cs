// Stand-in for the UI tween TweenScale: an empty behaviour that the scripts switch on and off.
using UnityEngine;

public class TweenScale : MonoBehaviour
{
}
