// Stand-in for the car-physics kit, which is not in this repository: the two classes the game's scripts
// use. Nothing drives the cars; the camera only keeps the car it follows.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour { }

public class RCC_Camera : MonoBehaviour
{
    public Transform playerCar;
}
