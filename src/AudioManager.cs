/*
 * Holds one inspector-assigned AudioSource per game sound for other scripts to play; it has no
 * logic itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioManager : MonoBehaviour
{
    public AudioSource normalSound;
    public AudioSource speedSound;
    public AudioSource breakSound;
    public AudioSource crashSound;
    public AudioSource coinPickSound;
    public AudioSource missileSound;
    public AudioSource missilePickSound;
}
