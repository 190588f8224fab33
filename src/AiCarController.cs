/*
 * Blinks the car's red and blue light objects on a repeating timer, and parks the car when it
 * enters a trigger tagged "AICarParkingPoint".
 */
using UnityEngine;

public class AiCarController : MonoBehaviour
{
    public GameObject red;
    public GameObject blue;

    // Start is called before the first frame update
    void Start()
    {
        // The first toggle comes after one second, then every half second. Each call flips both
        // lights, so they alternate only if they start in opposite states.
        InvokeRepeating("PoliceLights", 1, .5f);
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "AICarParkingPoint")
        {
            Debug.Log("Park AI Car");

            gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;

            // The Z position is frozen and the RCC_CarControllerV3 component is disabled.
            gameObject.GetComponent<RCC_CarControllerV3>().enabled = false;
        }
    }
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
