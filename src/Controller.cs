using UnityEngine;
using UnityEngine.SceneManagement;

public class Controller : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Stores the chosen level under "levelNo", hands it to the gameplay through GameManager and loads
    /// the gameplay scene at build index 3.
    /// </summary>
    public void loadLevel(int levelNo)
    {

        PlayerPrefs.SetInt("levelNo", levelNo);
        GameManager.Instance.CurrentLevel = levelNo;

        SceneManager.LoadScene(3);
    }
}
