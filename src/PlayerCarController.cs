/*
 * Keeps the public complete flag true while the car is inside a trigger tagged
 * "PlayerCarParkingPoint", and blinks the red and blue lights on a repeating timer.
 */
using UnityEngine;

public class PlayerCarController : MonoBehaviour
{
    /// <summary>
    /// GamePlayController reads this flag each frame to start or cancel its finish countdown.
    /// </summary>
    public bool complete = false;
    public GameObject red;
    public GameObject blue;

    // Start is called before the first frame update
    void Start()
    {
        InvokeRepeating("PoliceLights", 1, .5f);

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "PlayerCarParkingPoint")
        {
            complete = true;

        }
    }
    private void OnTriggerExit(Collider col)
    {
        if (col.gameObject.tag == "PlayerCarParkingPoint")
        {
            complete = false;

        }
    }

    /// <summary>
    /// Both lights flip on each call every half second, so their starting states decide whether
    /// they alternate.
    /// </summary>
    public void PoliceLights()
    {
        if (red.activeSelf)
        {
            red.SetActive(false);

        }
        else
        {
            red.SetActive(true);

        }

        if (blue.activeSelf)
        {
            blue.SetActive(false);

        }
        else
        {
            blue.SetActive(true);

        }
    }
}
