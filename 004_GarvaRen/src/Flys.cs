/*
 * Plays a random fly sound, then waits for the clip's length plus 1 to 3 whole seconds before
 * playing another, for as long as the object is active.
 */
using UnityEngine;

public sealed class Flys : MonoBehaviour
{
    public AudioSource Source;
    public AudioClip[] FlySounds;
    
    private float _timer;
    private float _waitTime;

    private void Start()
    {
        PlayFlySound();
    }

    private void Update()
    {
        _timer += Time.deltaTime;

        if (_timer > _waitTime)
        {
            PlayFlySound();
            _timer = 0f;
        }
    }

    private void PlayFlySound()
    {
        Source.clip = FlySounds[Random.Range(0, FlySounds.Length)];
        // Integer Random.Range excludes 4, so the pause after each clip is 1, 2 or 3 seconds.
        _waitTime = Source.clip.length + Random.Range(1, 4);
        Source.Play();
    }
}
