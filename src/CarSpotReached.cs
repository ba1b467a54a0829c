/*
 * Swaps from the vehicle back to the player on foot when an object tagged Hover reaches this spot.
 * It hides the vehicle and spawns a fade effect for 2 seconds. It then places and enables the
 * player, joystick and system object, switches the camera and starts the enemy generator.
 */
using UnityEngine;

public class CarSpotReached : MonoBehaviour
{
    public GameObject player;
    private bool trigger = false;
    public GameObject fadeObj;
    public GameObject enemyGenerator;
    public GameObject joystick;
    public GameObject cam;
    public GameObject system;
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Hover"))
        {
            // trigger makes the swap happen once, and the spot itself is destroyed 4 seconds
            // later.
            if (!trigger)
            {
                GetPlayerOut(other.gameObject);
            }
        }
    }

    private void GetPlayerOut(GameObject car)
    {
        trigger = true;
        car.SetActive(false);
        Fade();
        // The player appears one unit along both x and z from the spot.
        player.transform.position = transform.position + new Vector3(1, 0, 1);
        player.SetActive(true);
        joystick.SetActive(true);
        system.SetActive(true);
        SwitchCamera();
        enemyGenerator.SetActive(true);
        Destroy(gameObject, 4);
    }

    private void SwitchCamera()
    {
        print("agaya");
        // Follow-camera control passes from SmoothFollow to TPSA_PlayerCamera.
        cam.GetComponent<SmoothFollow>().enabled = false;
        cam.GetComponent<TPSA_PlayerCamera>().enabled = true;
    }

    private void Fade()
    {
        GameObject fade = Instantiate(fadeObj, transform.position, transform.rotation);
        Destroy(fade, 2);
    }
}
