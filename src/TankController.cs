/*
 * Reads the Horizontal and Vertical input axes, each from -1 to 1, on every physics step.
 */
using UnityEngine;

public class TankController : MonoBehaviour
{
    #region MonoBehaviors

    void Start()
    {

    }

    void FixedUpdate()
    {
        float h = Input.GetAxis("Horizontal");
        float v = Input.GetAxis("Vertical");
    }
    #endregion



}
