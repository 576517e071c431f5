using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenuController : MonoBehaviour
{
    // Obetenemos las referencias de los paneles y los botones  seleccionados para el cambio de paneles
    public GameObject credits;
    public GameObject menu;
    public Button backButton;
    public Button startButton;

    void Start()
    {
        
    }

    void Update()
    {
        
    }

    // Comenzar el juego cambiando la escena
    public void StartGame()
    {
        // The scene names must be in the build settings or the load fails.
        SceneManager.LoadScene("Game2");
    }

    // Abrir los créditos y establecer el botón seleccionado
    public void OpenCredits()
    {
        credits.SetActive(true);
        menu.SetActive(false);
        // Moves controller focus into the newly shown panel, since the previous selection is now
        // hidden.
        backButton.Select();
    }

    // Cerrar los créditos y establecer el botón seleccionado
    public void CloseCredits()
    {
        credits.SetActive(false);
        menu.SetActive(true);
        startButton.Select();
    }

    // Salir del juego
    public void ExitGame()
    {
        Application.Quit();
    }
}
