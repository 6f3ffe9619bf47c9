/*
 * Creates one sound object that lasts across scene loads, loads four effect clips into it, and
 * keeps the effect and music switches in static fields that are read from and written to
 * PlayerPrefs. CreateAllSound has to run before PlaySound can play anything, since PlaySound
 * returns silently while there is no instance. The switches default to on when nothing has been
 * saved. WriteSoundState stores them only when it is called.
 */
using UnityEngine;

/// <summary>
/// The sound effects: one object kept across scenes with an AudioSource and a clip a SoundType,
/// and the saved sound switches.
/// </summary>
public class TCSound : MonoBehaviour
{
    public static bool mIsAblePlayEffect = true, mIsAblePlayMusic = true;

    private static TCSound pIntance = null;
    private AudioSource mAudioSource;
    private AudioClip[] mClipList = new AudioClip[4];

    public static void CreateAllSound()
    {
        // A second call returns here, so the clips and switches load once. Any later change to the
        // switches is not overwritten from PlayerPrefs.
        if (pIntance)
        {
            return;
        }

        GameObject pObj = new GameObject();
        pObj.name = "TCSound";
        DontDestroyOnLoad(pObj);
        pIntance = pObj.AddComponent<TCSound>();
        pIntance.mAudioSource = pObj.AddComponent<AudioSource>();

        // indexed by SoundType
        pIntance.mClipList[(int)SoundType.kButtonSound] = Resources.Load("Sound/Button", typeof(AudioClip)) as AudioClip;
        pIntance.mClipList[(int)SoundType.kGameWinSound] = Resources.Load("Sound/GameWin", typeof(AudioClip)) as AudioClip;
        pIntance.mClipList[(int)SoundType.kGameLoseSound] = Resources.Load("Sound/GameLose", typeof(AudioClip)) as AudioClip;
        pIntance.mClipList[(int)SoundType.kFireBulletSound] = Resources.Load("Sound/FireBullet", typeof(AudioClip)) as AudioClip;

        // 1 on, 0 off
        mIsAblePlayEffect = PlayerPrefs.GetInt("SoundEffect", 1) == 1;
        mIsAblePlayMusic = PlayerPrefs.GetInt("SoundMusic", 1) == 1;
    }

    public static void WriteSoundState()
    {
        PlayerPrefs.SetInt("SoundEffect", mIsAblePlayEffect ? 1 : 0);
        PlayerPrefs.SetInt("SoundMusic", mIsAblePlayMusic ? 1 : 0);
    }

    public static void PlaySound(SoundType pType)
    {
        // Only the effect switch is checked here, and mIsAblePlayMusic is not read anywhere in
        // this class.
        if (!mIsAblePlayEffect || pIntance == null)
        {
            return;
        }
        // PlayOneShot lets several effects overlap on the one AudioSource instead of cutting each
        // other off.
        pIntance.mAudioSource.PlayOneShot(pIntance.mClipList[(int)pType]);
    }
}
