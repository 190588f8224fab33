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
    /// Stores the chosen level under "levelNo" and loads the scene at build index 2, which must be
    /// the gameplay scene.
    /// </summary>
    public void loadLevel(int levelNo)
    {

        PlayerPrefs.SetInt("levelNo", levelNo);

        SceneManager.LoadScene(2);
    }
}
