/*
 * Loads the scene at build index 1 whenever StartScreen is called, such as from a button.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    public Button menuButton;
    void Awake()
    {
        menuButton = menuButton.GetComponent<Button>();
    }
    public void StartScreen()
    {
        SceneManager.LoadScene(1);
    }


}
