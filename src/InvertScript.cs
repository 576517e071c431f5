using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InvertScript : MonoBehaviour
{
    // Variable para cambiar el mundo (se guarda en enemy)
    public bool isInAnotherWorld = true;
    /// <summary>
    /// True while the scale tween runs; SwitchWorld ignores calls until it ends.
    /// </summary>
    private bool isScaling;

    // Variable para guardar en un array todos los enemigos
    public EnemyScript[] enemies;

    // Referencias para el sonido
    public AudioSource SourceA;
    public AudioSource SourceB;
    private AudioSource audioSource;
    private AudioClip switchSound;

    private void Awake()
    {
        // Obtener la referencia del AudioSource
        audioSource = GetComponent<AudioSource>();

        // Busca al inicio todos los enemigos
        enemies = FindObjectsOfType<EnemyScript>();
    }

    private void Start()
    {
        // Establecer clips de audio
        switchSound = (AudioClip)Resources.Load("sfx_switch");
    }

    // Método para hacer el cambio de mundo a todos los enemigos (en bloque)
    public void SwitchWorld()
    {
        // Blocks a new switch, with its sound and crossfade, until the previous 0.75 s scale has
        // finished.
        if (!isScaling)
        {
            // Reproducir el clip de switch de mundos cuando se ejecuta el método
            audioSource.clip = switchSound;
            audioSource.Play();

            foreach (var enemy in enemies)
            {
                // Cambiar el mundo de los enemigos según los que estamos y en cuál están
                if (enemy != null) {
                    // Dark enemies follow the current world flag and light ones its opposite, and
                    // only while the player is in a zone of that type.
                    if (enemy.isFromDarkWorld && gameObject.GetComponentInParent<PlayerController>().zoneDarkActivated == true)
                    {
                        enemy.TransformEnemy(isInAnotherWorld);
                    }
                    if (!enemy.isFromDarkWorld && gameObject.GetComponentInParent<PlayerController>().zoneLightActivated == true)
                    {
                        enemy.TransformEnemy(!isInAnotherWorld);
                    }
                }
            }

            // Cambiar de lado
            if (isInAnotherWorld == true)
            {
                // The flag flips after the coroutines start, so they run with the new target scale
                // while the flag reads the new world.
                StartCoroutine(scaleOverTime(this.gameObject.transform, new Vector3(120, 120, 0), 0.75f));
                // Runs only while isScaling is true, so the crossfade is cut to the 0.75 s scale;
                // at 0.01 per frame and 60 fps that is about 0.45 volume.
                StartCoroutine(ChangeVolumeA());
                isInAnotherWorld = false;
            }
            else if(isInAnotherWorld == false)
            { 
                StartCoroutine(scaleOverTime(this.gameObject.transform, new Vector3(0, 0, 0), 0.75f));
                StartCoroutine(ChangeVolumeB());
                isInAnotherWorld = true;
            }
        }
    }

    // Transicion a las músicas, bajando/subiendo el volumen
    private IEnumerator ChangeVolumeA()
    {
        // The loop ends through isScaling rather than the volume test, since AudioSource volume is
        // clamped to 0..1.
        while (SourceA.volume <= 1 && isScaling == true)
        {
            SourceA.volume = SourceA.volume - 0.01f;
            SourceB.volume = SourceB.volume + 0.01f;
            yield return null;
        }
    }

    // Transicion a las músicas, bajando/subiendo el volumen
    private IEnumerator ChangeVolumeB()
    {
        while (SourceA.volume >= 0 && isScaling == true)
        {
            SourceA.volume = SourceA.volume + 0.01f;
            SourceB.volume = SourceB.volume - 0.01f;
            yield return null;
        }
    }

    // Método para hacer scaling cuando se dispara un evento de transición y se invierte el mundo
    IEnumerator scaleOverTime(Transform objectToScale, Vector3 toScale, float duration)
    {
        //make sure they want it
        if (isScaling)
        {
            yield break;
        }

        //set the flag
        isScaling = true;

        //get a percentage that will represent the amount distance from start to end the object should travel
        //while using the time it takes to complete.
        float counter = 0;

        Vector3 startScaleSize = objectToScale.localScale;
        while (counter < duration)
        {
            counter += Time.deltaTime;
            // Clamped by Lerp, so the last frame lands exactly on toScale even when counter goes
            // past duration.
            objectToScale.localScale = Vector3.Lerp(startScaleSize, toScale, counter / duration);

            yield return null;
        }

        isScaling = false;
    }
}
