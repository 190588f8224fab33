/*
 * Sets up a level from GameManager.Instance.CurrentLevel: it turns on one waypoint set, spawns a
 * random player car, a random AI car and a chain, and ties the chain's ends to both cars. A
 * repeating coroutine counts the chain's hinge joints; if the count drops, the level is lost.
 * Update polls the player car's complete flag and runs a four-second countdown that marks the
 * level "Success" unless it is already "Loose".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GamePlayController : MonoBehaviour
{

    public GameObject playerCar;
    public GameObject AICar;
    public GameObject chain;
    public GameObject blastPrefab;
    public GameObject firePrefab;
    /// <summary>
    /// Spawn parents come in triples of player car, AI car and chain: 0–2 by default, 3–5 for
    /// levels 3, 4 and 8, 6–8 for level 6, and 9–11 for level 7.
    /// </summary>
    public Transform[] pposition;
    public GameObject[] playerCarPrefabs;
    public GameObject[] AICarPrefabs;
    public GameObject chainPrefab;
    public GameObject playerChainJoint;
    public GameObject aiCarChainJoint;
    /// <summary>
    /// chainJointCount keeps the joint count taken at setup, and any lower count found later is
    /// treated as a broken chain.
    /// </summary>
    HingeJoint[] chainJoints;
    int chainJointCount;
    Coroutine coroutine;
    Coroutine finishCoroutine;
    public GameObject[] waypoints;

    public GameObject circularLoading;

    //Sound
    public AudioSource audios;
    public AudioClip explodeSound;
    private void Awake()
    {
      
      
    }
    // Start is called before the first frame update
    void Start()
    {

       

      
        audios = GetComponent<AudioSource>();

        // Levels 1 and 5 share waypoints[0], and levels 4 and 8 share waypoints[3]. A level
        // outside 1–8 turns on no waypoints.
        if (GameManager.Instance.CurrentLevel == 1)
        {
            waypoints[0].SetActive(true);
        }
        else if (GameManager.Instance.CurrentLevel == 2)
        {
            waypoints[1].SetActive(true);

        }
        else if (GameManager.Instance.CurrentLevel == 3)
        {

            waypoints[2].SetActive(true);
        }
        else if (GameManager.Instance.CurrentLevel == 4 || GameManager.Instance.CurrentLevel == 8)
        {
            waypoints[3].SetActive(true);

        }
        else if (GameManager.Instance.CurrentLevel == 5)
        {

            waypoints[0].SetActive(true);

        }
        else if (GameManager.Instance.CurrentLevel == 6)
        {

            waypoints[4].SetActive(true);

        }
        else if (GameManager.Instance.CurrentLevel == 7)
        {

            waypoints[5].SetActive(true);

        }

        if(GameManager.Instance.CurrentLevel == 3 || GameManager.Instance.CurrentLevel == 4 || GameManager.Instance.CurrentLevel == 8)
        {
            // The integer Random.Range excludes its upper bound, so picks come from prefabs 0–4
            // and AI prefabs 0–3.
            playerCar = Instantiate(playerCarPrefabs[UnityEngine.Random.Range(0, 5)], pposition[3]);

            AICar = Instantiate(AICarPrefabs[UnityEngine.Random.Range(0, 4)], pposition[4]);

            chain = Instantiate(chainPrefab, pposition[5]);

        }else if (GameManager.Instance.CurrentLevel == 6)
        {
            playerCar = Instantiate(playerCarPrefabs[UnityEngine.Random.Range(0, 5)], pposition[6]);

            AICar = Instantiate(AICarPrefabs[UnityEngine.Random.Range(0, 4)], pposition[7]);

            chain = Instantiate(chainPrefab, pposition[8]);
        }else if (GameManager.Instance.CurrentLevel == 7)
        {
            playerCar = Instantiate(playerCarPrefabs[UnityEngine.Random.Range(0, 5)], pposition[9]);

            AICar = Instantiate(AICarPrefabs[UnityEngine.Random.Range(0, 4)], pposition[10]);

            chain = Instantiate(chainPrefab, pposition[11]);
        }
        else
        {
            playerCar = Instantiate(playerCarPrefabs[UnityEngine.Random.Range(0, 5)], pposition[0]);

            AICar = Instantiate(AICarPrefabs[UnityEngine.Random.Range(0, 4)], pposition[1]);

            chain = Instantiate(chainPrefab, pposition[2]);

        }
      
        GameObject.Find("RCCCamera").GetComponent<RCC_Camera>().playerCar = playerCar.transform;

        // The chain's first child holds the hinge joint that ties the near end to the player car.
        playerChainJoint = chain.transform.GetChild(0).gameObject;
        playerChainJoint.GetComponent<HingeJoint>().connectedBody = playerCar.GetComponent<Rigidbody>();

        // The far end is found by its "aijoint" tag and reparented under the AI car, so it moves
        // with that car.
        aiCarChainJoint = GameObject.FindGameObjectWithTag("aijoint");
        aiCarChainJoint.transform.parent = AICar.transform;

        chainJoints = chain.GetComponentsInChildren<HingeJoint>();
       chainJointCount = chainJoints.Length;

        StartCoroutine(CheckBrokenChain());
    }

    IEnumerator CheckBrokenChain()
    {
        yield return new WaitForSeconds(0.5f);
        chainJoints = chain.GetComponentsInChildren<HingeJoint>();
        // For example, a chain that starts with 10 joints and now reports 9 counts as broken.
        if (chainJoints.Length< chainJointCount)
        {
            playerCar.GetComponent<Rigidbody>().AddForce(0, 13000, 0, ForceMode.Impulse);
            AICar.GetComponent<Rigidbody>().AddForce(0, 13000, 0, ForceMode.Impulse);
            playerCar.transform.Rotate(25, 25, 25, Space.Self);
            AICar.transform.Rotate(0, 0, -20, Space.Self);

            audios.PlayOneShot(explodeSound, 1f);
            Instantiate(blastPrefab, playerCar.transform.GetChild(1));

            Instantiate(blastPrefab, AICar.transform.GetChild(1));

            Instantiate(firePrefab, playerCar.transform.GetChild(1));

            Instantiate(firePrefab, AICar.transform.GetChild(1));

            GameManager.Instance.GameStatus = "Loose";
             // Time slows to 30% after a loss, and this class never sets it back.
             Time.timeScale = .3f;
            yield break;
        }
        else
        {
           // Each run starts the next one, so the check repeats every half second until a loss.
           coroutine = StartCoroutine(CheckBrokenChain());

        }

    }
    // Update is called once per frame
    void Update()
    {
        // Once the status is "Success" and the car stays parked, neither branch runs, so the state
        // stays as it is.
        if (GameObject.FindGameObjectWithTag("PlayerCar").GetComponent<PlayerCarController>().complete
              && GameManager.Instance.GameStatus != "Success")
        {
          
            circularLoading.SetActive(true);
            if (finishCoroutine == null)
            {
                finishCoroutine = StartCoroutine(CheckTimeToFinish());
            }

        }
        else if(!GameObject.FindGameObjectWithTag("PlayerCar").GetComponent<PlayerCarController>().complete)
        {
            circularLoading.SetActive(false);
            if (finishCoroutine != null)
            {
                // Leaving the parking spot cancels the countdown. Clearing the field lets a later
                // re-entry start a new one.
                StopCoroutine(finishCoroutine);
                finishCoroutine = null;
            }
        }
    }
    IEnumerator CheckTimeToFinish()
    {
        // WaitForSeconds uses scaled time, so at a time scale of 0.3 this takes about 13.3 real
        // seconds.
        yield return new WaitForSeconds(4);

        // A level lost meanwhile, as by a broken chain, stays lost.
        if (GameManager.Instance.GameStatus != "Loose")
            GameManager.Instance.GameStatus = "Success";
        circularLoading.SetActive(false);
    }
}
