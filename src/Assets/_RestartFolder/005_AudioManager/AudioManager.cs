/*
 * Plays game audio through one AudioSource. Each method uses PlayOneShot with a per-category
 * volume, so overlapping clips don't cut each other off. Callers reach it through the cached
 * Instance lookup.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour 
{
    static AudioManager instance;
    
    #region explosion
    public AudioClip[] explosion;
    #endregion
    
    #region general menu & ship
    public AudioClip upgradeClip;
    public AudioClip upgradeMaxClip;
    public AudioClip menuPull;
    public AudioClip menuPush;
    public AudioClip depart;
    public AudioClip depart2;
    public AudioClip dong;
    public AudioClip button;
    public AudioClip liftUp;
    public AudioClip liftDown;
    public AudioClip switchClip;
    public AudioClip errorClip;
    public AudioClip alertClip;
    public AudioClip[] moneyClip;
    
    public AudioClip[] catNormal;
    public AudioClip[] catSad;
    public AudioClip[] catAngry;

    public AudioClip rankUp;
    public AudioClip lockonClip;
    public AudioClip beatClip;
    #endregion
    
    #region BGM
    public AudioSource bgm;
    #endregion
    
    #region SFX
    public AudioSource sound;

    
    public AudioClip selectClip;
    #endregion
    
    /// <summary>
    /// Volumes passed to PlayOneShot: fxVol for SFX and explosions, menuVol for PlaySound, voiceVol
    /// for voices.
    /// </summary>
    public float fxVol = 0.3f;
    public float bgmVol = 0.3f;
    public float menuVol = 0.3f;
    public float voiceVol = 0.3f;


    public static AudioManager Instance()
    {
        if(instance == null)
        {
            instance = FindObjectOfType(typeof(AudioManager)) as AudioManager;
        }
       
        return instance;
    }
    
    public virtual  void Awake()
    {
        // Overwrites any assigned source with the AudioSource on this GameObject, so every Play
        // method depends on that component.
        sound = audio;
    }
    
    public virtual  void PlaySound( AudioClip _clip )
    {
        sound.PlayOneShot( _clip, menuVol );
    }
     
    public virtual  void PlaySFX( AudioClip _clip )
    {
        sound.PlayOneShot( _clip, fxVol );
    }
    
    public virtual  void PlayExplosion()
    {
        // Integer Random.Range excludes the upper bound, so any explosion clip can be chosen and
        // the index stays in range.
        sound.PlayOneShot( explosion[Random.Range(0,explosion.Length)], fxVol );
    }

    public virtual  void PlayVoice( AudioClip _clip )
    {
        sound.PlayOneShot( _clip, voiceVol );
    }

    /// <summary>
    /// One position shared by every PlayVoiceClips call, so different arrays continue from the same
    /// index.
    /// </summary>
    public int randomIndex = 0;
    public AudioClip[] catDragClip;
    public AudioClip[] catDropClip;
    /// <summary>
    /// Plays clips in order, not at random, and wraps to 0. For example, with three clips and index
    /// 2 it plays the third and resets to 0. A null entry resets the index and plays nothing.
    /// </summary>
    public virtual  void PlayVoiceClips( AudioClip[] _clips )
    {
        if( randomIndex >= _clips.Length )
            randomIndex = 0;

        if( _clips[ randomIndex ] == null )
        {
            randomIndex = 0;
            return;
        }
        sound.PlayOneShot( _clips[ randomIndex ], voiceVol );
        randomIndex++;
        
        if( randomIndex >= _clips.Length )
            randomIndex = 0;
    }

	public virtual  void Main (){}
}
