/*
 * Keeps one music player alive across scene loads and destroys any duplicate. On each scene change
 * it fades to 0.1 over two seconds in the three named scenes, and to silence elsewhere.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(AudioSource))]
public class MenuMusic : Singleton<MenuMusic>
{
    private AudioSource _audio;

    protected override void Awake()
    {
        base.Awake();
        if (MenuMusic.Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);

        _audio = GetComponent<AudioSource>();
        SceneManager.activeSceneChanged += ActiveSceneChanged;
    }
    
    private void ActiveSceneChanged(Scene oldScene, Scene newScene)
    {
        // Kills any fade still running so that it does not fight the new one.
        _audio.DOKill();
        if (newScene.name == "Menu" || newScene.name == "Love" || newScene.name == "OpeningCutscene")
        {
            _audio.DOFade(0.1f, 2.0f);            
        }
        else
        {
            _audio.DOFade(0.0f, 2.0f);
        }
    }
}
