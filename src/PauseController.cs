using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseController : MonoBehaviour
{
    // Comprobar si se ha pausado o no
    public static bool gameIsPaused;

    // Obetner la referencia del panel de pausa y el botón seleccionado por defecto
    public GameObject pause;
    public GameObject selectedButton;

    void Start()
    {
        // El juego no está PAUSADO al inicio
        gameIsPaused = false;
    }

    void Update()
    {
        // Si se preme ESC para pausar
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Cambiar estado
            gameIsPaused = !gameIsPaused;
            // Llamar a método PAUSA
            PauseGame();
        }
    }

    // Cambiar panel y establecer Time.scale la rapidez con la que pasa el tiempo
    void PauseGame()
    {
        if (gameIsPaused)
        {
            pause.SetActive(true);
            // Stops scaled time: physics, deltaTime movement and WaitForSeconds freeze, but input
            // callbacks still run.
            Time.timeScale = 0;
            // Seleccionar botón por defecto
            EventSystem.current.SetSelectedGameObject(null);
            EventSystem.current.SetSelectedGameObject(selectedButton);
        }
        else
        {
            pause.SetActive(false);
            Time.timeScale = 1;
        }
    }

    // Métodos PUBLICOS para llamar a la comprobación y salir del juego
    public void ContinueGame()
    {
        gameIsPaused = !gameIsPaused;
        PauseGame();
    }

    public void BackToMenu()
    {
        Time.timeScale = 1;
        SceneManager.LoadScene("MainMenu");
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
